using UnityEngine;

/// <summary>
/// The console highlight of an object or menu button. Show(false) fades it in as highlighted, Show(true) brings it to
/// full strength as the selected one, and Hide() fades it out and then destroys it; the strength is the alpha of its
/// renderers. Nothing is changed until the first Show, so the one on an inventory item's graphic leaves the item's own
/// fading alone.
/// </summary>
public class ConsoleObjectHighlight : MonoBehaviour
{
	private const float HIGHLIGHTED_STRENGTH = 0.5f;

	/// <summary>
	/// Strength change per second; 2 fades fully in or out in half a second.
	/// </summary>
	public float FadeSpeed = 2f;

	private float strength = 0f;
	private float targetStrength = 0f;
	private bool isShown = false;
	private bool isHiding = false;

	public void Show(bool selected)
	{
		isShown = true;
		isHiding = false;
		targetStrength = selected ? 1f : HIGHLIGHTED_STRENGTH;
	}

	public void Hide()
	{
		isHiding = true;
		targetStrength = 0f;

		// Never shown, so there is nothing to fade.
		if (!isShown)
		{
			Destroy(gameObject);
		}
	}

	private void Update()
	{
		if (!isShown)
		{
			return;
		}

		strength = Mathf.MoveTowards(strength, targetStrength, FadeSpeed * Time.deltaTime);

		foreach (Renderer rend in GetComponentsInChildren<Renderer>())
		{
			Material mat = rend.material;

			if (mat && mat.HasProperty("_Color"))
			{
				mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, strength);
			}
		}

		if (isHiding && strength <= 0f)
		{
			Destroy(gameObject);
		}
	}
}
