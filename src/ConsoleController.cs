using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game with a gamepad (UserInteractionType.CONSOLE). Gamepad input switches the game to console mode. In a
/// level the stick walks the hero, the objects near him highlight themselves and are listed here as selectable, the
/// one nearest to him is selected, and the action button clicks it through the InputController (while a dialogue or
/// monologue shows, its next button); the stick up or down chooses an item on the inventory bar to use on it. In menus
/// the stick moves one highlight between the registered ConsoleButtons and the action button clicks the highlighted one. The back button does what Escape does.
/// Scripts stop the stick from walking the hero with "freezecontroller" until "unfreezecontroller".
/// Put it on a persistent object that exists before the levels and screens (e.g. the Game object), and give it the
/// highlighting prefab: an object with a ConsoleObjectHighlight and the renderer to fade.
/// </summary>
public class ConsoleController : MonoBehaviour
{
	// How far ahead of the hero the stick sets his destination while it is pushed.
	private const float WALK_AHEAD = 4f;
	// Holding the stick moves the menu highlight, or the choice on the inventory bar, again after this many seconds.
	private const float MENU_REPEAT_DELAY = 0.35f;
	// Menu buttons off to the side of the stick's direction count as this much further away.
	private const float MENU_SIDE_WEIGHT = 2f;

	public static ConsoleController Instance { get; private set; }

	public GameObject highlightingPrefab;

	public event Action OnConsoleModeActivated;
	public event Action OnConsoleModeDeactivated;
	public event Action<ConsoleButton, ConsoleDirections> OnMenuButtonSelected;

	private bool isInConsoleMode = false;
	private ConsoleWalkDirection walkDirection = ConsoleWalkDirection.STOP;
	private ConsoleWalkDirection lastWalkDirection = ConsoleWalkDirection.RIGHT;
	private bool isWalking = false;
	private float menuRepeatTimer = 0f;
	private bool isShowingItems = false;

	private List<ClickableObject> selectableObjects = new List<ClickableObject>();
	private ClickableObject selectedObject;
	private List<ConsoleButton> menuButtons = new List<ConsoleButton>();
	private ConsoleButton highlightedButton;

	#region Properties

	/// <summary>
	/// The gamepad; DetectedConsoleInput is true on a frame with gamepad input.
	/// </summary>
	public RewiredInput Rewired { get; private set; }

	/// <summary>
	/// Set by Game.CurrentUserInteraction; raises OnConsoleModeActivated or OnConsoleModeDeactivated on a change.
	/// </summary>
	public bool IsInConsoleMode
	{
		get { return isInConsoleMode; }
		set
		{
			if (isInConsoleMode == value)
			{
				return;
			}

			isInConsoleMode = value;
			isWalking = false;

			if (highlightedButton)
			{
				highlightedButton.SetHighlighted(value);
			}

			if (value)
			{
				if (OnConsoleModeActivated != null)
				{
					OnConsoleModeActivated();
				}
			}
			else
			{
				// Also the highlights of objects that did not subscribe go; those left would stay, as objects update
				// their highlight only in console mode.
				RemoveObjectHighlights();
				ShowItemHighlights(null);

				if (OnConsoleModeDeactivated != null)
				{
					OnConsoleModeDeactivated();
				}
			}
		}
	}

	/// <summary>
	/// Set by the "freezecontroller" and "unfreezecontroller" commands: while set, the stick does not walk the hero or
	/// choose an item and the action button clicks nothing in a level.
	/// </summary>
	public bool IsScriptFrozen { get; set; }

	/// <summary>
	/// Set by the "click" command: the next frame removes every highlight, and those still in range come back.
	/// </summary>
	public bool RequireRemove { get; set; }

	/// <summary>
	/// True from a console click until the hero arrives or ends his animation (HeroController clears it); the selection
	/// stays on the clicked object meanwhile.
	/// </summary>
	public bool HasClickedSelectedObject { get; set; }

	public float HeroXPos { get; set; }
	public float HeroYPos { get; set; }

	/// <summary>
	/// Objects highlight themselves only in console mode in a level, never in menus.
	/// </summary>
	public bool IsObjectHighlighting
	{
		get { return isInConsoleMode && !Game.IsInMenuMode; }
	}

	/// <summary>
	/// How far from the hero (in x) an object is highlighted: the full distance ahead of him, half behind.
	/// </summary>
	public Dictionary<ConsoleHighlightDistances, float> HighlightDistances { get; private set; }

	#endregion

	#region Mono

	private void Awake()
	{
		if (Instance && Instance != this)
		{
			enabled = false;
			Destroy(this);
			return;
		}

		Instance = this;
		Rewired = new RewiredInput();
		isInConsoleMode = Game.IsUsingConsole;
		HighlightDistances = new Dictionary<ConsoleHighlightDistances, float>
		{
			{ ConsoleHighlightDistances.NEVER, 0f },
			{ ConsoleHighlightDistances.SHORT, 8f },
			{ ConsoleHighlightDistances.MEDIUM, 15f },
			{ ConsoleHighlightDistances.LONG, 25f },
			{ ConsoleHighlightDistances.VERY_LONG, 40f },
		};
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void Update()
	{
		Rewired.Poll();

		// The frame that switches to console mode only switches; mouse input switches back in the input controllers.
		if (Rewired.DetectedConsoleInput && Game.CurrentUserInteraction != UserInteractionType.CONSOLE)
		{
			Game.CurrentUserInteraction = UserInteractionType.CONSOLE;
			return;
		}

		if (!isInConsoleMode)
		{
			return;
		}

		if (Rewired.BackDown)
		{
			// As Escape does, through the loaded screen's or level's input controller.
			MenuInputController menuInput = FindObjectOfType<MenuInputController>();
			InputController levelInput = FindObjectOfType<InputController>();

			if (menuInput)
			{
				menuInput.DoBack();
			}
			else if (levelInput)
			{
				levelInput.DoBack();
			}
			return;
		}

		if (Game.IsInMenuMode)
		{
			UpdateMenu();
		}
		else
		{
			UpdateLevel();
		}
	}

	#endregion

	#region Level

	public ConsoleWalkDirection GetWalkDirection()
	{
		return walkDirection;
	}

	public GameObject GetHighlightingPrefab()
	{
		return highlightingPrefab;
	}

	public void AddSelectableObject(ClickableObject obj)
	{
		if (!selectableObjects.Contains(obj))
		{
			selectableObjects.Add(obj);
		}

		// Shown as highlighted; the selection picks the selected one.
		obj.ConsoleDeselect();
	}

	public void RemoveSelectableObject(ClickableObject obj)
	{
		selectableObjects.Remove(obj);

		if (selectedObject == obj)
		{
			selectedObject = null;
		}
	}

	private void UpdateLevel()
	{
		HeroController hero = Game.Hero;
		HeroXPos = hero.transform.position.x;
		HeroYPos = hero.transform.position.y;

		if (RequireRemove)
		{
			RequireRemove = false;
			RemoveObjectHighlights();
		}

		// Walking: pushing the stick takes over from a walk to a clicked object; letting go stops the hero, unless he
		// is on his way to a clicked object. Pushed rather up or down, it chooses an inventory item instead.
		Vector2 stick = Rewired.Stick;
		float stickX = stick.x;
		bool isUpOrDown = Mathf.Abs(stick.y) > Mathf.Abs(stickX);
		walkDirection = ConsoleWalkDirection.STOP;

		if (!IsScriptFrozen && stickX != 0f && !isUpOrDown)
		{
			walkDirection = (stickX < 0f) ? ConsoleWalkDirection.LEFT : ConsoleWalkDirection.RIGHT;
			lastWalkDirection = walkDirection;
			HasClickedSelectedObject = false;
			isWalking = true;
			hero.SetDestination(HeroXPos + Mathf.Sign(stickX) * WALK_AHEAD, null, false);
		}
		else if (isWalking)
		{
			isWalking = false;

			if (!HasClickedSelectedObject)
			{
				hero.SetDestination(HeroXPos);
			}
		}

		UpdateSelection();
		UpdateInventory(!IsScriptFrozen && isUpOrDown ? stick.y : 0f);

		// While the hero talks, the action button turns the page as a tap on the box's next button does.
		GameObject nextButton = DialogController.GetNextButton();

		if (Rewired.ActionDown && nextButton)
		{
			FindObjectOfType<InputController>().ConsoleCallClickCallbacks(Camera.main.WorldToScreenPoint(nextButton.transform.position), false);
		}
		else if (Rewired.ActionDown && selectedObject && !IsScriptFrozen)
		{
			ClickSelectedObject();
		}
	}

	private void RemoveObjectHighlights()
	{
		foreach (ClickableObject obj in selectableObjects.ToArray())
		{
			if (obj)
			{
				obj.RemoveConsoleHighlight();
			}
		}

		selectableObjects.Clear();
		selectedObject = null;
	}

	/// <summary>
	/// Selects the selectable object nearest to the hero in x; objects behind him count double, as their highlight
	/// reaches half as far there.
	/// </summary>
	private void UpdateSelection()
	{
		selectableObjects.RemoveAll(obj => !obj);

		if (HasClickedSelectedObject && selectedObject)
		{
			return;
		}

		ClickableObject nearest = null;
		float nearestDistance = float.MaxValue;

		foreach (ClickableObject obj in selectableObjects)
		{
			float dx = obj.transform.position.x - HeroXPos;
			bool isAhead = (dx < 0f) == (lastWalkDirection == ConsoleWalkDirection.LEFT);
			float distance = Mathf.Abs(dx) * (isAhead ? 1f : 2f);

			if (distance < nearestDistance)
			{
				nearest = obj;
				nearestDistance = distance;
			}
		}

		if (nearest != selectedObject)
		{
			if (selectedObject)
			{
				selectedObject.ConsoleDeselect();
			}

			selectedObject = nearest;

			if (nearest)
			{
				nearest.ConsoleSelect();
			}
		}
	}

	/// <summary>
	/// The stick down chooses the next item on the inventory bar, up the one before (up from the first chooses none), and
	/// the item is selected as a click on it does, to be used on the object clicked next; held, the choice moves on as the
	/// menu highlight does.
	/// </summary>
	private void UpdateInventory(float stickY)
	{
		ButtonsController bar = FindObjectOfType<ButtonsController>();

		if (!bar)
		{
			return;
		}

		if (stickY == 0f)
		{
			menuRepeatTimer = 0f;
		}
		else if ((menuRepeatTimer -= Time.deltaTime) <= 0f)
		{
			menuRepeatTimer = MENU_REPEAT_DELAY;
			List<InventoryItem> items = new List<InventoryItem>(bar.GetComponentsInChildren<InventoryItem>());
			items.RemoveAll(item => item.IsDying());
			int index = Mathf.Clamp(items.IndexOf(bar.GetSelectedItem()) + ((stickY < 0f) ? 1 : -1), -1, items.Count - 1);
			bar.Select((index < 0) ? string.Empty : items[index].name);
		}

		ShowItemHighlights(bar.GetSelectedItem());
	}

	/// <summary>
	/// While an item is chosen, its console highlight (InventoryItem.gfxObj) shows it selected and the other items' show
	/// them highlighted, at half strength; once none is, every item shows at full strength again.
	/// </summary>
	private void ShowItemHighlights(InventoryItem chosen)
	{
		if (!chosen && !isShowingItems)
		{
			return;
		}

		isShowingItems = chosen;

		foreach (InventoryItem item in FindObjectsOfType<InventoryItem>())
		{
			if (item.gfxObj && !item.IsDying())
			{
				item.gfxObj.Show(!chosen || item == chosen);
			}
		}
	}

	/// <summary>
	/// Clicks the selected object as a tap on its screen position would, through the level's InputController.
	/// </summary>
	private void ClickSelectedObject()
	{
		HasClickedSelectedObject = true;
		FindObjectOfType<InputController>().ConsoleCallClickCallbacks(Camera.main.WorldToScreenPoint(selectedObject.ConsolePosition), false);
	}

	#endregion

	#region Menu

	public void AddMenuButton(ConsoleButton button)
	{
		if (!menuButtons.Contains(button))
		{
			menuButtons.Add(button);
		}
	}

	public void RemoveMenuButton(ConsoleButton button)
	{
		menuButtons.Remove(button);
	}

	/// <summary>
	/// Moves the menu highlight to the button; it is shown only in console mode, so callers may keep it on the right
	/// button while the mouse is used. A null button keeps the current one.
	/// </summary>
	public void HighlightMenuButton(ConsoleButton button)
	{
		if (!button)
		{
			return;
		}

		if (highlightedButton && highlightedButton != button)
		{
			highlightedButton.SetHighlighted(false);
		}

		highlightedButton = button;
		button.SetHighlighted(isInConsoleMode);
	}

	private void UpdateMenu()
	{
		menuButtons.RemoveAll(button => !button);

		if (!highlightedButton)
		{
			// A chapters screen picks its own button (continue on the current chapter's card), others the one nearest
			// the screen's centre.
			ChapterSelector chapters = FindObjectOfType<ChapterSelector>();
			HighlightMenuButton(chapters ? chapters.GetButtonToHighlight() : FindMenuButton(Camera.main ? (Vector2)Camera.main.transform.position : Vector2.zero, Vector2.zero));
		}

		Vector2 stick = Rewired.Stick;

		if (stick == Vector2.zero)
		{
			// Centred: the next push moves at once.
			menuRepeatTimer = 0f;
		}
		else
		{
			menuRepeatTimer -= Time.deltaTime;

			if (menuRepeatTimer <= 0f)
			{
				menuRepeatTimer = MENU_REPEAT_DELAY;
				MoveMenuHighlight(stick);
			}
		}

		if (Rewired.ActionDown && highlightedButton && highlightedButton.gameObject.activeInHierarchy)
		{
			highlightedButton.Click();
		}
	}

	private void MoveMenuHighlight(Vector2 stick)
	{
		if (!highlightedButton)
		{
			return;
		}

		ConsoleDirections direction;
		Vector2 dir;

		if (Mathf.Abs(stick.x) >= Mathf.Abs(stick.y))
		{
			direction = (stick.x < 0f) ? ConsoleDirections.LEFT : ConsoleDirections.RIGHT;
			dir = (stick.x < 0f) ? Vector2.left : Vector2.right;
		}
		else
		{
			direction = (stick.y < 0f) ? ConsoleDirections.DOWN : ConsoleDirections.UP;
			dir = (stick.y < 0f) ? Vector2.down : Vector2.up;
		}

		ConsoleButton next = FindMenuButton(highlightedButton.Position, dir);

		if (!next)
		{
			return;
		}

		HighlightMenuButton(next);

		if (OnMenuButtonSelected != null)
		{
			OnMenuButtonSelected(next, direction);
		}
	}

	/// <summary>
	/// The nearest registered, active button from a point in a direction on the screen (buttons off to the side count
	/// as further away); with a zero direction simply the nearest one. Screen, not world, positions, as a menu may be
	/// seen mirrored.
	/// </summary>
	private ConsoleButton FindMenuButton(Vector2 from, Vector2 dir)
	{
		from = ScreenPosition(from);
		ConsoleButton nearest = null;
		float nearestDistance = float.MaxValue;

		foreach (ConsoleButton button in menuButtons)
		{
			if ((button == highlightedButton && dir != Vector2.zero) || !button.gameObject.activeInHierarchy)
			{
				continue;
			}

			Vector2 d = ScreenPosition(button.Position) - from;
			float ahead = Vector2.Dot(d, dir);
			float side = Mathf.Abs(d.x * dir.y - d.y * dir.x);
			float distance = (dir == Vector2.zero) ? d.magnitude : ahead + MENU_SIDE_WEIGHT * side;

			if ((dir == Vector2.zero || ahead > 0.01f) && distance < nearestDistance)
			{
				nearest = button;
				nearestDistance = distance;
			}
		}

		return nearest;
	}

	private static Vector2 ScreenPosition(Vector2 worldPos)
	{
		return Camera.main ? (Vector2)Camera.main.WorldToScreenPoint(worldPos) : worldPos;
	}

	#endregion

	/// <summary>
	/// A new level or screen: the selectable objects and menu buttons start empty.
	/// </summary>
	public void Reset()
	{
		selectableObjects.Clear();
		selectedObject = null;
		menuButtons.Clear();

		if (highlightedButton)
		{
			highlightedButton.SetHighlighted(false);
		}

		highlightedButton = null;
		HasClickedSelectedObject = false;
		RequireRemove = false;
		isWalking = false;
		walkDirection = ConsoleWalkDirection.STOP;
	}
}
