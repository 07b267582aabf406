/*
 * Plays a special idle clip, picked at random between two, after the hero has stayed idle for a
 * random 5 to 20 seconds (the serialized defaults). A held mouse button, an open dialogue or
 * detected console input restarts the countdown on every frame.
 */
using UnityEngine;

public class HeroIdleAnimationsController : MonoBehaviour
{
	[SerializeField]
	private float minIdleAnimStartTime = 5.0f;
	[SerializeField]
	private float maxIdleAnimStartTime = 20.0f;

	private float timeCounter = 0.0f;
	private float timeToPlaySpecialIdle;
	private HeroAnimation heroAnim;
	private HeroController heroCtrl;

	void Start ()
	{
		heroAnim = GetComponent<HeroAnimation>();
		if (!heroAnim)
		{
			Debug.LogError(GetType() + " - Error: Unable to get HeroAnimation component from " + name);
			gameObject.SetActive(false);
		}

		heroCtrl = GetComponent<HeroController>();
		if (!heroCtrl)
		{
			Debug.LogError(GetType() + " - Error: Unable to get HeroController component from " + name);
			gameObject.SetActive(false);
		}
		
		ResetTimer();
	}

	void LateUpdate ()
	{
		if (Input.GetMouseButton(0) || DialogController.IsDialogueWindowOnScreen())
		{
			ResetTimer();
		}
		else if (ConsoleController.Instance && ConsoleController.Instance.Rewired && ConsoleController.Instance.Rewired.DetectedConsoleInput)
		{
			ResetTimer();
		}
		else
		{
			CalculateSpecialIdleAnimations();
		}
	}

	private void CalculateSpecialIdleAnimations ()
	{
		// If the hero is not idle or is sick, this returns before the counter advances, so the
		// clip plays as soon as the hero is idle and well again.
		if (timeCounter > timeToPlaySpecialIdle)
		{
			//Play special animation only while hero is idle
			if (heroAnim.GetAnimation() != HeroAnimation.AnimationType.IDLE || heroCtrl.IsSick())
				return;

			// Each clip has an even chance.
			string clipName = Random.Range(0.0f, 1.0f) < 0.5f ? "idleCombMustache" : "idleCombHair";
			heroAnim.Play(clipName, WrapMode.Default, null);
			ResetTimer();

			if (Game.DEBUG_BUILD)
				Debug.Log("(" + GetType() + ") - Playing \"" + clipName + "\".");
		}
		timeCounter += Time.deltaTime;
	}

	public void ResetTimer ()
	{
		timeCounter = 0.0f;
		// Picks a new delay between the two serialized bounds each time.
		timeToPlaySpecialIdle = Random.Range(minIdleAnimStartTime, maxIdleAnimStartTime);
	}
}
