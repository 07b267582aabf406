/*
 * Stores the world rotation from Awake and reapplies it in LateUpdate, undoing rotation changes
 * made earlier in the frame.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour 
{
	private Vector3 eulerAngles = Vector3.zero;

	// Use this for initialization
	void Awake () 
	{
		eulerAngles = this.transform.eulerAngles;
	}
	
	void LateUpdate () 
	{
		this.transform.eulerAngles = eulerAngles;
	}
}
