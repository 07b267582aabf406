/*
 * Thin static wrapper over Unity PlayerPrefs that also holds the key names used by the save
 * system. Every setter, Save and ResetGame first check Game.DISABLE_SAVING and do nothing when it
 * is set. The getters always read PlayerPrefs, so with saving disabled they return whatever was
 * stored earlier. Colors are packed as a comma-separated RGBA string under the object name plus
 * "Color", and states are stored as ints. ResetGame wipes all keys but first captures a chosen set
 * of values and writes them back.
 */
using UnityEngine;


/// <summary>
/// Used as a straight interface for calls to the Unity PlayerPrefs class.
/// Will not do any encryption while saving or loading and does not null
/// check.
/// </summary>
public class PersistentData 
{
	/// <summary>
	/// SetState stores the int value. PlayerPrefs.GetInt returns 0 for a missing key, so an object
	/// that was never saved reads back as DEFAULT.
	/// </summary>
	public enum State
	{
		ENABLED		= 1,
		DISABLED	= -1,
		DEFAULT		= 0,		// the object hasn't been changed
	}

	/// <summary>
	/// Key names shared across the game; changing one of these strings leaves values already saved
	/// under the old key unread.
	/// </summary>
	public static readonly string EP_ONE_UNLOCKED_CHAPTERS	= "UnlockedChapters";
	public static readonly string EP_TWO_UNLOCKED_CHAPTERS	= "UnlockedChaptersEPTwo";
	public static readonly string CURRENT_CHAPTER			= "CurrentChapter";
	public static readonly string CURRENT_LEVEL 			= "CurrentLevel";
	public static readonly string GAME_TIME					= "gameTime";
	public static readonly string EPISODE_TWO_UNLOCKED		= "tsa_e2_unlocked";
	public static readonly string LANGUAGE 					= "language";
	public static readonly string CLICKED_OBJECT				= "clickedObject";
	public static readonly string PLAYER_POS				= "PlayerPos";
	public static readonly string PLAYER_HEIGHT				= "PlayerHeight";
	public static readonly string PLAYER_IS_FACING_RIGHT	= "PlayerIsFacingRight";
	public static readonly string HERO_SICK_STATUS			= "heroSick";
	public static readonly string HERO_IS_RUNNING			= "heroRunning";
    public static readonly string HERO_HAS_SAVED_DESTINATION = "heroHasSavedDestination";
    public static readonly string HERO_LAST_DESTINATION     = "heroLastDestination";
	public static readonly string HERO_SICK_IS_TRANSITIONING = "heroSickIsTransitioning";
	public static readonly string HERO_SICK_TRANSITIONING_DURATION = "heroSickTransitioningDuration";
	public static readonly string HERO_SICK_TARGET			= "heroSickTarget";
	public static readonly string HERO_LAST_ANIMATION		= "heroLastAnimation";
	public static readonly string TEXTURE_MAP				= "TextureMap";
	public static readonly string CHARACTERS_LAST_SINGLE_ANIMATION	= "CharactersLastSingleAnimation";
	public static readonly string CHARACTERS_LAST_LOOP_ANIMATION = "CharactersLastLoopAnimation";
	public static readonly string DIALOG_CONTROLLER_MESSAGE_OBJ = "DialogControllerMessageObj";
	public static readonly string DIALOG_CONTROLLER_MESSAGE_INV_OBJ = "DialogControllerMessageInvObj";
	public static readonly string DIALOG_CONTROLLER_MESSAGE_IDX = "DialogControllerMessageIdx";
	public static readonly string DIALOG_CONTROLLER_VOICE_IDX = "DialogControllerVoiceIdx";
	public static readonly string DIALOG_CONTROLLER_VOICE_FILENAME = "DialogControllerVoiceFilename";
	public static readonly string DIALOG_CONTROLLER_VOICE_DELAY = "DialogControllerVoiceDelay";
	public static readonly string DIALOG_CONTROLLER_MESSAGE_TYPE = "DialogControllerMessageType";
	public static readonly string DIALOG_CONTROLLER_SAVED_COMMANDS = "DialogControllerSavedCommands";
	public static readonly string DIALOG_COMMENTS_INDEX = "DialogCommentsParserTextID";
	public static readonly string DIALOG_COMMENTS_LENGTH = "DialogCommentsParserTextLength";
	public static readonly string INVENTORY_ITEMS	= "InventoryItems";
	public static readonly string VOICE_SOUNDS_DISABLED	= "VoiceSoundsDisabled";
	public static readonly string PROMOTION_LAST_ID 		= "PromotionLastID";

	/**
	 *	Write out any outstanding data.
	 */
	public static void Save()
	{
		// PlayerPrefs setters change values in memory; this writes the pending changes to disk.
		if (!Game.DISABLE_SAVING) {
			PlayerPrefs.Save();
		}
	}

	/**
	 *	Set the state of this object.
	 */
	public static void SetState(string objName, State state)
	{
		if (!Game.DISABLE_SAVING) {
			PlayerPrefs.SetInt(objName, (int)state);
		}
	}

	/**
	 *	Set the color of this object.  Serializes and stores as a string.
	 */
	public static void SetColor(string objName, Color c)
	{
		if (!Game.DISABLE_SAVING) {
			// Each channel is scaled to 0–255 and rounded by Convert.ToInt16, which rounds halves
			// to even. For example, Color(1, 0.5, 0, 1) gives 255, 127.5→128, 0, 255 and is stored
			// as "255,128,0,255".
			int r = System.Convert.ToInt16(c.r * 255);
			int g = System.Convert.ToInt16(c.g * 255);
			int b = System.Convert.ToInt16(c.b * 255);
			int a = System.Convert.ToInt16(c.a * 255);
			// The key is objName with "Color" appended, so a color and a state can share one
			// object name without colliding.
			PlayerPrefs.SetString(objName + "Color", r + "," + g + "," + b + "," + a);
		}
	}

	/**
	 *	Set a single int.
	 */
	public static void SetInt(string name, int value)
	{
		if (!Game.DISABLE_SAVING) {
			PlayerPrefs.SetInt(name, value);
		}
	}

	/**
	 *	Set a single float.
	 */
	public static void SetFloat(string name, float value)
	{
		if (!Game.DISABLE_SAVING) {
			PlayerPrefs.SetFloat(name, value);
		}
	}

	/**
	 *	Set a single string.
	 */
	public static void SetString(string name, string value)
	{
		if (!Game.DISABLE_SAVING) {
			PlayerPrefs.SetString(name, value);
		}
	}

	/**
	 *	Get the state of the object.
	 */
	public static State GetState(string objName)
	{
		// The stored int is cast without a range check, so values other than -1, 0 and 1 become
		// unnamed State values.
		return (State)PlayerPrefs.GetInt(objName);
	}

	/**
	 * Check whether this object has a color stored.
	 */
	public static bool HasColor(string objName)
	{
		// A missing key reads as an empty string, so this is false for objects that were never
		// given a color.
		return (PlayerPrefs.GetString(objName + "Color") != string.Empty);
	}

	/**
	 * Get the stored color.
	 */
	public static Color GetColor(string objName)
	{
		// Falls back to opaque white when nothing is stored.
		Color c = Color.white;
		string str = PlayerPrefs.GetString(objName + "Color");
		if (str != string.Empty) {
			string[] channels = str.Split(',');
			// Reverses SetColor: "255,128,0,255" gives r=1, g≈0.502, b=0, a=1. The string must
			// hold at least four comma-separated integers.
			c.r = (System.Convert.ToInt16(channels[0]) / 255.0f);
			c.g = (System.Convert.ToInt16(channels[1]) / 255.0f);
			c.b = (System.Convert.ToInt16(channels[2]) / 255.0f);
			c.a = (System.Convert.ToInt16(channels[3]) / 255.0f);
		}
		return c;
	}

	/**
	 *	Get a single int saved by name.
	 */
	public static int GetInt(string name)
	{
		// Returns 0 when the key is missing, the same as a stored 0; HasKey tells the two apart.
		return PlayerPrefs.GetInt(name);
	}

	/**
	 *	Get a single float saved by name.
	 */
	public static float GetFloat(string name)
	{
		return PlayerPrefs.GetFloat(name);
	}

	/**
	 *	Get a single string saved by name.
	 */
	public static string GetString(string name)
	{
		return PlayerPrefs.GetString(name);
	}

	/**
	 *	Check for the existence of PlayerPrefs saved by name.
	 */
	public static bool HasKey(string name)
	{
		return PlayerPrefs.HasKey(name);
	}

	/**
	 *	Reset the game.
	 */
	public static void ResetGame()
	{
		if (!Game.DISABLE_SAVING) {
			if (Game.DEBUG_BUILD) {
				Debug.Log("PersistendData - ResetGame()");
			}

			// Every value kept across a reset is captured here, before DeleteAll erases it along
			// with everything else.
			GameLanguage language = Game.GetSelectedLanguage();
			int epOneChapter = Game.GetUnlockedChapters(Episode.EPISODE_ONE);
			int epTwoChapter = Game.GetUnlockedChapters(Episode.EPISODE_TWO);
			bool epTwoUnlocked = Game.episodes[Episode.EPISODE_TWO].unlocked;
			string currentLevel = PersistentData.GetString(PersistentData.CURRENT_LEVEL);
			int voiceSoundsDisabled = PersistentData.GetInt(PersistentData.VOICE_SOUNDS_DISABLED);
			string promotionLastID = PersistentData.GetString(PersistentData.PROMOTION_LAST_ID);

			// Erases every PlayerPrefs key, not only the ones named in this class.
			PlayerPrefs.DeleteAll ();

			Game.SetSelectedLanguage(language);
			// Chapters are restored through Game rather than by key, so those Game methods decide
			// which keys are written.
			Game.UnlockChapter(epOneChapter);
			Game.UnlockChapter(epTwoChapter);
			PersistentData.SetString(PersistentData.CURRENT_LEVEL, currentLevel);
			PersistentData.SetInt(PersistentData.VOICE_SOUNDS_DISABLED, voiceSoundsDisabled);
			PersistentData.SetString(PersistentData.PROMOTION_LAST_ID, promotionLastID);

			// Episode two is unlocked again only if it was unlocked before the wipe.
			if (epTwoUnlocked) {
				Game.UnlockEpisode(Episode.EPISODE_TWO);
			}
		}
	}
}
