/// <summary>
/// Values are the episode numbers, so a number from a command or a card casts straight to an episode.
/// </summary>
public enum Episode {
	EPISODE_ONE = 1,
	EPISODE_TWO = 2,
}
