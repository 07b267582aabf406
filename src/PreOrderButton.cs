/*
 * Switches a three-part button (left, middle and right pieces) between two material sets,
 * depending on whether episode two is unlocked. Awake reports each missing inspector reference
 * through the log. Start then gives every piece's renderer either its purchased or its unpurchased
 * material, and it does so only once.
 */
using UnityEngine;

public class PreOrderButton : MonoBehaviour {

	[SerializeField] private Transform leftTransform;
	[SerializeField] private Transform middleTransform;
	[SerializeField] private Transform rightTransform;
	[SerializeField] private Material unpurchasedLeft;
	[SerializeField] private Material unpurchasedMiddle;
	[SerializeField] private Material unpurchasedRight;
	[SerializeField] private Material purchasedLeft;
	[SerializeField] private Material purchasedMiddle;
	[SerializeField] private Material purchasedRight;

	/// <summary>
	/// Each null reference is only logged. The component stays enabled, so Start still runs
	/// afterwards.
	/// </summary>
	private void Awake() {

		// Checks the reference
		if(leftTransform == null)
			Debug.LogError("Error: \"leftTransform\" transform missing. ("+GetType()+")");
		if(middleTransform == null)
			Debug.LogError("Error: \"middleTransform\" text mesh missing. ("+GetType()+")");
		if(rightTransform == null)
			Debug.LogError("Error: \"rightTransform\" transform missing. ("+GetType()+")");
		if(unpurchasedLeft == null)
			Debug.LogError("Error: \"unpurchasedLeft\" material missing. ("+GetType()+")");
		if(unpurchasedMiddle == null)
			Debug.LogError("Error: \"unpurchasedMiddle\" material missing. ("+GetType()+")");
		if(unpurchasedRight == null)
			Debug.LogError("Error: \"unpurchasedRight\" material missing. ("+GetType()+")");
		if(purchasedLeft == null)
			Debug.LogError("Error: \"purchasedLeft\" material missing. ("+GetType()+")");
		if(purchasedMiddle == null)
			Debug.LogError("Error: \"purchasedMiddle\" material missing. ("+GetType()+")");
		if(purchasedRight == null)
			Debug.LogError("Error: \"purchasedRight\" material missing. ("+GetType()+")");
	}

	private void Start () {
		
		// The unlock state is read only once, here. An unlock that happens later, such as after
		// LoginController's successful login, does not change the pieces until this component
		// starts again.
		if(Game.episodes[Episode.EPISODE_TWO].unlocked) {
			leftTransform.GetComponent<Renderer>().material = purchasedLeft;
			middleTransform.GetComponent<Renderer>().material = purchasedMiddle;
			rightTransform.GetComponent<Renderer>().material = purchasedRight;
		} else {
			leftTransform.GetComponent<Renderer>().material = unpurchasedLeft;
			middleTransform.GetComponent<Renderer>().material = unpurchasedMiddle;
			rightTransform.GetComponent<Renderer>().material = unpurchasedRight;
		}

	}
}
