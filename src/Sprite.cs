using UnityEngine;

/// <summary>
/// All members are empty; it only marks an object.
/// </summary>
public class Sprite : MonoBehaviour 
{
	// Use this for initialization
	private void Start () 
	{
	
	}
	
	// Update is called once per frame
	private void Update () 
	{
	
	}

	// draws in editor only to help see where this sprite is located
	void OnDrawGizmos()
	{

	}
}
