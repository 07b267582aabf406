/*
 * Runs one condition, chosen in the inspector, when the object wakes, and if it holds, performs
 * one action, also chosen in the inspector. Awake reads build and save settings from Game and
 * reduces the chosen ParameterOption to a single boolean. Only on true does it call TakeAction,
 * which switches on ActionOptions to destroy the object, load a scene, toggle or restyle the
 * renderer, click another object or set text. Each extra serialized field is read only by the
 * options that use it, so most of them are ignored for any one setup.
 */
using UnityEngine;

public class ParameterChecker : MonoBehaviour 
{
	// this enum is the list of actions that the event can evaluate against
	enum ParameterOption
	{
		/// <summary>
		/// Values are evaluated only in Awake's switch. A value added here also needs a case there;
		/// otherwise it falls to the default branch, which logs an error and leaves the condition
		/// false.
		/// </summary>
		ON_EPISODE_TWO_LOCKED,
		ON_EPISODE_TWO_UNLOCKED,
		ON_DOLBY_AVAILABLE,
		ON_DOLBY_UNAVAILABLE,
		ON_PC,
		NOT_ON_PC,
		EPISODIC_GAME,
		FULL_GAME,
		CHAPTER_SELECT_MOBILE,
		CHAPTER_SELECT_PC,
		CHAPTER_SELECT_MERGED,
		NOT_CHAPTER_SELECT_MOBILE,
		NOT_CHAPTER_SELECT_PC,
		NOT_CHAPTER_SELECT_MERGED,
		ON_CONSOLE,
		NOT_ON_CONSOLE,
		RENRINEX_SPLASH,
		NOT_RENRINEX_SPLASH,
		RENRINEX_MERIDIAN_SPLASH,
		NOT_RENRINEX_MERIDIAN_SPLASH,
		RENRINEX_MERIDIAN_PELLARA_SPLASH,
		NOT_RENRINEX_MERIDIAN_PELLARA_SPLASH,
		IS_SOLRONIA,
		IS_NOT_SOLRONIA,
		IS_DORROTIX,
		IS_NOT_DORROTIX,
		IS_APPLE_TV,
		IS_NOT_APPLE_TV,
		IS_CURRENT_LANGUAGE,
		IS_NOT_CURRENT_LANGUAGE,
		IS_ANDROID_AND_IMMERSIVE,
		IS_ANDROID_AND_NOT_IMMERSIVE,
		IS_VERSION,
		NOT_VERSION,
    }

	// this enum is the list of actions that occur when the event is assigned
	enum ActionOptions
	{
		/// <summary>
		/// Read only by TakeAction. The four scene options other than GO_TO_SCENE_LEVEL_MANAGER
		/// need a MenuLevelManager on the main camera and do nothing without one.
		/// </summary>
		DESTROY_GAMEOBJECT,
		GO_TO_EPISODE_SCENE,
		GO_TO_EP_TWO_TITLE,
		GO_TO_EP_TWO_MONTAGE,
		ENABLE_RENDERER,
		DISABLE_RENDERER,
		GO_TO_SCENE,
		GO_TO_SCENE_LEVEL_MANAGER,
		CLICK_OBJECT,
		ASSIGN_MATERIAL,
		CHANGE_TEXT,
    }


	// these are the settings to change on this object
	[SerializeField]	ParameterOption parameterToCheck;		// the option to evaluate against
	[SerializeField]	ActionOptions	actionToTake;			// the action that occurs if the evaluation is true
    /// <summary>
    /// Compared with Game.GetSelectedLanguage() only by IS_CURRENT_LANGUAGE and
    /// IS_NOT_CURRENT_LANGUAGE.
    /// </summary>
    [SerializeField]    GameLanguage    languageToCheck;        // used to check game language
    /// <summary>
    /// Compared with Game.VERSION only by IS_VERSION and NOT_VERSION; ON_PC, ON_CONSOLE and the
    /// other platform options compare against fixed VersionType values instead.
    /// </summary>
    [SerializeField]    VersionType     versionToCheck;         // used to check game version
    /// <summary>
    /// Read by both GO_TO_SCENE and GO_TO_SCENE_LEVEL_MANAGER.
    /// </summary>
    [SerializeField]    string          goToScene;              // the scene to load if this event is true and the action is GO_TO_SCENE
    /// <summary>
    /// Only its name is used: CLICK_OBJECT sends a text command built from that name rather than
    /// calling the object directly.
    /// </summary>
    [SerializeField]    ClickableObject objToClick;             // the object to click if this event is true and the action is CLICK_OBJECT
    /// <summary>
    /// Assigned to this object's Renderer.material by ASSIGN_MATERIAL.
    /// </summary>
    [SerializeField]    Material        matToSet;
    /// <summary>
    /// Applied only to a TextMesh on this same GameObject, not on its children.
    /// </summary>
    [SerializeField]    string          textToSet;              // if the action is ChangeText, what to change it to

    // this method is called to do a check when this script's awake method is called

    private void Awake()
    {
		// ensure this script is enabled. if not, destroy it.

		if (!enabled) 
		{
			// Unity calls Awake even on a component left disabled in the inspector, so such a
			// component removes itself here. Only this component is destroyed, not its GameObject.
			Destroy(this);
			return;
		}

		// evaluate the event

		bool actionEvent = false;

		// Each case sets actionEvent from the current game state. Cases that only break leave it
		// false, so ON_DOLBY_AVAILABLE, IS_DORROTIX and IS_NOT_DORROTIX never trigger, while
		// ON_DOLBY_UNAVAILABLE always does. Example: with IS_VERSION, versionToCheck PC and
		// Game.VERSION PC, actionEvent becomes true and TakeAction runs.
		switch (parameterToCheck)
		{
		case ParameterOption.IS_VERSION:									actionEvent = (Game.VERSION == versionToCheck); break;
		case ParameterOption.NOT_VERSION:									actionEvent = (Game.VERSION != versionToCheck); break;
		case ParameterOption.ON_EPISODE_TWO_UNLOCKED:						actionEvent = (Game.episodes[Episode.EPISODE_TWO].unlocked); break;
		case ParameterOption.ON_EPISODE_TWO_LOCKED:							actionEvent = (!Game.episodes[Episode.EPISODE_TWO].unlocked); break;
		case ParameterOption.ON_DOLBY_AVAILABLE:							break;
		case ParameterOption.ON_DOLBY_UNAVAILABLE:							actionEvent = true; break;			
		case ParameterOption.ON_PC:											actionEvent = (Game.VERSION == VersionType.PC); break;		
		case ParameterOption.NOT_ON_PC:										actionEvent = (Game.VERSION != VersionType.PC); break;		
		case ParameterOption.EPISODIC_GAME:									actionEvent = (Game.GAME_TYPE == GameType.EPISODIC); break;
		case ParameterOption.FULL_GAME:										actionEvent = (Game.GAME_TYPE == GameType.FULL_GAME); break;
		case ParameterOption.CHAPTER_SELECT_MOBILE:							actionEvent = (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.MOBILE); break;
		case ParameterOption.CHAPTER_SELECT_PC:								actionEvent = (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.PC); break;
		case ParameterOption.CHAPTER_SELECT_MERGED:							actionEvent = (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.MERGED); break;
		case ParameterOption.NOT_CHAPTER_SELECT_MOBILE:						actionEvent = (Game.CHAPTER_SELECTION_TYPE != ChapterSelectionType.MOBILE); break;
		case ParameterOption.NOT_CHAPTER_SELECT_PC:							actionEvent = (Game.CHAPTER_SELECTION_TYPE != ChapterSelectionType.PC); break;
		case ParameterOption.NOT_CHAPTER_SELECT_MERGED:						actionEvent = (Game.CHAPTER_SELECTION_TYPE != ChapterSelectionType.MERGED); break;
		// Console means XBOX, PLAYSTATION or OUYA. NOT_ON_CONSOLE is the exact negation of this
		// case, so a PC build is false here and true there.
		case ParameterOption.ON_CONSOLE:									actionEvent = (Game.VERSION == VersionType.XBOX || Game.VERSION == VersionType.PLAYSTATION || Game.VERSION == VersionType.OUYA); break;
		case ParameterOption.NOT_ON_CONSOLE:								actionEvent = (Game.VERSION != VersionType.XBOX && Game.VERSION != VersionType.PLAYSTATION && Game.VERSION != VersionType.OUYA); break;
		case ParameterOption.RENRINEX_SPLASH:									actionEvent = (Game.SPLASH_TYPE == SplashScreens.RENRINEX); break;
		case ParameterOption.NOT_RENRINEX_SPLASH:								actionEvent = (Game.SPLASH_TYPE != SplashScreens.RENRINEX); break;
		case ParameterOption.RENRINEX_MERIDIAN_SPLASH:							actionEvent = (Game.SPLASH_TYPE == SplashScreens.RENRINEX_MERIDIAN); break;
		case ParameterOption.NOT_RENRINEX_MERIDIAN_SPLASH:						actionEvent = (Game.SPLASH_TYPE != SplashScreens.RENRINEX_MERIDIAN); break;
		case ParameterOption.RENRINEX_MERIDIAN_PELLARA_SPLASH:					actionEvent = (Game.SPLASH_TYPE == SplashScreens.PELLARA_RENRINEX_MERIDIAN); break;
		case ParameterOption.NOT_RENRINEX_MERIDIAN_PELLARA_SPLASH:				actionEvent = (Game.SPLASH_TYPE != SplashScreens.PELLARA_RENRINEX_MERIDIAN); break;
		case ParameterOption.IS_SOLRONIA:									actionEvent = (Game.VERSION == VersionType.SOLRONIA); break;
		case ParameterOption.IS_NOT_SOLRONIA:								actionEvent = (Game.VERSION != VersionType.SOLRONIA); break;
		case ParameterOption.IS_APPLE_TV:									actionEvent = (Game.VERSION == VersionType.APPLE_TV); break;
		case ParameterOption.IS_NOT_APPLE_TV:								actionEvent = (Game.VERSION != VersionType.APPLE_TV); break;
		case ParameterOption.IS_CURRENT_LANGUAGE:							actionEvent = (Game.GetSelectedLanguage() == languageToCheck); break;
		case ParameterOption.IS_NOT_CURRENT_LANGUAGE:						actionEvent = (Game.GetSelectedLanguage() != languageToCheck); break;
		case ParameterOption.IS_DORROTIX:									break;
		case ParameterOption.IS_NOT_DORROTIX:								break;
		// Both Android options set false unconditionally, so neither can trigger an action.
		case ParameterOption.IS_ANDROID_AND_IMMERSIVE:						actionEvent = false; break;
		case ParameterOption.IS_ANDROID_AND_NOT_IMMERSIVE:					actionEvent = false; break;
		default:															Debug.LogError("(" + GetType() + ") - Error: Unknown event: \"" + parameterToCheck.ToString() + "\" on object \"" + name + "\"", gameObject); break;
		}

		// if the event was true, take the action

		if (actionEvent)
		{
			// The action runs inside Awake, before this object's Start is called.
			TakeAction();
		}
    }

	// this method is called to take the action specified in the inspector

	void TakeAction() {
		// Looked up on every call. It stays null when there is no main camera or the camera has no
		// MenuLevelManager, and then the scene options that need it skip without a message.
		MenuLevelManager menuLevelManager = null;
		if (Camera.main != null) {
			menuLevelManager = Camera.main.GetComponent<MenuLevelManager> ();
		}
		switch (actionToTake)
		{
		case ActionOptions.DESTROY_GAMEOBJECT:					Destroy(gameObject); break;
		case ActionOptions.GO_TO_EPISODE_SCENE:					if (menuLevelManager) { 
				menuLevelManager.LoadNewLevel("episodes", true); 
			} break;
		case ActionOptions.GO_TO_EP_TWO_TITLE:					if (menuLevelManager) { 
				menuLevelManager.LoadNewLevel(Game.episodes[Episode.EPISODE_TWO].titleScene, true); 
			} break;
		case ActionOptions.GO_TO_EP_TWO_MONTAGE:				if (menuLevelManager) { 
				menuLevelManager.LoadNewLevel (Game.episodes [Episode.EPISODE_TWO].montageScene, true); 
			} break;
		case ActionOptions.GO_TO_SCENE:							if (menuLevelManager) { 
				menuLevelManager.LoadNewLevel (goToScene, true); 
			} break;
		// Unlike the other scene options, this one searches the loaded scenes for any LevelManager
		// instead of using the main camera, then loads goToScene through it.
		case ActionOptions.GO_TO_SCENE_LEVEL_MANAGER:			LevelManager lm = FindObjectOfType<LevelManager>(); 
			if (lm) { 
				lm.LoadNewLevel (goToScene, true); 
			} break;
		// The renderer options act only on a Renderer on this GameObject; without one they do
		// nothing.
		case ActionOptions.ENABLE_RENDERER:						if (GetComponent<Renderer>() != null) { GetComponent<Renderer>().enabled = true; } break;
		case ActionOptions.DISABLE_RENDERER:					if (GetComponent<Renderer>() != null) { GetComponent<Renderer>().enabled = false; } break;
		// The target is passed to ClickableObject.ExecuteCommands as text built from its name; for
		// example, an object named door yields "click=door".
		case ActionOptions.CLICK_OBJECT:						if (objToClick != null) { ClickableObject.ExecuteCommands ("click=" + objToClick.name); } break;
		case ActionOptions.ASSIGN_MATERIAL:						Renderer rend = GetComponent<Renderer>();
			if (rend) { 
				rend.material = matToSet; 
			} break;
		case ActionOptions.CHANGE_TEXT:							TextMesh textMesh = GetComponent<TextMesh>(); if (textMesh != null) { textMesh.text = textToSet; } break;
		default:												Debug.LogError("Error: Unknown event: \"" + parameterToCheck.ToString() + "\" (" + GetType() + ")"); break;
		}
	}
}
