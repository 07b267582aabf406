using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The inventory bar (newcam/camera/buttons) and its buttons. Items sit in a row in the order they
/// were added; a removed item fades out and the items after it slide back to close the gap. The
/// held items are saved under PersistentData.INVENTORY_ITEMS and come back when the bar starts.
/// </summary>
public class ButtonsController : MonoBehaviour
{
	/// <summary>
	/// Copied for every item; it needs an InventoryItem, an Animation, a collider and a child "gfx"
	/// with a Renderer. The item is named after the inventory name, which picks its texture.
	/// </summary>
	public GameObject itemPrefab;
	/// <summary>
	/// Local position of the first slot; every next slot is itemSpacing further along x.
	/// </summary>
	public Vector3 firstSlot = Vector3.zero;
	public float itemSpacing = 4f;
	/// <summary>
	/// Units per second at which items slide to their slot when the gap closes.
	/// </summary>
	public float slideSpeed = 12f;

	private List<InventoryItem> items = new List<InventoryItem>();
	private InventoryItem selected;
	/// <summary>
	/// Items rebuilt from the save, with the LateUpdates left in which they are kept opaque.
	/// </summary>
	private Dictionary<InventoryItem, int> loadedItems = new Dictionary<InventoryItem, int>();

	void Start()
	{
		// Buttons shown or hidden by "enable" and "disable" keep that after a reload.
		foreach (Transform child in transform)
		{
			PersistentData.State state = PersistentData.GetState(child.name);

			if (state != PersistentData.State.DEFAULT)
			{
				child.gameObject.SetActive(state == PersistentData.State.ENABLED);
			}
		}

		foreach (string itemName in PersistentData.GetString(PersistentData.INVENTORY_ITEMS).Split(','))
		{
			if (itemName != string.Empty)
			{
				AddItem(itemName, true);
			}
		}
	}

	void Update()
	{
		// Each item slides along x to its slot, so the row closes up after a removal.
		items.RemoveAll(item => !item);

		for (int i = 0; i < items.Count; ++i)
		{
			Vector3 slot = firstSlot + new Vector3(i * itemSpacing, 0f, 0f);
			Vector3 pos = items[i].transform.localPosition;

			if (pos.x != slot.x)
			{
				float step = slideSpeed * Time.deltaTime;
				float x = pos.x < slot.x ? Mathf.Min(pos.x + step, slot.x) : Mathf.Max(pos.x - step, slot.x);
				items[i].transform.localPosition = new Vector3(x, slot.y, slot.z);
			}
		}
	}

	void LateUpdate()
	{
		// The item's Start clears its alpha for the fade-in, on the frame it is made or the next,
		// so an item rebuilt from the save is set opaque again for two frames after that.
		foreach (InventoryItem item in new List<InventoryItem>(loadedItems.Keys))
		{
			if (item)
			{
				Material mat = item.transform.Find("gfx").GetComponent<Renderer>().material;
				mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, 1f);
			}

			if (!item || --loadedItems[item] <= 0)
			{
				loadedItems.Remove(item);
			}
		}
	}

	/// <summary>
	/// Adds the item at the end of the bar unless it is held already. isLoading means the bar is
	/// rebuilt from the save: the item shows at once and the save is left as it is; otherwise it
	/// fades in and the held items are saved.
	/// </summary>
	public void AddItem(string itemName, bool isLoading)
	{
		if (GetItem(itemName) != null)
		{
			return;
		}

		if (!itemPrefab)
		{
			Debug.LogError("(" + GetType() + ") - Error: no item prefab to add " + itemName);
			return;
		}

		GameObject obj = Instantiate(itemPrefab);
		obj.name = itemName;
		obj.transform.SetParent(transform, false);
		obj.transform.localPosition = firstSlot + new Vector3(items.Count * itemSpacing, 0f, 0f);
		obj.SetActive(true);

		InventoryItem item = obj.GetComponent<InventoryItem>();
		item.AddClickListener(ItemClicked);
		item.AddAnimDoneListener(ItemAnimDone);
		items.Add(item);

		if (isLoading)
		{
			loadedItems[item] = 2;
		}
		else
		{
			Save();
		}
	}

	/// <summary>
	/// Starts the item's fade-out; it leaves the row when the fade is done (ItemAnimDone).
	/// </summary>
	public void RemoveItem(string itemName)
	{
		InventoryItem item = GetItem(itemName);

		if (item == null)
		{
			return;
		}

		if (item == selected)
		{
			Select(string.Empty);
		}

		item.Remove();
		Save();
	}

	/// <summary>
	/// Selects the held item of that name, which waves while selected; string.Empty (or a name not
	/// held) clears the selection.
	/// </summary>
	public void Select(string itemName)
	{
		InventoryItem item = GetItem(itemName);

		if (item == selected)
		{
			return;
		}

		if (selected)
		{
			selected.Dehighlight();
		}

		selected = item;

		if (selected)
		{
			selected.Highlight();
		}
	}

	public InventoryItem GetSelectedItem()
	{
		return selected && !selected.IsDying() ? selected : null;
	}

	/// <summary>
	/// Shows or hides the bar's button (a child of the bar) of that name.
	/// </summary>
	public void Enable(string buttonName, bool enable)
	{
		Transform button = transform.Find(buttonName);

		if (button == null)
		{
			Debug.LogWarning("(" + GetType() + ") - No button named " + buttonName);
			return;
		}

		PersistentData.SetState(buttonName, enable ? PersistentData.State.ENABLED : PersistentData.State.DISABLED);
		button.gameObject.SetActive(enable);
	}

	public void Pulsate(string itemName)
	{
		InventoryItem item = GetItem(itemName);

		if (item != null)
		{
			item.Pulsate();
		}
	}

	/// <summary>
	/// The held item of that name, or null; an item fading out is no longer held.
	/// </summary>
	private InventoryItem GetItem(string itemName)
	{
		return items.Find(item => item && item.name == itemName && !item.IsDying());
	}

	/// <summary>
	/// A click on an item selects it; a second click deselects it.
	/// </summary>
	private void ItemClicked(string itemName)
	{
		InventoryItem item = GetItem(itemName);

		if (item != null)
		{
			Select(item == selected ? string.Empty : itemName);
		}
	}

	private void ItemAnimDone(string itemName)
	{
		InventoryItem item = items.Find(i => i && i.name == itemName && i.IsDying());

		if (item != null)
		{
			items.Remove(item);
			loadedItems.Remove(item);
		}
	}

	private void Save()
	{
		List<string> names = new List<string>();

		foreach (InventoryItem item in items)
		{
			if (item && !item.IsDying())
			{
				names.Add(item.name);
			}
		}

		PersistentData.SetString(PersistentData.INVENTORY_ITEMS, string.Join(",", names.ToArray()));
	}
}
