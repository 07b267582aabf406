using UnityEngine;

/// <summary>
/// Unlocks achievements in the Steam client. Other builds have no achievements.
/// </summary>
public static class AchievementsController
{
	public static void Unlock(Achievement achievement)
	{
		if (!Game.STEAM_BUILD)
		{
			return;
		}

		// The client keeps each achievement once, so unlocking it again changes nothing.
		bool isNew = SteamClient.SetAchievement(achievement.ToString());

		if (Game.DEBUG_BUILD)
		{
			Debug.Log("(AchievementsController) - " + achievement + (isNew ? " unlocked." : " was already unlocked."));
		}
	}
}
