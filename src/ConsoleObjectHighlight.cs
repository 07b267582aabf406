using UnityEngine;

/// <summary>
/// The console highlight of an object or menu button. Show(false) fades it in as highlighted, Show(true) brings it to
/// full strength as the selected one, and Hide() fades it out and then destroys it. Nothing is changed until the first
/// Show. On its own object (made from the controller's highlighting prefab) it fades the alpha of its renderers; on an
/// inventory item's graphic, whose alpha the item fades itself, it grows the graphic a little instead and only this
/// component goes on Hide.
/// </summary>
public class ConsoleObjectHighlight : MonoBehaviour
{
	private const float HIGHLIGHTED_STRENGTH = 0.5f;
	private const float ITEM_GROWTH = 0.2f;

	/// <summary>
	/// Strength change per second; 2 fades fully in or out in half a second.
	/// </summary>
	public float FadeSpeed = 2f;

	private float strength = 0f;
	private float targetStrength = 0f;
	private bool isShown = false;
	private bool isHiding = false;
	private Vector3 origScale;
	private bool isOnItem;

	public void Show(bool selected)
	{
		if (!isShown)
		{
			// Read on the first Show, when the highlight already hangs under its object.
			isShown = true;
			origScale = transform.localScale;
			isOnItem = GetComponentInParent<InventoryItem>() != null;
		}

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
			Remove();
		}
	}

	private void Update()
	{
		if (!isShown)
		{
			return;
		}

		strength = Mathf.MoveTowards(strength, targetStrength, FadeSpeed * Time.deltaTime);

		if (isOnItem)
		{
			transform.localScale = origScale * (1f + ITEM_GROWTH * strength);
		}
		else
		{
			foreach (Renderer rend in GetComponentsInChildren<Renderer>())
			{
				Material mat = rend.material;

				if (mat && mat.HasProperty("_Color"))
				{
					mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, strength);
				}
			}
		}

		if (isHiding && strength <= 0f)
		{
			Remove();
		}
	}

	private void Remove()
	{
		// An inventory item keeps its graphic; a highlight object goes as a whole.
		if (GetComponentInParent<InventoryItem>() != null)
		{
			Destroy(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
