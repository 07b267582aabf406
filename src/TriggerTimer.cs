using UnityEngine;

/// <summary>
/// A timer in the level: while it is active (shown or created, as any clickable object) it counts
/// its time down and then runs its action once. Leaving the level (InputController.DoBack) keeps the
/// time left under its name, and it goes on from there when it starts again.
/// </summary>
public class TriggerTimer : ClickableObject
{
	/// <summary>
	/// The saved time left is kept under the timer's name with this ending (the bare name holds its
	/// state).
	/// </summary>
	private const string TIME_LEFT_SUFFIX = "TimeLeft";

	/// <summary>
	/// Seconds from the start to the action.
	/// </summary>
	public float time = 10f;

	private float timeLeft;
	private bool isRunning = false;

	protected override void Awake()
	{
		base.Awake();
		type = ClickableType.timer;
	}

	/// <summary>
	/// Starts counting, from the saved time left when there is one, unless it already counts.
	/// </summary>
	public override void Activate(bool isLoading = false)
	{
		base.Activate(isLoading);

		if (!isRunning)
		{
			float savedTimeLeft = PersistentData.GetFloat(name + TIME_LEFT_SUFFIX);
			timeLeft = savedTimeLeft > 0f ? savedTimeLeft : time;
			PersistentData.SetFloat(name + TIME_LEFT_SUFFIX, 0f);
			isRunning = true;
		}
	}

	public override void Deactivate(bool isLoading = false)
	{
		base.Deactivate(isLoading);
		isRunning = false;
	}

	protected override void Update()
	{
		base.Update();

		if (!isRunning || disabled)
		{
			return;
		}

		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
		{
			isRunning = false;
			DoAction();
		}
	}

	/// <summary>
	/// Keeps the time left of a counting timer and stops it.
	/// </summary>
	public void SaveAndStop()
	{
		if (isRunning)
		{
			PersistentData.SetFloat(name + TIME_LEFT_SUFFIX, timeLeft);
			isRunning = false;
		}
	}

	/// <summary>
	/// The timer's own action; no inventory item takes part.
	/// </summary>
	public override void DoAction()
	{
		if (comments == null)
		{
			return;
		}

		ExecuteCommands(comments.GetAction(name, "none"));
	}
}
