using UnityEngine;

///============================================================================
/// <summary>
/// Scales sprites and scene geo to better match phone screen
/// </summary>
///============================================================================
/// 
public class PhoneScale : MonoBehaviour 
{
	/// <summary>
	/// Not used.
	/// </summary>
	private const float scale = 0.75f;
	// Use this for initialization
	public void Start () 
	{
		// The portrait branch is empty, so no scaling happens on any layout.
		if (Game.LAYOUT == LayoutType.PHONE)
		{
		}
	}

	
}
