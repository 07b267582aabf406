/*
 * Base component for clickable scene objects. It fades an object in or out when it is activated or
 * deactivated. At Start it restores the object's saved enabled or disabled state, along with any
 * saved color and texture. In console mode it draws a highlight while the hero is close enough. A
 * click runs Select, then DoComment, which shows the next comment from a CommentsParser and then
 * calls DoAction; DoAction asks the parser for a command string keyed by this object's name and
 * the selected inventory item. The static ExecuteCommands parses that string and sends each
 * command to scene objects, the inventory buttons, music, saved data or tracking, using the
 * allObjects cache that Refresh fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ClickableObject : MonoBehaviour
{
	/// <summary>
	/// Only inventoryItem changes behaviour in this class: Start does not restore a saved state for
	/// objects of that type.
	/// </summary>
	public enum ClickableType { basic, watch, door, pickup, inventoryItem, interactiveObj, button, wall, trigger, timer, spawnPoint, chapterText };
	/// <summary>
	/// Starts as basic. Start compares it with inventoryItem before restoring the saved state.
	/// </summary>
	protected ClickableType type = ClickableType.basic;
	/// <summary>
	/// Each value is a fade length in milliseconds, because Update divides it by 1000 to get
	/// seconds. Example: FAST = 600 gives 0.6 s, so alpha moves by deltaTime / 0.6 each frame and
	/// goes from 1 to 0 in 0.6 s. INSTANT makes the change in a single frame.
	/// </summary>
	public enum Fade { INSTANT = 0, VERY_FAST = 300, FAST = 600, SLOW = 1400, VERY_SLOW = 3000 };
	
	/// <summary>
	/// When false, Scroll shows no "what is" message for this object.
	/// </summary>
	public bool showWalkToMessage = true;
	/// <summary>
	/// Sets the direction of the fade in Update. Activate and Deactivate set it. When no saved
	/// state exists, Start uses the inspector value to choose which of the two to call.
	/// </summary>
	public bool disabled = false;
	public Fade fade = Fade.FAST;
	/// <summary>
	/// Added to the transform position to place the console highlight. The z offset is 0.
	/// </summary>
	public Vector2 consoleOffset = Vector2.zero;
	/// <summary>
	/// NEVER stops OnEnable from subscribing to console mode events and stops Update from calling
	/// ConsoleUpdate. Any other value is used as a key into ConsoleController.HighlightDistances.
	/// </summary>
	public ConsoleHighlightDistances consoleHighlightDistance = ConsoleHighlightDistances.MEDIUM;
	
	/// <summary>
	/// Found by tag in GetComments. When it is null, DoComment goes straight to DoAction, and
	/// DoAction returns without running any command.
	/// </summary>
	protected CommentsParser comments;
	protected int numComments = 0;
	/// <summary>
	/// Position in this object's comment cycle. DoComment advances it and wraps it by the comment
	/// count of the last lookup.
	/// </summary>
	protected int currentCommentIndex = 0;
	/// <summary>
	/// Comment count returned by the parser's most recent GetText call, as stored by DoComment.
	/// </summary>
	protected int currentCommentLength = 0;
	
	/// <summary>
	/// Filled once in Awake. HasEnabledCollider reads these colliders to decide whether a highlight
	/// may be created.
	/// </summary>
	protected Collider[] cols;
	/// <summary>
	/// These three flags record whether the renderer, box collider and sphere collider were enabled
	/// at Start. Activate turns back on only the parts that were on, and Deactivate turns off only
	/// those parts.
	/// </summary>
	protected bool origRenderer = false;
	protected bool origBox = false;
	protected bool origSphere = false;
	
	/// <summary>
	/// These three flags are set in Awake from the object's layer and read by IsInCurrentGameTime.
	/// </summary>
	protected bool inBothGameTimes = false;
	protected bool inPast = false;
	protected bool inFuture = false;
	
	/// <summary>
	/// GetComments replaces it with the parser's display name, or with the object name when the
	/// parser returns an empty string. Scroll shows it.
	/// </summary>
	protected string displayName = "<missing>";
	
    /// <summary>
    /// Current opacity. Update moves it toward 0 or toward origAlpha and clamps it to that range.
    /// </summary>
    protected float fadeAlpha = 1.0f;
    /// <summary>
    /// Alpha of the material color at Start. It is the upper limit for fadeAlpha, so a fade-in
    /// never goes past the authored transparency.
    /// </summary>
    protected float origAlpha = 1.0f;
    protected WarpController warp;

    //Highlight Values

    protected const float HIGHLIGHT_SPEED = .15f;
    protected const float REMOVE_HIGHLIGHT_SPEED = .15f;
    protected const float SWITCH_TO_SELECTED_SPEED = .25f;
    /// <summary>
    /// Added to the highlight's z position in CreateConsoleHighlight.
    /// </summary>
    protected const float HIGHLIGHT_Z_POS = 1.5f;
    protected const float SELECTED_Z_POS = 2.0f;

    /// <summary>
    /// True from CreateConsoleHighlight until RemoveConsoleHighlight. ActivateHighlights and
    /// DeactivateHighlights only act when it is true.
    /// </summary>
    protected bool isHighlighted = false;
    /// <summary>
    /// These three values are recomputed on every ConsoleUpdate.
    /// </summary>
    protected float rangeToUse;
    protected float highlightRange;
    protected float distanceToHero;
	protected ConsoleObjectHighlight highlightObj;

    /// <summary>
    /// Last direction that was not STOP. A hero who has stopped keeps the range bias of the way
    /// they were walking.
    /// </summary>
    protected ConsoleWalkDirection lastWalkDir;
    protected ConsoleWalkDirection walkDir;
    protected ConsoleWalkDirection joeToObjDir;
    
    /// <summary>
    /// World position used for the highlight: the transform position plus consoleOffset, with z
    /// unchanged.
    /// </summary>
    public Vector3 ConsolePosition
    {
        get
        {
            return this.transform.position + (Vector3)consoleOffset;
        }
    }
    public Vector2 ConsolePosition2D
    {
        get
        {
            return (Vector2)this.transform.position + consoleOffset;
        }
    }
    
	/// <summary>
	/// False until Awake has found a WarpController. Example: an object on a SharedPast layer has
	/// inPast set, so this returns true only while the game time is PAST.
	/// </summary>
	public bool IsInCurrentGameTime
	{
		get
		{
			if (!warp)
				return false;

			WarpController.GameTime gameTime = warp.GetGameTime();
			return inBothGameTimes || (inPast && gameTime == WarpController.GameTime.PAST) || (inFuture && gameTime == WarpController.GameTime.FUTURE);
		}
	}

    /// <summary>
    /// Invoked with each name passed to the create and remove commands, inventory names included.
    /// </summary>
    public static Action<string> OnObjectChange = null;
	/// <summary>
	/// Cache of the ClickableObjects that FindObjectsOfType returned at the last Refresh. Objects
	/// created later are missing from it until the next Refresh. Entries for destroyed objects
	/// compare equal to null, which is why the command loops check for null.
	/// </summary>
	public static ClickableObject[] allObjects = null;

	/// <summary>
	/// Rebuilds the cache. FindObjectsOfType returns only active objects, so inactive ones cannot
	/// be reached by show, create, hide or remove.
	/// </summary>
	public static void Refresh()
	{
		ResetObjectList();
		allObjects = FindObjectsOfType(typeof(ClickableObject)) as ClickableObject[];
	}

	public static void ResetObjectList()
	{
		allObjects = null;
	}

	/// <summary>
	/// Runs a command string such as "show=door, key|play=bell". Commands are separated by '|', the
	/// name comes before '=', and arguments are separated by ','. Names are matched
	/// case-insensitively and all pieces are trimmed. The cache is only filled here when it is
	/// null, so callers must call Refresh after the scene's objects change.
	/// </summary>
	public static void ExecuteCommands(string commands)
	{
		if(allObjects == null)
			Refresh();
			
		string[] allCommands = commands.Split('|');
		
		foreach(string commandWithParams in allCommands)
		{
			if(Game.DEBUG_BUILD)
				Debug.Log("(ClickableObject) - Command: " + commandWithParams.Trim());
				
			// Only the text between the first and second '=' is used as arguments. A command with
			// no '=' leaves commandValues null, and of all the commands only stopmusic checks for
			// that.
			string[] command = commandWithParams.Split('=');
			string commandName = command[0].Trim();
			string[] commandValues = null;
			
			if(command.Length > 1)
			{
				commandValues = command[1].Split(',');
				
				for(int i = 0; i < commandValues.Length; ++i)
				{
					commandValues[i] = commandValues[i].Trim();
				}
			}
			
			switch(commandName.ToLower())
			{
                case "onesignalregister":
                    PushNotificationsController.RegisterForPushNotifications();
                    break;
				// Names starting with "inv_" are added to the inventory bar. Any other name
				// activates every cached object with that exact name. Nothing is saved, so the
				// change is lost on reload.
				case "show":
					foreach(string objectName in commandValues)
					{
						if(objectName.StartsWith("inv_"))
						{
							GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>().AddItem(objectName, false);
						}
						else
						{
							foreach(ClickableObject obj in allObjects)
							{
								if(obj != null && obj.name == objectName)
								{
									obj.Activate();
								}
							}
						}
					}
					break;
				// Same as show, but also saves the state as ENABLED so that Start re-activates the
				// object when the level loads again, and raises OnObjectChange.
				case "create":
					foreach(string objectName in commandValues)
					{
						if(objectName.StartsWith("inv_"))
						{
							GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>().AddItem(objectName, false);
						}
						else
						{
							PersistentData.SetState(objectName, PersistentData.State.ENABLED);
							foreach(ClickableObject obj in allObjects)
							{
								if(obj != null && obj.name == objectName)
								{
									obj.Activate();
								}
							}
						}

                        if (OnObjectChange != null)
                        {
                            OnObjectChange(objectName);
                        }
					}
					break;
				// Deactivates without saving, so a reload restores the saved or default state.
				case "hide":
					foreach(string objectName in commandValues)
					{
						if(objectName.StartsWith("inv_"))
						{
							GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>().RemoveItem(objectName);
						}
						else
						{
							foreach(ClickableObject obj in allObjects)
							{
								if(obj != null && obj.name == objectName)
								{
									obj.Deactivate();
								}
							}
						}
					}
					break;
				// Saves the state as DISABLED, which Start honours on load. For inventory items it
				// also logs a tracking event.
				case "remove":
					foreach(string objectName in commandValues)
					{
						if(objectName.StartsWith("inv_"))
						{
							Tracker.LogEvent("puzzle", "name", objectName + " removed");
							GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>().RemoveItem(objectName);
						}
						else
						{
							PersistentData.SetState(objectName, PersistentData.State.DISABLED);
							foreach(ClickableObject obj in allObjects)
							{
								if(obj != null && obj.name == objectName)
								{
									obj.Deactivate();
								}
							}
						}

                        if (OnObjectChange != null)
                        {
                            OnObjectChange(objectName);
                        }
					}
					break;
				// Switches the hero to running and saves that choice. It then clears the inventory
				// selection and selects each named object as if it had been clicked.
				// GameObject.Find only finds active objects.
				case "doubleclick":
					Debug.Log("Double clicked");

					GameObject hero = GameObject.Find("hero");

					if(hero)
					{
						HeroController heroController = hero.GetComponent<HeroController>();

						if(heroController)
						{
							heroController.SetRunning(true);
							heroController.SaveRunState();
						}
					}
					
					// Select with an empty string drops any held inventory item, so the click acts
					// with no item.
					GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>().Select(string.Empty);
					
					foreach(string objectName in commandValues)
					{
						GameObject objectToClick = GameObject.Find(objectName);
						
						if(objectToClick != null)
						{
							ClickableObject clickObject = objectToClick.GetComponent<ClickableObject>();
							
							if(clickObject != null)
							{
								// Saved before Select so that code reached through DoComment can
								// read the clicked object's name. DoAction clears it again before
								// running the object's own commands.
								PersistentData.SetString(PersistentData.CLICKED_OBJECT, objectToClick.name);
								clickObject.Select();
							}
						}
					}
					break;
				// Same as doubleclick, except the hero walks. A missing buttons object is logged
				// and the click still goes through.
				case "click":
					Debug.Log("Click pressed....");

                    if (ConsoleController.Instance)
						ConsoleController.Instance.RequireRemove = true;

					GameObject joe = GameObject.Find("hero");
					
					if(joe)
					{
						HeroController heroController = joe.GetComponent<HeroController>();

						if(heroController)
						{
							heroController.SetRunning(false);
							heroController.SaveRunState();
						}
					}
					
					// Menus have no buttons object; the click still goes through.
					GameObject buttonsObj = GameObject.Find("newcam/camera/buttons");
					ButtonsController buttons = buttonsObj ? buttonsObj.GetComponent<ButtonsController>() : null;
					
					if(buttons)
                        buttons.Select(string.Empty);
					else
						Debug.LogError("(ClickableObject) - Error: unable to find buttonscontroller");
					
					foreach(string objectName in commandValues)
					{
						GameObject objectToClick = GameObject.Find(objectName);
						
						if(objectToClick != null)
						{
							ClickableObject clickObject = objectToClick.GetComponent<ClickableObject>();
							
							if(clickObject != null)
							{
								PersistentData.SetString(PersistentData.CLICKED_OBJECT, objectToClick.name);
								clickObject.Select();
							}
						}
					}
					break;
				// The first value is the level name. The LevelManager on the main camera is tried
				// first, then the MenuLevelManager. If neither exists, nothing loads.
				case "level":
					Tracker.LogEvent("puzzle", "name", "load " + commandValues[0]);
					LevelManager man = Camera.main.GetComponent<LevelManager>();
					
					if(man != null)
					{
						man.LoadNewLevel(commandValues[0], true);
					}
					else
					{
						MenuLevelManager menuMan = Camera.main.GetComponent<MenuLevelManager>();

						if(menuMan != null)
						{
							menuMan.LoadNewLevel(commandValues[0], true);
						}
					}
					break;
				// Convert.ToInt32 throws a FormatException on text that is not a number. Nothing
				// here catches it, so the remaining commands in the string are not run.
				case "unlock":
					Game.UnlockChapter(Convert.ToInt32(commandValues[0]));
					break;
                case "unlockepisode":

                    // The number is cast straight to Episode, so it must be the enum's underlying
                    // integer value.
                    var episodeToUnlock = (Episode) Convert.ToInt32(commandValues[0]);
                    Game.UnlockEpisode(episodeToUnlock);
                    break;
                case "fullgameunlockepisode":

                    // Has no effect unless Game.GAME_TYPE is FULL_GAME.
                    if (Game.GAME_TYPE == GameType.FULL_GAME)
                    {
                        var fullGameEpisodeToUnlock = (Episode)Convert.ToInt32(commandValues[0]);
                        Game.UnlockEpisode(fullGameEpisodeToUnlock);
                    }
                    break;
				case "enable":
					foreach(string objectName in commandValues)
					{
						GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>().Enable(objectName, true);
					}
					break;
				case "disable":
					foreach(string objectName in commandValues)
					{
						GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>().Enable(objectName, false);
					}
					break;
				case "pulsate":
					foreach(string objectName in commandValues)
					{
						GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>().Pulsate(objectName);
					}
					break;
				// Arguments are object, red, green, blue and an optional alpha, each from 0 to
				// 255. Example: "setcolor=lamp,255,128,0" gives (1, 0.502, 0), with alpha taken
				// from the renderer's material or 1 when there is no renderer. The color is saved
				// so that Activate can reapply it on load.
				case "setcolor":
					if(commandValues.Length >= 4)
					{
						GameObject go = GameObject.Find(commandValues[0]);

						if(go)
						{
							Color newColor = new Color(Convert.ToInt32(commandValues[1])/255f, Convert.ToInt32(commandValues[2])/255f, Convert.ToInt32(commandValues[3])/255f, commandValues.Length > 4 ? Convert.ToInt32(commandValues[4])/255f : go && go.GetComponent<Renderer>() ? go.GetComponent<Renderer>().material.color.a : 1f);
							PersistentData.SetColor(commandValues[0], newColor);
							
							if(go.GetComponent<Renderer>())
                                go.GetComponent<Renderer>().sharedMaterial.color = newColor;
							
							// GetComponentsInChildren includes the object itself. Children named
							// "shadow" keep their color.
							foreach(Renderer goRend in (go.GetComponentsInChildren(typeof(Renderer))))
							{
								if(goRend.name != "shadow")
                                    goRend.sharedMaterial.color = newColor;
							}
						}
					}
					break;
				// Arguments are the object name and a Resources path for the material. Nothing
				// happens unless both are found.
				case "settexturemap":
					if(commandValues.Length >= 2)
					{
						GameObject go = GameObject.Find(commandValues[0]);
						Material mat = Resources.Load(commandValues[1], typeof(Material)) as Material;

						if(go && mat)
						{
							SetTextureMap(go, mat);
						}
					}
					break;
				case "setherotexture":
					GameObject heroObj = GameObject.Find("hero");
					
					if(heroObj != null)
					{
						Texture texMap = Resources.Load(commandValues[0], typeof(Texture)) as Texture;
						
						if(texMap != null)
						{
							HeroController heroToTexture = heroObj.GetComponent<HeroController>();
							
							if(heroToTexture)
							{
								heroToTexture.SetTextureMap(texMap);
							}
						}
					}
					break;
				// Each value is played as a separate sound.
				case "play":
					foreach(string playSound in commandValues)
					{
						Camera.main.GetComponent<MusicController>().PlaySound(playSound);
					}
					break;
				case "stopsound":
					Camera.main.GetComponent<MusicController>().StopSound();
					break;
				// The clip name comes first and up to four more values follow, parsed as floats. A
				// name on its own is played with 0.5 as the second argument and zeros after it.
				// Six or more values are rejected.
				case "playsfx":
					// commandValues[0] == name of clip
					if(commandValues.Length == 1)
					{
						// Special case for one of the inventory objects.
						if(commandValues[0] == "randompianonote")
						{
							// The integer form of Random.Range excludes the upper bound, so rand
							// is 0 to 3 and picks one of the four clips with equal chance.
							int rand = UnityEngine.Random.Range(0, 4);

							switch(rand)
							{
								case 0:
									Camera.main.GetComponent<MusicController>().PlaySfx("piano_note_A-tsa", 1.0f, 0f, 0f);
									break;
								case 1:
									Camera.main.GetComponent<MusicController>().PlaySfx("piano_note_Csharp-tsa", 1.0f, 0f, 0f);
									break;
								case 2:
									Camera.main.GetComponent<MusicController>().PlaySfx("piano_note_E-tsa", 1.0f, 0f, 0f);
									break;
								case 3:
									Camera.main.GetComponent<MusicController>().PlaySfx("piano_note_Gsharp-tsa", 1.0f, 0f, 0f);
									break;
							}
						}
						else
						{
							Camera.main.GetComponent<MusicController>().PlaySfx(commandValues[0], 0.5f, 0f, 0f);
						}
					}
					else if(commandValues.Length == 2)
					{
						Camera.main.GetComponent<MusicController>().PlaySfx(commandValues[0], Convert.ToSingle(commandValues[1]), 0f, 0f);
					}
					else if(commandValues.Length == 3)
					{
						Camera.main.GetComponent<MusicController>().PlaySfx(commandValues[0], Convert.ToSingle(commandValues[1]), Convert.ToSingle(commandValues[2]), 0f);
					}
					else if(commandValues.Length == 4)
					{
						Camera.main.GetComponent<MusicController>().PlaySfx(commandValues[0], Convert.ToSingle(commandValues[1]), Convert.ToSingle(commandValues[2]), Convert.ToSingle(commandValues[3]));
					}
					else if(commandValues.Length == 5)
					{
						Camera.main.GetComponent<MusicController>().PlaySfx(commandValues[0], Convert.ToSingle(commandValues[1]), Convert.ToSingle(commandValues[2]), Convert.ToSingle(commandValues[3]), Convert.ToSingle(commandValues[4]));
					}
					else
					{
						if(Game.DEBUG_BUILD)
						{
							Debug.Log("(ClickableObject) - Failed command. Wrong number of parameters: " + commandWithParams);
						}
					}
					break;
				// The second value is an integer in hundredths and the third is an integer in
				// thousandths. Example: "playmusic=theme,80,2000" passes 0.8 and 2.0. With only
				// two values the last argument is 0.
				case "playmusic":
					if(commandValues.Length == 2)
					{
						Camera.main.GetComponent<MusicController>().PlayMusic(commandValues[0], (float)Convert.ToInt32(commandValues[1])/100f, 0f);
					}
					else if(commandValues.Length >= 3)
					{
						Camera.main.GetComponent<MusicController>().PlayMusic(commandValues[0], (float)Convert.ToInt32(commandValues[1])/100f, (float)Convert.ToInt32(commandValues[2])/1000f);
					}
					else
					{
						if(Game.DEBUG_BUILD)
						{
							Debug.Log("(ClickableObject) - Failed command. Wrong number of parameters: " + commandWithParams);
						}
					}
					break;
				case "stopmusic":
					// "stopmusic" with no '=' stops all music. Otherwise each named clip is
					// stopped.
					if(commandValues == null)
					{
						Camera.main.GetComponent<MusicController>().StopMusic();
					}
					else
					{
						foreach(string clip in commandValues)
						{
							Camera.main.GetComponent<MusicController>().StopMusic(clip);
						}
					}
					break;
				case "setchapter":
					PersistentData.SetInt(PersistentData.CURRENT_CHAPTER, Convert.ToInt32(commandValues[0]));
					break;
				// On the phone layout "_phone" is added to the animation name and to the queued
				// name if there is one. Example: "playdeviceanim=door,open,idle" becomes
				// "open_phone" and "idle_phone". Execution then continues with the playanim case.
				case "playdeviceanim":
					if (Game.LAYOUT == LayoutType.PHONE)
					{
						commandValues[1] += "_phone";
						if (commandValues.Length > 2)
						{
							commandValues[2] += "_phone";
						}
					}
					goto case "playanim";
				// Arguments are the object, the animation and an optional follow-up animation. The
				// object needs an Animation component. A CharacterAnimations component takes over
				// playback when present. Otherwise the animation cross-fades over 0.3 s and the
				// follow-up is queued to start once the others have completed.
				case "playanim":
					GameObject objToAnim = GameObject.Find(commandValues[0]);
					
					if(objToAnim != null)
					{
						Animation component = objToAnim.GetComponent<Animation>();
						
						if(component != null)
						{
							CharacterAnimations charAnims = objToAnim.GetComponent<CharacterAnimations>();

							if(charAnims != null)
							{
								if(commandValues.Length > 2)
								{
									charAnims.PlayAnimation(commandValues[1], commandValues[2]);
								}
								else
								{
									charAnims.PlayAnimation(commandValues[1]);
								}
							}
							else
							{
								float crossFadeRate = .3f;
								component.CrossFade(commandValues[1], crossFadeRate);
								
								if(commandValues.Length > 2)
								{
									component.CrossFadeQueued(commandValues[2], crossFadeRate, QueueMode.CompleteOthers);
								}
							}
						}
					}
					break;
				case "playheroanim":
					GameObject heroToAnimate = GameObject.Find("hero");
					
					if(heroToAnimate != null)
					{
						HeroAnimation component = heroToAnimate.GetComponent<HeroAnimation>();
						
						if(commandValues.Length == 2)
						{
							// The optional second value is parsed as a double and passed as a
							// float. Without it, 0 is passed.
							component.SetAnimation(commandValues[0], (float)Convert.ToDouble(commandValues[1]));
						}
						else
						{
							component.SetAnimation(commandValues[0], 0f);
						}
					}
					break;
				case "showanimrenderer":
					GameObject objToAnimrenderShow = GameObject.Find(commandValues[0]);
					
					if(objToAnimrenderShow != null)
					{
						// Iterating a Transform visits only its direct children, so deeper skinned
						// meshes are left as they are.
						foreach(Transform in_transform in objToAnimrenderShow.transform)
						{
							SkinnedMeshRenderer skinRenderer = in_transform.GetComponent<SkinnedMeshRenderer>();
				
							if(skinRenderer != null)
							{
								skinRenderer.enabled = true;
							}
						}
					}
					break;
				case "hideanimrenderer":
					GameObject objToAnimrenderHide = GameObject.Find(commandValues[0]);
					
					if(objToAnimrenderHide != null)
					{
						foreach(Transform in_transform in objToAnimrenderHide.transform)
						{
							SkinnedMeshRenderer skinRenderer = in_transform.GetComponent<SkinnedMeshRenderer>();
				
							if(skinRenderer != null)
							{
								skinRenderer.enabled = false;
							}
						}
					}
					break;
				case "clearprogress":
					PersistentData.ResetGame();
					break;
				// The value is saved so it persists. Any value other than 0 keeps the screen from
				// sleeping.
				case "screenkeepalive":
					PersistentData.SetInt("ScreenKeepAlive", Convert.ToInt32(commandValues[0]));
					ScreenKeepAlive(PersistentData.GetInt("ScreenKeepAlive") != 0);
					break;
				case "trackevent":
					Tracker.LogEvent(commandValues[0], commandValues[1], commandValues[2]);
					break;
				case "changecameraspeed":
					Camera.main.GetComponent<CameraController>().ChangeMaxSpeedForCurrentChapter((float)Convert.ToDouble(commandValues[0]));
					break;
				// Arguments are the time ("past" or "future"), the marker name, red, green, blue
				// and an optional alpha, each from 0 to 255. Only tinters on that time's layer are
				// changed.
				case "settintcolor":
					HeroTinter[] heroTinters = FindObjectsOfType<HeroTinter>();
					
					int tintLayer;
					
					switch(commandValues[0])
					{
						case "past":
							tintLayer = (int)DetailLevel.Mask.GamePast;
							break;
						case "future":
							tintLayer = (int)DetailLevel.Mask.GameFuture;
							break;
						default:
							// This return leaves ExecuteCommands entirely, so any commands after
							// this one in the string are skipped.
							return;
					}
					
					string tintName = commandValues[1];
					
					Color tintColor = new Color(Convert.ToInt32(commandValues[2])/255f, Convert.ToInt32(commandValues[3])/255f, Convert.ToInt32(commandValues[4])/255f, commandValues.Length > 5 ? Convert.ToInt32(commandValues[5])/255f : 1f);
					
					foreach(HeroTinter tinter in heroTinters)
					{
						if(tinter.gameObject.layer == tintLayer)
							tinter.SetMarkerColor(tintName, tintColor, true);
					}
					break;
				// Arguments are the object, the new parent, an optional descendant name ("none"
				// means the parent itself), then position, rotation and scale in groups of three.
				// A group is applied only when all three of its values are present. Example: 6
				// values set position only, and 12 set all three. Each early return here also
				// abandons the rest of the command string.
				case "attach":
					if(commandValues.Length <= 1)
					{
						if(Game.DEBUG_BUILD)
						{
							Debug.LogError("(ClickableObject) - Not enough parameters given for 'attach' command");
						}
						return;
					}
					
					GameObject attachObject = GameObject.Find(commandValues[0]);
					
					if(!attachObject)
					{
						if(Game.DEBUG_BUILD)
						{
							Debug.LogWarning("(ClickableObject) - Attach: Unable to locate '" + commandValues[0] + "' GameObject. Aborting.");
						}
						return;
					}
					
					GameObject objectParent = GameObject.Find(commandValues[1]);
					
					if(objectParent && commandValues.Length > 2 && commandValues[2] != "none")
					{
						GameObject tempGO = objectParent;
						objectParent = null;
						
						// The search includes the parent itself and uses the first transform with
						// a matching name. When none matches, objectParent stays null and the
						// command fails below.
						Transform[] objParentTransforms = tempGO.GetComponentsInChildren<Transform>();
						
						foreach(Transform t in objParentTransforms)
						{
							if(t.name == commandValues[2])
							{
								objectParent = t.gameObject;
								break;
							}
						}
					}

					if(!objectParent)
					{
						if(Game.DEBUG_BUILD)
						{
							Debug.LogError("(ClickableObject) - Unable to locate '" + commandValues[1] + "' GameObject");
						}
						return;
					}
					
					// Setting parent keeps the world position, rotation and scale. Only the groups
					// given below replace the local values.
					attachObject.transform.parent = objectParent.transform;
					
					// Position
					float x = 0f;
					float y = 0f;
					float z = 0f;
					
					if(commandValues.Length >= 6)
					{
						x = (float)Convert.ToDouble(commandValues[3]);
						y = (float)Convert.ToDouble(commandValues[4]);
						z = (float)Convert.ToDouble(commandValues[5]);
						attachObject.transform.localPosition = new Vector3(x, y, z);
					}
					
					// Rotation
					if(commandValues.Length >= 9)
					{
						x = (float)Convert.ToDouble(commandValues[6]);
						y = (float)Convert.ToDouble(commandValues[7]);
						z = (float)Convert.ToDouble(commandValues[8]);
						attachObject.transform.localEulerAngles = new Vector3(x, y, z);
					}
					
					// Scale
					if(commandValues.Length >= 12)
					{
						x = (float)Convert.ToDouble(commandValues[9]);
						y = (float)Convert.ToDouble(commandValues[10]);
						z = (float)Convert.ToDouble(commandValues[11]);
						attachObject.transform.localScale = new Vector3(x, y, z);
					}

					break;
				// Exactly two values are required: the intensity change and the time-to-live
				// change. Any other count returns and skips the rest of the string.
				case "setsickness":
					if(commandValues.Length != 2)
					{
						if(Game.DEBUG_BUILD)
						{
							Debug.LogError("(ClickableObject) - " + commandValues.Length + " parameters given but should be 2 for \"setsickness\"");
						}
						return;
					}
					
					GameObject joeObj = GameObject.Find("hero");
					
					if(joeObj != null)
					{
						HeroController heroController = joeObj.GetComponent<HeroController>();
						
						if(heroController)
						{
							float deltaIntensity = (float)Convert.ToDouble(commandValues[0]);
							float deltaTimeToLive = (float)Convert.ToDouble(commandValues[1]);
							
							heroController.SetHeroSickness(deltaIntensity, deltaTimeToLive);
						}
					}
					break;
                case "achievement":
                    if (commandValues.Length == 1)
                    {
                        try
                        {
                            // The name is upper-cased before parsing. An unknown name throws
                            // ArgumentException, which is caught so the remaining commands still
                            // run.
                            Achievement achNo = (Achievement)Enum.Parse(typeof(Achievement), commandValues[0].Trim().ToUpper());
                            AchievementsController.Unlock(achNo);
                        }
                        catch (ArgumentException)
                        {
                            if (Game.DEBUG_BUILD)
                                Debug.LogError("(ClickableObject) -  - Unknown achievement name: \"" + commandValues[0] + "\"!");
                        }
                    }
                    else
                    {
                        if (Game.DEBUG_BUILD)
                            Debug.LogError("(ClickableObject) -  - " + commandValues.Length + " parameters given but should be 1 for \"achievement\"");
                    }
                    break;
				case "emotion":
					if(commandValues.Length != 3)
					{
                        if (Game.DEBUG_BUILD)
                            Debug.LogError("(ClickableObject) - " + commandValues.Length + " parameters given but should be 3 for \"emotion\"");
					}
					else
					{
						string type = commandValues[0];
						string sceneName = commandValues[1];
						// int.Parse throws on text that is not a number, and nothing here catches
						// it.
						int emotionIndex = int.Parse(commandValues[2]);
						VoiceController.PlayEmotion(type, sceneName, emotionIndex);
					}
					break;
                case "freezecontroller":
                    if (ConsoleController.Instance)
                        ConsoleController.Instance.IsScriptFrozen = true;
                    break;
                case "unfreezecontroller":
                    if (ConsoleController.Instance)
                        ConsoleController.Instance.IsScriptFrozen = false;
                    break;
				default:
					
                    // An empty command name, such as the one produced by a trailing '|', is
                    // skipped silently.
                    if (commandName != string.Empty && Game.DEBUG_BUILD)
                    {
                        Debug.LogWarning("(ClickableObject) - Unknown command '" + commandName.ToLower() + "'");
                    }
					break;
			}
		}
	}
	
	/// <summary>
	/// Saves the material's name under the object name plus TEXTURE_MAP. On load, Activate passes
	/// that saved name to Resources.Load to get the material back.
	/// </summary>
	protected static void SetTextureMap(GameObject obj, Material materialToSet)
	{
		if(obj && materialToSet)
		{
			PersistentData.SetString(obj.name + PersistentData.TEXTURE_MAP, materialToSet.name);
			
			if(obj.GetComponent<Renderer>())
				obj.GetComponent<Renderer>().material = materialToSet;
		}
	}
	
	protected static void PlayQueuedAnim(Animation component, string animationToPlay)
	{
		component.CrossFade(animationToPlay, .3f);
	}

	/// <summary>
	/// Called by the screenkeepalive command. NeverSleep keeps the screen on, and SystemSetting
	/// returns control to the device setting.
	/// </summary>
	public static void ScreenKeepAlive(bool keepAlive)
	{
		if(keepAlive)
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		else
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
	
	// Use this for initialization
	protected virtual void Awake()
	{
		// Looked up once. Colliders added later are not seen by HasEnabledCollider.
		cols = GetComponents<Collider>();
		
		HelperFuncs.Assert(this, Camera.main != null, "Missing Camera");
		// Both asserts stop with a message when the main camera or its WarpController is missing,
		// because IsInCurrentGameTime depends on warp.
		warp = Camera.main.GetComponent<WarpController>();
		HelperFuncs.Assert(this, warp != null, "Missing WarpController");

		// Both is the only layer that counts for both times. The past flag covers the GamePast and
		// SharedPast layers, and the future flag covers GameFuture and SharedFuture.
		inBothGameTimes = (gameObject.layer == (int)DetailLevel.Mask.Both);
		inPast = (gameObject.layer == (int)DetailLevel.Mask.GamePast || gameObject.layer == (int)DetailLevel.Mask.SharedPast);
		inFuture = (gameObject.layer == (int)DetailLevel.Mask.GameFuture || gameObject.layer == (int)DetailLevel.Mask.SharedFuture);
	}

	protected virtual void OnEnable()
	{
        // Subscribes only if a ConsoleController exists when the object is enabled. An object
        // enabled before it exists never gets the console mode events.
        if (consoleHighlightDistance != ConsoleHighlightDistances.NEVER && ConsoleController.Instance)
        {
            ConsoleController.Instance.OnConsoleModeActivated += ActivateHighlights;
            ConsoleController.Instance.OnConsoleModeDeactivated += DeactivateHighlights;
        }
	}

	protected virtual void OnDisable()
	{
        // Unsubscribes what OnEnable subscribed, so a re-enabled object listens once and a
        // destroyed one not at all.
        if (ConsoleController.Instance)
        {
            ConsoleController.Instance.OnConsoleModeActivated -= ActivateHighlights;
            ConsoleController.Instance.OnConsoleModeDeactivated -= DeactivateHighlights;
        }
	}

	// Use this for initialization
	protected virtual void Start()
	{
		// Read in Start and not in Awake, so the values are the component states at the object's
		// first frame.
		origRenderer = GetComponent<Renderer>() && GetComponent<Renderer>().enabled;

        // These two cloned objects always count as having an enabled renderer, so Activate turns
        // their renderers on even if they start switched off.
        if (name == "credits_title(Clone)" || name == "credits_text(Clone)")
        {
            Debug.Log("Activating super ugly hack...");
            origRenderer = true;
        }

		origBox = GetComponent<BoxCollider>() && GetComponent<BoxCollider>().enabled;
		origSphere = GetComponent<SphereCollider>() && GetComponent<SphereCollider>().enabled;
		
		// Without a _Color property origAlpha stays 1.
		if(GetComponent<Renderer>() && GetComponent<Renderer>().material && GetComponent<Renderer>().material.HasProperty("_Color"))
		{
			origAlpha = GetComponent<Renderer>().material.color.a;
		}
		
		// Restores the saved state with isLoading true, so the object appears or disappears at
		// once with no fade. DEFAULT means nothing is saved, and the inspector's disabled flag
		// decides.
		if(type != ClickableType.inventoryItem)
		{
			switch(PersistentData.GetState(name))
			{
				case PersistentData.State.ENABLED:
					Activate(true);
					break;
				case PersistentData.State.DISABLED:
					Deactivate(true);
					break;
				case PersistentData.State.DEFAULT:
					if(disabled)
					{
						Deactivate(true);
					}
					else
					{
						Activate(true);
					}
					break;
			}
		}
		
		// Comments
		GetComments();
	}
	
	// Update is called once per frame
	protected virtual void Update()
	{
        // Example of a fade-out with fade SLOW (1400) at 60 fps: each frame takes about 0.0119 off
        // alpha, so a full alpha of 1 reaches 0 after about 84 frames.
        if (disabled)
        {
			if(fade == Fade.INSTANT)
			{
				fadeAlpha = 0f;
			}
			else if(fadeAlpha != 0f)
			{
				// The check against 0 means DeactivateDone runs only once. The clamp below sets
				// alpha to exactly 0, so on later frames this branch is skipped.
				fadeAlpha -= Time.deltaTime / ((float)fade / 1000f);
				
				if(fadeAlpha <= 0f)
				{
					DeactivateDone();
				}
			}
        }
        else
		{
			if(fade == Fade.INSTANT)
			{
				fadeAlpha = origAlpha;
			}
			else
			{
				// Alpha keeps rising each frame and the clamp holds it at origAlpha.
				fadeAlpha += Time.deltaTime / ((float)fade / 1000f);
			}
		}
		
		fadeAlpha = Mathf.Clamp(fadeAlpha, 0f, origAlpha);
		
		// Random check: the old version of this code used staticon.mat and staticoff.mat to toggle these objects. Now, I set the opacity,
		// which will leave it up to turning off the renderer if the object has any kind of fade out.	
		if(GetComponent<Renderer>() && GetComponent<Renderer>().enabled)
		{
			// Writes the alpha both to the _Opacity shader property and to the color's alpha, so
			// shaders that use either one fade.
			GetComponent<Renderer>().material.SetFloat("_Opacity", fadeAlpha);
			
			if(GetComponent<Renderer>().material.HasProperty("_Color"))
			{
				Color col = GetComponent<Renderer>().material.color;
				GetComponent<Renderer>().material.color = new Color(col.r, col.g, col.b, fadeAlpha);
			}
			
			if(fadeAlpha == 0f)
			{
                // Once alpha is 0 the renderer is switched off. This block then stops running
                // until Activate switches the renderer on again for the fade-in.
                GetComponent<Renderer>().enabled = false;
			}
		}

        // Objects outside the current game time lose their highlight, for example when the game
        // time is switched while it is showing.
        if (ConsoleController.Instance && consoleHighlightDistance != ConsoleHighlightDistances.NEVER)
        {
            if (IsInCurrentGameTime)
            {
                ConsoleUpdate();
            }
            else if (isHighlighted)
            {
                RemoveConsoleHighlight();
            }
        }
	}

	/// <summary>
	/// Drops the reference to the parser when the object is destroyed.
	/// </summary>
	public virtual void OnDestroy()
	{
		comments = null;
	}
	
    /// <summary>
    /// Runs when console mode starts. It gives a new highlight to any object still flagged as
    /// highlighted.
    /// </summary>
    protected virtual void ActivateHighlights()
    {
        if (isHighlighted)
        {
            CreateConsoleHighlight();
        }
    }

    protected virtual void DeactivateHighlights()
    {
        if (isHighlighted)
        {
            RemoveConsoleHighlight();
        }
    }

	/// <summary>
	/// Finds the parser through the object tagged COMMENT_PARSER. Without that object, comments
	/// stays null and displayName stays "&lt;missing&gt;".
	/// </summary>
	protected void GetComments()
	{
        GameObject commentParserObject = GameObject.FindWithTag("COMMENT_PARSER");

		if(commentParserObject != null)
		{
			comments = commentParserObject.GetComponent<CommentsParser>();

			if(comments)
			{
				displayName = comments.GetDisplayName(name);
			}
			
			if(displayName == string.Empty)
			{
				displayName = name;
			}
		}
	}
	
	/// <summary>
	/// Runs after the fade-out ends, or at once for an instant fade or on load. Animation,
	/// particles and audio therefore keep playing while the object fades.
	/// </summary>
	protected virtual void DeactivateDone()
	{
		// Stop animations
		ClickableAnimation component = GetComponent<ClickableAnimation>();
			
		if(component != null)
		{
			component.Stop();
		}
		
		if(GetComponent<Animation>() != null)
		{
			GetComponent<Animation>().Stop();
		}
		
		if(GetComponent<ParticleSystem>() != null)
			GetComponent<ParticleSystem>().Stop();
		
		// Audio
		AudioController audio = GetComponent<AudioController>();
		
		if(audio != null)
		{
			audio.Stop();
		}
	}

	/// <summary>
	/// Returns false when the object has no colliders at all.
	/// </summary>
	protected virtual bool HasEnabledCollider()
	{
		foreach(Collider col in cols)
		{
			if(col.enabled)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Highlights the object when its horizontal distance to the hero is within a range that
	/// depends on direction. Example: with a range of 4, an object at x = 10 and the hero at x = 7
	/// is to the RIGHT. Walking right gives a range of 4, and a distance of 3 shows the highlight.
	/// Walking left halves the range to 2 and removes it.
	/// </summary>
	protected virtual void ConsoleUpdate()
	{
        if (consoleHighlightDistance == ConsoleHighlightDistances.NEVER || !ConsoleController.Instance || !ConsoleController.Instance.IsInConsoleMode || !Game.Hero || !ConsoleController.Instance.IsObjectHighlighting)
            return;

        walkDir = ConsoleController.Instance.GetWalkDirection();
        // A difference of exactly zero counts as RIGHT.
        joeToObjDir = ((this.transform.position.x - ConsoleController.Instance.HeroXPos < 0) ? ConsoleWalkDirection.LEFT : ConsoleWalkDirection.RIGHT);
		highlightRange = ConsoleController.Instance.HighlightDistances[consoleHighlightDistance];
		distanceToHero = Mathf.Abs(this.transform.position.x - ConsoleController.Instance.HeroXPos);

        if (walkDir != ConsoleWalkDirection.STOP)
        {
            rangeToUse = highlightRange * ((walkDir == joeToObjDir) ? 1.0f : .5f);
        }
        else
        {
            // While the hero is stopped, the last walking direction keeps the range full or
            // halved.
            rangeToUse = highlightRange * ((lastWalkDir == joeToObjDir) ? 1.0f : .5f); 
        }

        if (distanceToHero <= rangeToUse)
        {
            if (!isHighlighted)
            {
                CreateConsoleHighlight();
            }
        }
        else if (isHighlighted)
        {
            RemoveConsoleHighlight();
        }

        // Updated after the range check, so this frame's check used the previous direction.
        if (walkDir != ConsoleWalkDirection.STOP)
        {
            lastWalkDir = walkDir;
        }
	}
	
	/// <summary>
	/// These four accessors read and write the comment cycle position and the comment count that
	/// DoComment stores.
	/// </summary>
	public virtual int GetCommentIndex()
	{
		return currentCommentIndex;
	}
	
	public virtual int GetLength()
	{
		return currentCommentLength;
	}
	
	public virtual void SetLength(int newLength)
	{
		currentCommentLength = newLength;
	}
	
	public virtual void SetCommentIndex(int index)
	{
		currentCommentIndex = index;
	}
	
	// ----------------------------------------------------------
	// Name	:	CreateConsoleHighlight
	// Desc	:	Create an outline for the type of interactive gameObject
	// ----------------------------------------------------------
	public virtual void CreateConsoleHighlight()
	{
        // Disabled objects, and objects without an enabled collider, are never highlighted or
        // registered as selectable with the console.
        if (!ConsoleController.Instance || disabled || !HasEnabledCollider())
            return;

        isHighlighted = true;

        // The highlight is a new instance of the console's prefab. It is parented to this object
        // and placed at ConsolePosition, HIGHLIGHT_Z_POS further along z.
        GameObject highlightObject = Instantiate(ConsoleController.Instance.GetHighlightingPrefab());
		highlightObj = highlightObject.GetComponent<ConsoleObjectHighlight>();
		highlightObj.transform.parent = this.transform;
        highlightObj.transform.position = ConsolePosition + new Vector3(0, 0, HIGHLIGHT_Z_POS);
		
        ConsoleController.Instance.AddSelectableObject(this);
	}

    public virtual void RemoveConsoleHighlight()
	{
		// Without a highlight object this returns before isHighlighted is cleared.
		if (!ConsoleController.Instance || !highlightObj)
			return;
			
        ConsoleController.Instance.RemoveSelectableObject(this);
        isHighlighted = false;

        // The reference is dropped after Hide, so a later CreateConsoleHighlight makes a new
        // instance.
        highlightObj.Hide();
		highlightObj = null;
	}

    /// <summary>
    /// Show(false) and Show(true) switch the existing highlight between its normal and selected
    /// look.
    /// </summary>
    public virtual void ConsoleDeselect()
    {
        if (highlightObj)
		{
			highlightObj.Show(false);
		}
    }

    public virtual void ConsoleSelect()
    {
        if (!ConsoleController.Instance || !highlightObj)
            return;

        highlightObj.Show(true);
    }
	
	/// <summary>
	/// Turns back on the colliders and renderer that were enabled at Start. With isLoading, alpha
	/// jumps to full and the saved color and texture are applied again. Otherwise alpha keeps its
	/// current value and Update fades it in once disabled is set to false at the end.
	/// </summary>
	public virtual void Activate(bool isLoading = false)
	{
		if(origBox)
		{
			GetComponent<BoxCollider>().enabled = true;
		}
		if(origSphere)
		{
			GetComponent<SphereCollider>().enabled = true;
		}
		
		if(isLoading)
		{
			fadeAlpha = 1.0f;
		}
		
		if(origRenderer)
		{
			GetComponent<Renderer>().enabled = true;
			
			// Set renderer stuff
			if(isLoading)
			{
				GetComponent<Renderer>().material.SetFloat("_Opacity", fadeAlpha);
				
				// Always reset back to original color. We only save it in PD if it was changed via the SetColor command. If we didn't do the check, this would reset back to black.
				if(PersistentData.HasColor(name))
				{
					GetComponent<Renderer>().material.color = PersistentData.GetColor(name);
				}
				
				// Set texture map
				if(PersistentData.HasKey(name + PersistentData.TEXTURE_MAP))
				{
					string matName = PersistentData.GetString(name + PersistentData.TEXTURE_MAP);
					Material mat = Resources.Load(matName, typeof(Material)) as Material;
					
					SetTextureMap(gameObject, mat);
				}
			}
		}

		var particleSystem = GetComponent<ParticleSystem>();
        if (particleSystem)
        {
            var es = particleSystem.emission;
            es.enabled = true;
        }

		
		
		// The name test skips the renderer on this object. Any child with the same name as this
		// object is skipped too. Child renderers turn on at once, with no fade, and child particle
		// systems start emitting again.
		foreach(Renderer rend in (GetComponentsInChildren(typeof(Renderer))))
		{
			if(name != rend.name)
			{
				particleSystem = rend.GetComponent<ParticleSystem>();
	            if (particleSystem)
				{
	                var es = particleSystem.emission;
					es.enabled = true;
				}

				rend.enabled = true;
			}
		}
		
		// Animation override
		ClickableAnimation component = GetComponent<ClickableAnimation>();
		
		if(component != null)
		{
			component.Play();
		}
		
		// Old style Unity animations.
		if(GetComponent<Animation>() != null)
		{
			GetComponent<Animation>().Play();
		}
		
		// If we have a particle system simulate it ahead before we turn it visually on
		if(GetComponent<ParticleSystem>() != null)
		{
			// Advances the particle system ten seconds, children excluded, before Play, so it
			// first appears mid-emission rather than empty.
			GetComponent<ParticleSystem>().Simulate(10, false);
			GetComponent<ParticleSystem>().Play();	
		}
		
		// Audio
		AudioController audio = GetComponent<AudioController>();
		
		if(audio != null)
		{
			// isLoading is passed on to the AudioController.
			audio.Play(isLoading);
		}
		
		disabled = false;
	}
	
	/// <summary>
	/// Same as Activate for this object. Child renderers and particles are not switched directly
	/// here; each child ClickableObject runs its own Activate with isLoading false, so it fades in.
	/// </summary>
	public virtual void ActivateWithChildren(bool isLoading = false)
	{
		if(origBox)
		{
			GetComponent<BoxCollider>().enabled = true;
		}
		
		if(origSphere)
		{
			GetComponent<SphereCollider>().enabled = true;
		}
		
		if(isLoading)
		{
			fadeAlpha = 1.0f;
		}
		
		if(origRenderer)
		{
			GetComponent<Renderer>().enabled = true;
			
			// Set renderer stuff
			if(isLoading)
			{
				GetComponent<Renderer>().material.SetFloat("_Opacity", fadeAlpha);
				
				// Always reset back to original color. We only save it in PD if it was changed via the SetColor command. If we didn't do the check, this would reset back to black.
				if(PersistentData.HasColor(name))
				{
					GetComponent<Renderer>().material.color = PersistentData.GetColor(name);
				}
				
				// Set texture map
				if(PersistentData.HasKey(name + PersistentData.TEXTURE_MAP))
				{
					string matName = PersistentData.GetString(name + PersistentData.TEXTURE_MAP);
					Material mat = Resources.Load(matName, typeof(Material)) as Material;
					
					SetTextureMap(gameObject, mat);
				}
			}
		}

		foreach(ClickableObject obj in (GetComponentsInChildren(typeof(ClickableObject))))
		{
			if(name != obj.name)
			{
				obj.Activate();
			}
		}
		
		// Animation override
		ClickableAnimation component = GetComponent<ClickableAnimation>();
		
		if(component != null)
		{
			component.Play();
		}
		
		// Old style Unity animations.
		if(GetComponent<Animation>() != null)
		{
			GetComponent<Animation>().Play();
		}
		
		// If we have a particle system simulate it ahead before we turn it visually on
		if(GetComponent<ParticleSystem>() != null)
		{
			GetComponent<ParticleSystem>().Simulate(10, false);
			GetComponent<ParticleSystem>().Play();	
		}
		
		// Audio
		AudioController audio = GetComponent<AudioController>();
		
		if(audio != null)
		{
			audio.Play(isLoading);
		}
		
		disabled = false;
	}
	
	/// <summary>
	/// Turns off the colliders that were enabled at Start. The object's own renderer fades out
	/// through Update. Child renderers switch off at once, except those with a particle system:
	/// they only stop emitting, so particles already in the air play out.
	/// </summary>
	public virtual void Deactivate(bool isLoading = false)
	{
		if(origBox)
		{
			GetComponent<BoxCollider>().enabled = false;
		}
		if(origSphere)
		{
			GetComponent<SphereCollider>().enabled = false;
		}
		
		if(isLoading)
		{
			// On load there is no fade out; the object starts hidden.
			fadeAlpha = 0f;
		}
		
		// With isLoading and no particle system on this object, opacity 0 is written at once.
		var particleSystem = GetComponent<ParticleSystem>();
        if (particleSystem)
        {
            var es = particleSystem.emission;
			es.enabled = false;
        }
		else if(origRenderer && isLoading)
        {
            GetComponent<Renderer>().material.SetFloat("_Opacity", fadeAlpha);
        }
		
		foreach(Renderer rend in (GetComponentsInChildren(typeof(Renderer))))
		{
			if(name != rend.name)
			{
				particleSystem = rend.GetComponent<ParticleSystem>();
	            if (particleSystem)
				{
	                var es = particleSystem.emission;
					es.enabled = false;
				}
				else
				{
					rend.enabled = false;
				}
			}
		}
		
        disabled = true;

		// With a timed fade, DeactivateDone runs from Update once alpha reaches zero. An instant
		// fade or a load has no such step, so it has to run here.
		if(fade == Fade.INSTANT || isLoading)
		{
			DeactivateDone();
		}

        // A deactivated object drops its console highlight and its entry in the console's
        // selectable list.
        if (isHighlighted)
        {
            RemoveConsoleHighlight();
        }
	}
	
	/// <summary>
	/// Children are deactivated through their own Deactivate, without isLoading, so each one fades.
	/// This object's DeactivateDone runs here only for an instant fade; otherwise Update calls it
	/// when alpha reaches 0.
	/// </summary>
	public virtual void DeactivateWithChildren(bool isLoading = false)
	{
		if(origBox)
		{
			GetComponent<BoxCollider>().enabled = false;
		}
		if(origSphere)
		{
			GetComponent<SphereCollider>().enabled = false;
		}
		
		// Writes the current fadeAlpha, which this method does not reset.
		if(origRenderer && isLoading)
        {
            GetComponent<Renderer>().material.SetFloat("_Opacity", fadeAlpha);
        }
		
        foreach (ClickableObject obj in (GetComponentsInChildren(typeof(ClickableObject))))
		{
			if (name != obj.name)
            {
				obj.Deactivate();
			}
		}
		
        disabled = true;
		
		if(fade == Fade.INSTANT)
		{
			DeactivateDone();
		}
	}
	
	// ----------------------------------------------------------
	// Name	:	DoAction
	// Desc	:	Executes the action for the object
	// ----------------------------------------------------------
	public virtual void DoAction()
	{
		if (Game.DEBUG_BUILD)
			Debug.Log("(ClickableObject) - " + name + ".DoAction()");
		
		// Return if there are no comments since it's required to find commands.
		if(comments == null)
		{
			return;
		}
		
		// Get selected inventory item for this action
		GameObject item = GameObject.Find("newcam/camera/buttons");
		// When there is no buttons object, or no item is selected, the lookup uses "none".
		InventoryItem selected = item != null ? item.GetComponent<ButtonsController>().GetSelectedItem() : null;
		string selectedName = selected != null ? selected.name : "none";
		
		// Perform action
		string action = comments.GetAction(name, selectedName);
		
		// Reset everything
		PersistentData.SetString(PersistentData.CLICKED_OBJECT, string.Empty);
		
		// Do action
		ExecuteCommands(action);
	}
	
	// ----------------------------------------------------------
	// Name	:	DoComment
	// Desc	:	Says every comment the object has one by one and then triggers action
	// ----------------------------------------------------------
	public virtual void DoComment()
	{
		// Comments are shown one click at a time. The dialog then calls DoAction as its callback,
		// so the action runs after the text.
		if (Game.DEBUG_BUILD)
			Debug.Log("(ClickableObject) - " + name + ".DoComment()");
		
		// Return if there are no comments since it's required to find commands.
		if(comments == null)
		{
			DoAction();
			return;
		}
		
		// Display comment
		GameObject dialog = GameObject.Find("newcam/camera/dialog");
		
		// Get selected inventory item for this action
		GameObject item = GameObject.Find("newcam/camera/buttons");
		InventoryItem selected = item != null ? item.GetComponent<ButtonsController>().GetSelectedItem() : null;
		
		if(dialog == null)
		{
			DoAction();
		}
		else
		{
			string selectedName = selected ? selected.name : "none";
			// When an item is held, the first comment for that pair is always shown and the index
			// does not move. Without an item, the current index is used and then incremented.
			string text = selected ? comments.GetText(name, selectedName, 0) : comments.GetText(name, selectedName, currentCommentIndex++);
			currentCommentLength = comments.GetLastTextLength();
			// Wraps the index by the comment count of the last GetText lookup, so repeated clicks
			// cycle through the comments. Example: with 3 comments the index goes 0, 1, 2, 0. The
			// parser never reports a count of zero.
			currentCommentIndex = currentCommentIndex % comments.GetLastTextLength();
			
			// Empty text runs the action at once. If the dialog object has no DialogController,
			// neither the text nor the action happens.
			if(text != string.Empty)
			{
				DialogController diag = dialog.GetComponent<DialogController>();
			
				if(diag)
            	    diag.SetDialogMessage(this, text, selectedName, DoAction);
			}
			else
			{
				DoAction();
			}
		}
	}
	
	/// <summary>
	/// Logs the click as "level.object" using whichever level manager the main camera has, then
	/// starts the comment and action sequence. The return value is always true.
	/// </summary>
	public virtual bool Select()
	{
		if (Game.DEBUG_BUILD)
			Debug.Log("(ClickableObject) - " + name + ".Select()");

        // tracking user clicks.
        LevelManager levelManager = Camera.main.GetComponent<LevelManager>();
        if (levelManager != null)
        {
            Tracker.LogEvent("click", "name", levelManager.GetCurLevel() + "." + this.name);
        }
        else
        {
            MenuLevelManager menuLevelManager = Camera.main.GetComponent<MenuLevelManager>();
            if (menuLevelManager != null)
            {
                Tracker.LogEvent("click", "name", menuLevelManager.GetCurLevel() + "." + this.name);
            }
        }

        DoComment();
        
        return true;
	}
	
	// ----------------------------------------------------------
	// Name	:	Scroll
	// Desc	:	The user is dragging on the object
	// ----------------------------------------------------------
	public virtual void Scroll(Vector2 fingerPos)
    {
		// Shows the "what is" text from the parser followed by the display name while the finger
		// drags over the object.
		if(showWalkToMessage)
		{
        	DialogController dialog = FindObjectOfType<DialogController>();

        	if(dialog != null)
        	    dialog.SetActionMessage(CommentsParser.GetStaticText("what_is") + " " + displayName);
		}
	}
	
	// ----------------------------------------------------------
	// Name	:	Release
	// Desc	:	User has dragged away from the object
	// ----------------------------------------------------------
	public virtual void Release()
	{
	}
	
	public void Unselect()
	{
	}
	
	// ----------------------------------------------------------
	// Name	:	GetClickableType
	// Desc	:	Getter for the type member variable
	// ----------------------------------------------------------
	public ClickableType GetClickableType()
	{
		return type;
	}
	
    public string GetDisplayName()
    {
        return displayName;
    }

    protected virtual void OnDrawGizmosSelected()
    {

    }
}
