using UnityEngine;

/// <summary>
/// Counts down delay seconds after Start, then plays the AudioController on this object once and
/// disables itself.
/// </summary>
public class PlayDelayedAudio : MonoBehaviour 
{
	public float delay = 5.0f;
	public float volume = 1.0f;
	public AudioClip clip;
	/// <summary>
	/// Never read, so playback happens only once.
	/// </summary>
	public float repeatDelay;

	const float GAUGE_WIDTH = 10.0f;	// size of the progress bar gauge in the editor
	const float GAUGE_HEIGHT = 2.0f;
	const float SAVE_BUFFER = 1.0f;

	float timeLeft;						// the current amount of time we are waiting before playing the audio file

	protected void Start () 
	{
		timeLeft = delay;
	}
	
	protected void Update () 
	{
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0.0f)
		{
			// Requires an AudioController on the same object, or this throws.
			GetComponent<AudioController>().Play(false);
			enabled = false;
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = new Color(1,1,1,0.2f);
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z), new Vector3(GAUGE_WIDTH, GAUGE_HEIGHT, 0));
		Gizmos.color = new Color(0,1,0,0.5f);
		// The green bar shrinks from full width toward zero as the countdown runs; a delay of 0
		// divides by zero.
		Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.1f), new Vector3(timeLeft / delay * GAUGE_WIDTH, GAUGE_HEIGHT, 0));
	}
}
