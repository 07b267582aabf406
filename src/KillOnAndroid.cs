/*
 * Deactivates and destroys its GameObject on Awake when the runtime platform is Android, whatever
 * the configured game version.
 */
using UnityEngine;

public class KillOnAndroid : MonoBehaviour
{
	public bool DoNotKillInImmersiveMode = false;
	// Use this for initialization
	public void Awake ()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			Kill();
		}
	}
	
	private void Kill ()
	{
		gameObject.SetActive(false);
		Destroy (gameObject);
	}

}
