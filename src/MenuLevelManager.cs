using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuLevelManager : MonoBehaviour 
{
  protected string prevLevel;    // was the previous level to the current one loaded
  protected string curLevel;     // was the current level before the level change with delay
  protected string nextLevel;    // is the name of the next level to be loaded (by delay)
  protected int updatePending = 0;      // frames left until the loaded level is set up
  protected FadeController fadeController = null;
  protected bool loadAdditive = true;   // is the loaded level additive or should unload all (current one)?

  protected void Start()
  {
    ClickableObject.ScreenKeepAlive(false);

    GameObject fade = GameObject.Find("fade");

    if (fade)
    {
      fadeController = fade.GetComponent<FadeController>();

      if (fadeController)
      {
        fadeController.AddFadeDoneListener(LoadNewLevelDelayed);
      }
      else
      {
        Debug.Log("Cannot find FadeController on fade object");
      }
    }
    else
    {
      Debug.Log("Cannot find fade object");
    }

    // A scene stored under MenuScene overrides the start screen once, then is cleared.
    if (PersistentData.GetString("MenuScene") != string.Empty)
    {
      curLevel = PersistentData.GetString("MenuScene");
      PersistentData.SetString("MenuScene", string.Empty);
    }
    else if (Game.HasSelectedALanguage())
    {
      if (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.PC)
      {
        curLevel = "pc_title";
      }
      else if (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.TV)
      {
        curLevel = "tv_title";
      }
      else
      {
        curLevel = "headphone";
      }
    }
    else if (Game.GetAllLanguages().Count == 1)
    {
      Game.SetSelectedLanguage(Game.GetAllLanguages()[0].language);

      if (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.PC)
      {
        curLevel = "pc_title";
      }
      else
      {
        curLevel = "headphone";
      }		
    }
    else
    {
      curLevel = "language_select";
    }

    // Loads the first screen at once instead of waiting for a fade (a fade would load it again
    // when done); prevLevel ends up equal to curLevel.
    prevLevel = nextLevel = curLevel;
    LoadNewLevelDelayed();
  }

  protected void Update()
  {
    // Counts down every frame; only reaching 0 acts.
    updatePending--;
		
		// this update; level finished loading
		if (updatePending == 0) 
    {
			GameObject spawnPoint; 

      spawnPoint = GameObject.FindWithTag("SPAWN_POINT");
			
			if (spawnPoint != null) 
      {
        SpawnPoint sp = spawnPoint.GetComponent<SpawnPoint>();
        // A disabled spawn point is left unselected.
        if (sp != null && !sp.disabled)
        {
          sp.Select();
        }
			}
		}
  }

  protected void OnDestroy()
  {
    if (fadeController)
    {
      fadeController.RemoveFadeDoneListener(LoadNewLevelDelayed);
    }
    fadeController = null;
  }

  public void LoadNewLevel(string newLevel, bool lAdditive = true)
  {
    // Only starts the fade; the scene changes when it ends and LoadNewLevelDelayed runs.
    BroadcastMessage("Fade");

    if (newLevel == Game.GAME_ROOT_SCENE_NAME)
    {
      MusicController musicController = GetComponent<MusicController>();
      musicController.StopMusic(string.Empty);
    }

    // curLevel is still the old screen here; it changes only in LoadNewLevelDelayed.
    prevLevel = curLevel;
    loadAdditive = lAdditive;

    nextLevel = newLevel;
  }

  private void OnLoadingLevelDone()
  {
    if (fadeController)
    {
      fadeController.FadeAway();
    }

    // The spawn point is selected on the next Update, with no scene load.
    updatePending = 1;
  }

  public void LoadNewLevelDelayed()
  {
    if (ConsoleController.Instance)
    {
      ConsoleController.Instance.Reset();
    }

    UserInteractionScaleScript[] arr = FindObjectsOfType<UserInteractionScaleScript>();
    foreach (UserInteractionScaleScript script in arr)
    {
      script.UpdateButtonSize(false);
    }

    if (loadAdditive)
    {
      GameObject level = GameObject.Find ("level");

      if (level != null)
      {
        Destroy(level);
      }

      // Updated only for additive loads; after a single load GetCurLevel keeps the old name.
      curLevel = nextLevel;

      SceneManager.LoadScene(nextLevel, LoadSceneMode.Additive);
    }
    else
    {
      SceneManager.LoadScene(nextLevel, LoadSceneMode.Single);
    }

    Resources.UnloadUnusedAssets();

    // LoadScene finishes next frame, so the spawn point is looked for two Updates later.
    updatePending = 2; 
  }

  public void LoadPreviousLevel()
  {
    LoadNewLevel(prevLevel);
  }

  public string GetPrevLevel()
  {
    return prevLevel;
  }

  public string GetCurLevel()
  {
    return curLevel;
  }
}
