using UnityEngine;

/// <summary>
/// A clickable object the hero walks to before anything happens: selecting it walks him to its
/// walk-to point, then he plays its interaction (HeroController.Interact) facing its direction, and
/// the comment and action follow.
/// </summary>
public class ClickableWalkTo : ClickableObject
{
	/// <summary>
	/// The hero's animation on arrival: GRAB picks up, LOOK looks, INTERACT handles; LOW, DOOR_FRONT
	/// (medium low), HAND_LEVEL (medium) and HIGH say at what height. TALK and NONE go on at once.
	/// </summary>
	public enum InteractionType
	{
		NONE,
		TALK,
		GRAB_LOW,
		GRAB_DOOR_FRONT,
		GRAB_HAND_LEVEL,
		GRAB_HIGH,
		GRAB_DRAWER,
		GRAB_CARD,
		EXIT_LOW,
		LOOK_LOW,
		LOOK_HAND_LEVEL,
		LOOK_HIGH,
		INTERACT_LOW,
		INTERACT_DOOR_FRONT,
		INTERACT_HAND_LEVEL,
		INTERACT_HIGH,
		INTERACT_DRAWER,
		INTERACT_CARD,
		INTERACT_KATANA,
		INTERACT_CHAINSAW,
	}

	public InteractionType interactionType = InteractionType.NONE;
	/// <summary>
	/// Where the hero faces while interacting; Indifferent keeps the way he walked in.
	/// </summary>
	public HeroController.Direction direction = HeroController.Direction.Indifferent;
	/// <summary>
	/// The x offset from the object where the hero stands.
	/// </summary>
	public float walkToPoint = 0f;

	private HeroController hero;
	private bool hasArrived;

	public float GetWalkToPoint()
	{
		return walkToPoint;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		hero = null;
	}

	/// <summary>
	/// Without a hero it does what any clickable object does.
	/// </summary>
	public override bool Select()
	{
		GameObject heroObj = GameObject.Find("hero");
		hero = heroObj ? heroObj.GetComponent<HeroController>() : null;

		if (hero == null)
		{
			return base.Select();
		}

		LevelManager levelManager = Camera.main.GetComponent<LevelManager>();
		if (levelManager != null)
		{
			Tracker.LogEvent("click", "name", levelManager.GetCurLevel() + "." + name);
		}

		// SetDestination clears the clicked object; it is put back while the walk goes on, so a
		// reload walks on (DoAction clears it at the end).
		string clickedObject = PersistentData.GetString(PersistentData.CLICKED_OBJECT);
		hasArrived = false;
		hero.SetDestination(transform.position.x + GetWalkToPoint(), Arrived);
		if (!hasArrived)
		{
			PersistentData.SetString(PersistentData.CLICKED_OBJECT, clickedObject);
		}

		return true;
	}

	private void Arrived()
	{
		hasArrived = true;
		hero.Interact(interactionType, direction, DoComment);
	}
}
