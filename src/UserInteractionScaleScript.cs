using UnityEngine;

/// <summary>
/// Scales its object for the current input type: touchScale for touch, mouseScale for mouse and
/// consoleScale for console, each times the scale the object had at start. Game resizes every one of
/// these when the input type changes; a new one sizes itself in Start.
/// </summary>
public class UserInteractionScaleScript : MonoBehaviour
{
	public float touchScale = 1.3f;
	public float mouseScale = 1f;
	public float consoleScale = 1f;

	private Vector3 startScale;
	private bool hasStartScale = false;
	/// <summary>
	/// The input type the object is sized for; null until it is first sized.
	/// </summary>
	private UserInteractionType? sizedFor = null;

	private void Awake()
	{
		StoreStartScale();
	}

	private void Start()
	{
		UpdateButtonSize(true);
	}

	/// <summary>
	/// Sizes the object for the current input type; unless forced, nothing is done when it is already
	/// sized for that type.
	/// </summary>
	public void UpdateButtonSize(bool force)
	{
		// May be called before Awake (the object was made this frame), so the start scale is taken here too.
		StoreStartScale();

		UserInteractionType current = Game.CurrentUserInteraction;

		if (!force && sizedFor == current)
		{
			return;
		}

		float scale = Game.IsUsingTouch ? touchScale : (Game.IsUsingConsole ? consoleScale : mouseScale);
		transform.localScale = startScale * scale;
		sizedFor = current;
	}

	private void StoreStartScale()
	{
		if (!hasStartScale)
		{
			startScale = transform.localScale;
			hasStartScale = true;
		}
	}
}
