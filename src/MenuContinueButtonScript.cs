using UnityEngine;

public class MenuContinueButtonScript : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// The Continue button stays only once the gameStarted key has been saved.
		if (PlayerPrefs.HasKey ("gameStarted") == false) {
			Destroy (this.gameObject);
		}
	}
}
