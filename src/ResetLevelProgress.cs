using UnityEngine;

/// <summary>
/// Wipes saved progress when its scene starts, keeping only the values ResetGame restores.
/// </summary>
public class ResetLevelProgress : MonoBehaviour 
{
	/**
	 *  Use this for initialization.
	 */
	void Start()
	{
		PersistentData.ResetGame();
	}
}
