using UnityEngine;

[RequireComponent (typeof(Camera))]
public class MenuInputController : MonoBehaviour 
{
	private const float RAY_LENGTH = 1000f;		// the distance of the raycast from the camera

	// threshold constants
	private const float CLICK_DELAY = 0.2f;
	/// <summary>
	/// Compared squared: a drag over 10 pixels from the press starts scrolling.
	/// </summary>
	private const float SCROLL_THRESHOLD = 10f;

  private const float MENU_CAMERA_SIZE_PHONE = 32f;

	/// <summary>
	/// -1 while no finger is tracked.
	/// </summary>
	private int fingerIdx = -1;					// the index of the finger that down and now being tracked

	// show we show the cursor etc.
	private bool isDown = false;				// is the mouse/touch down right now (while clicking / dragging)
	private bool isScrolling = false;			// are we scrolling a certain object

	private Vector2 downPos = Vector2.zero;		// where the mouse/touch is down right now
  private Vector3 lastMousePos = Vector3.zero; // what is the mouse position last frame

	private ClickableObject touched = null;		// what is the object that is being touched right now
	/// <summary>
	/// Counts down by frame time; presses and touch ends are ignored until it drops below zero, 0.2
	/// s after a click.
	/// </summary>
	private float clickDelay = 0.0f;			// a delay between clicks so a sequence of clicks will not be fired too fast
  
  private CursorController cursorController = null;

  private void Awake ()
	{
    cursorController = GameObject.FindObjectOfType<CursorController>();
    HelperFuncs.Assert (this, cursorController != null, "cursorController is null");
	}

  private void Start()
  {
    lastMousePos = Input.mousePosition;

    if (Game.LAYOUT == LayoutType.PHONE)
    {
      Camera.main.orthographicSize = MENU_CAMERA_SIZE_PHONE;
    }
  }

  private void Update ()
  {
    HandlePCAndTouchInput();
  }

  private void OnDestroy()
  {
    touched = null;
  }

  /// <summary>
  /// Converted to screen space because FindObject raycasts from screen points; no highlight is
  /// drawn.
  /// </summary>
  public void ConsoleCallClickCallbacks(Vector2 worldPos)
  {
    if (Camera.main)
    {
      Vector2 point = Camera.main.WorldToScreenPoint(worldPos);
      touched = FindObject(point, false);
      if (touched != null)
      {
        if (Game.DEBUG_BUILD)
        {
          Debug.Log("Clicked: " + touched.name);
        }
        Click(point);
      }
    }
  }

	#region piriphery methods
	// handle pc and touch input
	void HandlePCAndTouchInput ()
	{
		bool isUsed = false;

    // The cursor follows the pointer only on frames where it moved.
    if (lastMousePos != Input.mousePosition)
    {
      isUsed = true;
      Game.CurrentUserInteraction = Input.touches.Length > 0 ? UserInteractionType.TOUCH : UserInteractionType.MOUSE;
      cursorController.Position2D = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
    lastMousePos = Input.mousePosition;

		clickDelay -= Time.deltaTime;

		// go over all touches to see if anything is happening
    for (int ti = 0; ti < Input.touches.Length; ++ti)
    {
      Touch t = Input.touches[ti];
			isUsed = true;

			// touch begin - start tracking this touch
			if (t.phase == TouchPhase.Began && isDown == false && clickDelay < 0) 
      {
				fingerIdx = t.fingerId;
				isDown = true;
				downPos = t.position;
				touched = FindObject(downPos, true);
			}
			
			// touch move - check if scrolling or distance passed the small threshold
			if (t.phase == TouchPhase.Moved && isDown == true && fingerIdx == t.fingerId) 
      {
				// Once scrolling starts it goes on with every move; starting it needs a touched
				// object.
				if (isScrolling || ((t.position - downPos).sqrMagnitude > SCROLL_THRESHOLD * SCROLL_THRESHOLD && touched != null) )
				{
					isScrolling = true;
					Scroll (t.position - downPos);
					// Reset so Scroll gets the movement since the last step, not since the press.
					downPos = t.position;
				}
			}
			
			// touch ended - reset information and perform click or release state
			if (t.phase == TouchPhase.Ended && t.fingerId == fingerIdx && isDown == true) 
      {
				fingerIdx = -1;
				isDown = false;
				// For touch, the click position is where the finger lifted.
				downPos = t.position;
				
				if (touched != null) 
        {
					if (isScrolling == false) 
          {
						Click (downPos);
						clickDelay = CLICK_DELAY;
					} 
          else 
          {			
						Release ();	
					}
				}
				
				isScrolling = false;
				touched = null;
			}
		}

		// mouse button down - begin tracking
		if (Input.GetMouseButtonDown(0) && isDown == false && clickDelay < 0) 
    {
			isUsed = true;
			isDown = true;
			downPos = Input.mousePosition;
			touched = FindObject(downPos, true);
		}
		
		// mouse button is down - check if scroll action
		if (Input.GetMouseButton (0) && isDown == true) 
    {
			isUsed = true;
			Vector2 diff = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - downPos;
			if (isScrolling == true || (diff.sqrMagnitude > SCROLL_THRESHOLD * SCROLL_THRESHOLD && touched != null ) )
			{
				isScrolling = true;
				Scroll (diff);
				downPos = Input.mousePosition;
			}
		}
		
		// stopped clicking - patch loose ends
		if (Input.GetMouseButtonUp (0)) 
    {
			isUsed = true;
				
			if (touched != null) 
      {
				if (isScrolling == false)
        {
					// downPos still holds the press point, since it changes only while scrolling.
					Click (downPos);
					clickDelay = CLICK_DELAY;
				} 
        else 
        {
					Release ();
				}
			}
			
			isScrolling = false;
			isDown = false;
			touched = null;
		}

    if (Input.GetKeyDown(KeyCode.Escape))
    {
      // Escape is also the Android back key.
      DoBack(null);
    }

    if (isUsed)
    {
      Game.CurrentUserInteraction = Input.touches.Length > 0 ? UserInteractionType.TOUCH : UserInteractionType.MOUSE;
    }
	}

  /// <summary>
  /// A given scene name is loaded directly; with none, the parent screen is chosen from the current
  /// one.
  /// </summary>
  public void DoBack(string menuScene = null) 
  {
    if (Camera.main == null)
    {
      Debug.LogError("Error: Missing Camera. (" + GetType() + ")");
      return;
    }

    MenuLevelManager manager = Camera.main.GetComponent<MenuLevelManager>();

    if (manager == null)
    {
      Debug.LogError("Error: Missing MenuLevelManager. (" + GetType() + ")");
      return;
    }

    if (menuScene != null)
    {
      manager.LoadNewLevel(menuScene);
      return;
    }

    int chapter = Game.CurrentChapter;

    switch (manager.GetCurLevel())
    {
    // Back from a top-level screen quits.
    case "episodes":
    case "pc_title":
    case "merged_title":
      Application.Quit(); // exit application on back click
      break;

    case "pc_chapters":
      manager.LoadNewLevel(Game.PC_TITLE_SCENE);
      break;

    case "merged_chapters":
      manager.LoadNewLevel(Game.MERGED_TITLE_SCENE);
      break;

    case "ep1_title":
    case "ep2_title":
    case "ep1_chapters":
    case "ep2_chapters":
    case "ep2_montage":
      manager.LoadNewLevel(Game.EPISODES_SCENE);
      break;

    case "credits":
    case "facebook":
    case "help":
    case "creditsE2":
      // Returns to the chapter screen of the selection type; otherwise to the chapters screen just
      // left, or else to the current chapter's episode.
      if (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.MERGED)
      {
        manager.LoadNewLevel(Game.MERGED_CHAPTERS_SCENE);
      }
      else if (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.PC)
      {
        manager.LoadNewLevel(Game.PC_CHAPTERS_SCENE);
      }
      else if (manager.GetPrevLevel() == "ep1_chapters" || manager.GetPrevLevel() == "ep2_chapters")
      {
        manager.LoadNewLevel(manager.GetPrevLevel());
      }
      else
      {
        manager.LoadNewLevel(Game.episodes[Game.GetEpisode(chapter)].chaptersScene);
      }
      break;

    case "language_select":
      // Back does nothing here until a language is chosen.
      if (Game.HasSelectedALanguage())
      {
        manager.LoadNewLevel(Game.episodes[Game.GetEpisode(chapter)].chaptersScene);
      }
      break;

    default:
      break;
    }
  }

	#endregion

	#region object managing methods
	// find object went clickable
	ClickableObject FindObject (Vector2 position, bool createHighlight = false)
	{
		ClickableObject obj = null;
		Ray ray = Camera.main.ScreenPointToRay(position);

		RaycastHit hit;
		
		if (Physics.Raycast (ray, out hit, RAY_LENGTH))      
		{
			GameObject hitObj = hit.collider.gameObject;

			// hit cover collider which has no game object - ignore
			if (hitObj.name == "coverCollider")
			{
				return null;
			}
			
			if (hitObj != null) 
      {
				obj = hitObj.GetComponent<ClickableObject>();
			}		
		}

    // Also reached with obj null on a miss, so the cursor hears of empty clicks too; skipped in
    // video recording builds.
    if (createHighlight && !Game.VIDEO_RECORDING_BUILD)
    {
      cursorController.Click(obj, false);
    }
		
		return obj;
	}

	// call click action on current game object
	void Click (Vector2 position)
	{
    touched.Select();
	}
	
	// call scroll action on current game object
	void Scroll (Vector2 position)
	{
    touched.Scroll(position);
	}
	
	// call release action on current game object
	void Release ()
	{
    touched.Release();
	}

	#endregion

}
