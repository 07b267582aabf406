/*
 * Deactivates and destroys its GameObject on Awake unless the configured game version is Android.
 */
using UnityEngine;

public class KeepOnAndroidOnly : MonoBehaviour
{

	// Use this for initialization
	public void Awake ()
	{
		if (Game.VERSION != VersionType.ANDROID)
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
