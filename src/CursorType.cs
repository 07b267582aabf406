/// <summary>
/// The looks of the game's own cursor; HIDDEN shows none.
/// </summary>
public enum CursorType {
	HIDDEN,
	NORMAL,
}
