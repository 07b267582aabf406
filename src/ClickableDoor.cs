using UnityEngine;

/// <summary>
/// A door (under the level's "doors"): the hero walks to it and goes through to levelName. The hero
/// coming in from levelName stands at its walk-to point facing heroDirection.
/// </summary>
public class ClickableDoor : ClickableWalkTo
{
	public string levelName = string.Empty;
	/// <summary>
	/// Where the hero faces when he comes in through this door.
	/// </summary>
	public HeroController.Direction heroDirection = HeroController.Direction.Indifferent;

	protected override void Awake()
	{
		base.Awake();
		type = ClickableType.door;
	}

	/// <summary>
	/// Runs the door's action; with no inventory item used on it, the hero then goes through.
	/// </summary>
	public override void DoAction()
	{
		GameObject buttons = GameObject.Find("newcam/camera/buttons");
		bool isItemUsed = buttons != null && buttons.GetComponent<ButtonsController>() && buttons.GetComponent<ButtonsController>().GetSelectedItem() != null;

		base.DoAction();

		if (isItemUsed || levelName == string.Empty)
		{
			return;
		}

		// The clicked object is cleared even without comments, so a reload does not walk out again.
		PersistentData.SetString(PersistentData.CLICKED_OBJECT, string.Empty);

		LevelManager levelManager = Camera.main.GetComponent<LevelManager>();
		if (levelManager)
		{
			levelManager.LoadNewLevel(levelName);
		}
	}
}
