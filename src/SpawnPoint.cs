using UnityEngine;

/// <summary>
/// This object can be used to position a doorway or character so he is in a useful place when he is loaded in 
/// a new level.
/// </summary>
public class SpawnPoint : ClickableObject
{
	/// <summary>
	/// Applied to the hero in DoAction.
	/// </summary>
	public HeroController.Direction direction = HeroController.Direction.Left;  ///< Where the player will end up facing.

	protected override void Awake ()
	{
		base.Awake ();
		// Set after base.Awake so the base class cannot overwrite the type.
		type = ClickableType.spawnPoint;
    }

	protected override void Start()
	{
		base.Start();
	}

	public override bool Select()
	{
		if (enabled)
		{
            DoComment();
		}
        // Always returns false, even when the comment is shown.
        return false;
	}

	public override void DoAction()
	{
		// The action is looked up by this object's name, with "none" as the fallback.
		string action = comments.GetAction(name, "none");
		ClickableObject.ExecuteCommands(action );

		// Finds the hero by the exact name "hero"; if missing, only the commands run.
		GameObject hero = GameObject.Find("hero");
		if (hero != null)
		{
			HeroController heroController = hero.GetComponent<HeroController>();
            heroController.Interact(ClickableWalkTo.InteractionType.NONE, direction, null);
		}
	}

	private void OnDrawGizmos()
	{
		// spawn points should have a size to help you position them, but they don't display that size in the scene

		Gizmos.color = new Color(1, 0, 0, 0.5f);
		// Always drawn at z 5 with a fixed 7.4 by 22.4 box, whatever the object's own z or scale.
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, 5), new Vector3(7.4f, 22.4f, 0.1f));
	}
}
