/*
 * Drives level changes during play. A LoadNewLevel call records where the hero should arrive and
 * broadcasts a fade. The fade controller's done callback, LoadNewLevelDelayed, saves data and then
 * either swaps the level additively or loads the scene on its own. The additive path runs as a
 * frame countdown in updateHeroPending, shared with Update: on the next frame the scene is loaded,
 * and on the frame after, listeners are told, the hero is created if needed and placed at the
 * stored Destination. Pre-change listeners fire just before that countdown starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour 
{
  /// <summary>
  /// Receives the name of the level that has just finished its setup.
  /// </summary>
  public delegate void LevelLoaded(string levelName);
  public delegate void PreChange();

	/// <summary>
	/// Added to a door's or spawn point's y to get the hero's y; a door at y 5 puts the hero at -6.
	/// </summary>
	protected float heroHeightOffset = -11f;

  private LevelLoaded levelLoadedCallbacks = null;
  private PreChange preChangeCallbacks = null;

	/// <summary>
	/// curLevel is the scene being shown or loaded; levelToDelete is the previous scene, unloaded
	/// once the fade is done.
	/// </summary>
	private string curLevel = string.Empty;
	private string levelToDelete = string.Empty;

	public GameObject heroPrefab;
	private HeroController hero;

	/// <summary>
	/// Frame countdown decremented on every Update: 2 loads the scene on the next frame and 1
	/// finishes setup on the next frame. While idle it keeps falling below zero, so neither branch
	/// runs.
	/// </summary>
	private int updateHeroPending = 0;
	private Destination dest;
	/// <summary>
	/// Set only by the string-based LoadNewLevel; the position-based overload leaves the last value
	/// in place.
	/// </summary>
	private bool isLoadingAdditive = true;
	
	private FadeController fadeController;
	
	/// <summary>
	/// Where to put the hero after a load. USE_POS carries explicit coordinates and facing;
	/// USE_LEVEL carries the name of the level just left, whose matching door becomes the arrival
	/// point.
	/// </summary>
	private class Destination
	{
		public enum Type 
		{
			USE_POS,
			USE_LEVEL
		}
		
		public Type type;
		public float levelPos;
		public float levelHeight;
		public HeroController.Direction dir;
		public string name;
		
		public Destination (float newPos, float newHeight, bool isFacingRight)
		{
			type = Type.USE_POS;
			levelPos = newPos;
			levelHeight = newHeight;
			dir = isFacingRight ? HeroController.Direction.Right : HeroController.Direction.Left;
		}
		
		public Destination (string levelName)
		{
			type = Type.USE_LEVEL;
			name = levelName;
		}
	}

  public void AddLevelLoadedListener(LevelLoaded callback)
  {
    // Multicast delegate: adding the same callback twice makes it run twice per load.
    levelLoadedCallbacks += callback;
  }

  public void RemoveLevelLoadedListener(LevelLoaded callback)
  {
    // Removes one occurrence; removing a callback that was never added leaves the list unchanged.
    levelLoadedCallbacks -= callback;
  }

  public void AddPreChangeListener(LevelManager.PreChange callback)
  {
    preChangeCallbacks += callback;
  }

  public void RemovePreChangeListener(LevelManager.PreChange callback)
  {
    preChangeCallbacks -= callback;
  }

	void Awake()
	{
		// Without the fade object and its FadeController, nothing here ever calls
		// LoadNewLevelDelayed after a fade.
		GameObject fade = GameObject.Find ("fade");

		if (fade) {
			fadeController = fade.GetComponent<FadeController>();
			
			if (fadeController) {
				fadeController.AddFadeDoneListener(LoadNewLevelDelayed);
			} else {
				Debug.Log ("Could not find FadeController component on fade object");
			}
		} else {
			Debug.Log ("Could not find fade object");
		}
	}

  private void Start()
  {
    // A saved value of zero turns screen keep-alive off; any other value turns it on.
    ClickableObject.ScreenKeepAlive(PersistentData.GetInt("ScreenKeepAlive") != 0);
  }

  private void OnDestroy()
  {
    if (fadeController) 
    {
      // Delegates for the same instance method compare equal, so this one removes the one
      // added in Awake.
      fadeController.RemoveFadeDoneListener(LoadNewLevelDelayed);
    }

    hero = null;
    dest = null;
    fadeController = null;
    heroPrefab = null;
    preChangeCallbacks = null;
    levelLoadedCallbacks = null;
  }
	
	private void OnLevelLoaded()
  {
    // Skips the scene-load step: the next Update brings the count to 0 and runs only the setup.
    updateHeroPending = 1;
  }

	void Update () 
  {
		updateHeroPending--;

    // Second frame after LoadNewLevelDelayed: unloads leftover assets, forces a garbage collection
    // and loads the new level on top of the scenes already open.
    if (updateHeroPending == 1)
    {
      if (ConsoleController.Instance)
      {
        ConsoleController.Instance.Reset();
      }
      Resources.UnloadUnusedAssets();
      System.GC.Collect();
      SceneManager.LoadScene(curLevel, LoadSceneMode.Additive); 
    }

    // Frame after the additive load: the new scene is in place, so listeners run before the hero
    // is placed.
    if (updateHeroPending == 0)
    {
      Resources.UnloadUnusedAssets();
      ClickableObject.Refresh();

      if (levelLoadedCallbacks != null)
      {
        levelLoadedCallbacks(curLevel);
      }

      // The hero is created from heroPrefab only when no reference is held; if that still fails,
      // the rest of the setup is skipped for this load.
      if (hero == null) 
      {
        FindHero();
		    if (!hero)
        {
          Debug.Log ("Hero not found in level manager Update() method");
          return;
        }
	    }
      
      // Refreshes every UserInteractionScaleScript in the open scenes, including those the new
      // level just added.
      UserInteractionScaleScript[] arr = FindObjectsOfType<UserInteractionScaleScript>();
      
      foreach (UserInteractionScaleScript script in arr)
      {
        script.UpdateButtonSize(false);
      }

		  if (dest == null) {
			  Debug.Log ("Cannot position player anywhere because destination not set");
			  return;	
		  }
		
		  // Positioning needs a root object named "level"; without it the hero stays where it was.
		  GameObject level = GameObject.Find ("level");

		  if (level) 
      {
			  if (dest.type == Destination.Type.USE_POS) 
        {
				  hero.SetPosition (dest.levelPos, dest.levelHeight, dest.dir);
				  // SendMessage reaches components on this GameObject that define SetPosition,
				  // passing only the x coordinate.
				  SendMessage("SetPosition", dest.levelPos);

          if (CursorController.Instance)
          {
            CursorController.Instance.Position2D = new Vector2(dest.levelPos, dest.levelHeight);
            CursorController.Instance.Show ();
          }
			  } else {
				  // Finds a door in the new level whose levelName is the level just left. For
				  // example, going from "a" to "b" places the hero at the door in "b" that leads
				  // to "a".
				  string doorName = FindDoorName(dest.name);
				
				  // The path is absolute from the scene root, so the door must sit directly under
				  // level/doors.
				  Transform destTransform = level.transform.Find ("/level/doors/" + doorName);
				
				  if (destTransform && doorName != string.Empty) 
          {
            ClickableDoor clickableDoor = destTransform.GetComponent<ClickableDoor>();
            if (clickableDoor)
            {
              // Hero x is the door's x plus the door's walk-to offset, y is lowered by
              // heroHeightOffset, and facing comes from the door.
              hero.SetPosition (destTransform.position.x + clickableDoor.GetWalkToPoint(), destTransform.position.y + heroHeightOffset, clickableDoor.heroDirection);
              hero.Stop ();

              CameraController cameraController = GameObject.FindObjectOfType<CameraController>();
              if (cameraController)
              {
                cameraController.SaveHero();
              }
            }

				    SendMessage("SetPosition", destTransform.position.x);
            if (CursorController.Instance)
            {
              CursorController.Instance.Position2D = destTransform.position;
		          CursorController.Instance.Show();
            }
				  } 
          else if (GameObject.FindWithTag ("SPAWN_POINT"))
          {
				    // With no matching door, the first object tagged SPAWN_POINT is used and
				    // selected unless it is disabled.
				    destTransform = GameObject.FindWithTag ("SPAWN_POINT").transform;

            SpawnPoint sp = destTransform.gameObject.GetComponent<SpawnPoint>();
            if (!sp.disabled)
            {
              sp.Select();
            }
				  
            hero.SetPosition (destTransform.position.x, destTransform.position.y + heroHeightOffset);
				    hero.Stop ();
				    SendMessage("SetPosition", destTransform.position.x);
            if (CursorController.Instance)
            {
              CursorController.Instance.Position2D = destTransform.position;
              CursorController.Instance.Show ();
            }
			    } else {
				    Debug.Log ("Could not find door/spawnpoint on level. Cannot position hero. dest.name: " + dest.name);
			    }
			  }
		  }
    }
	}
	
	public void LoadNewLevel (string newLevel, bool loadAdditive = true)
  {
		// The level being left becomes the destination key, so the hero arrives at the door that
		// leads back to it.
		dest = new Destination(curLevel);
    levelToDelete = curLevel;
	  curLevel = newLevel;
		isLoadingAdditive = loadAdditive;

		VoiceController.Stop ();
    DialogController.HideMessage(false);

		// Starts the fade; its done callback runs LoadNewLevelDelayed, which performs the actual
		// change.
		BroadcastMessage ("Fade");
	}
	
	public void LoadNewLevel (string newLevel, float heroPosition, float heroHeight, bool isFacingRight)
  {
    levelToDelete = curLevel;
	  curLevel = newLevel;
		dest = new Destination(heroPosition, heroHeight, isFacingRight);

		// Sends FadeAway instead of Fade, with the explicit coordinates already stored as the
		// destination.
		BroadcastMessage ("FadeAway");
	}

  public void LoadNewLevelDelayed()
  {
    // Persists data before any scene is removed.
    PersistentData.Save();
    PushNotificationsController.CheckLevelForRegistering(curLevel);

		if (isLoadingAdditive) 
    {
			GameObject level = GameObject.Find ("level");

			if (level != null) 
      {
		    // The old level's root object is destroyed at once and its scene is unloaded
		    // asynchronously.
		    Destroy (level);
			  SceneManager.UnloadSceneAsync(levelToDelete);
        levelToDelete = string.Empty;
			}
      
      if (preChangeCallbacks != null)
      {
        preChangeCallbacks();
      }

      PersistentData.SetString("CurrentLevel", curLevel);
      // Starts the two-frame countdown that Update handles.
      updateHeroPending = 2; 
		} else {
      // Single mode replaces every open scene, so the clickable list is reset first and no
      // countdown is started.
      ClickableObject.ResetObjectList();
			SceneManager.LoadScene(curLevel, LoadSceneMode.Single);			
		}		
	}
	
	void FindHero() 
  {
		if (hero == null) {
			// The prefab instance keeps its own y but is moved to x 0, z 10 and renamed "hero".
			GameObject heroObject = Instantiate (heroPrefab);
			heroObject.transform.position = new Vector3 (0, heroObject.transform.position.y, 10);
			heroObject.name = "hero";

      if (heroObject)
      {
        hero = heroObject.GetComponent<HeroController>();
      }

			CameraInput cameraInput = GetComponent<CameraInput>();
			if (cameraInput)
			{
				// Lets a CameraInput on this object pick up the new hero.
				cameraInput.FindHero();
			}
		}
	}

	private string FindDoorName(string fromLevel)
	{
		// The first door whose levelName equals fromLevel wins. When none matches, the empty
		// string makes Update fall back to the spawn point.
		ClickableDoor[] doors = FindObjectsOfType (typeof(ClickableDoor)) as ClickableDoor[];
		foreach (ClickableDoor door in doors)
		{
			if (door.levelName == fromLevel)
			{
				return door.name;
			}
		}

		return string.Empty;
	}

  public string GetCurLevel()
  {
    return curLevel;
  }
}
