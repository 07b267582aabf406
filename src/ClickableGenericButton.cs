using UnityEngine;

/// <summary>
/// A button whose owner listens to onClickedCallback; after the callback the button does what any
/// ClickableObject does when selected.
/// </summary>
public class ClickableGenericButton : ClickableObject
{
	public delegate void OnClicked();

	public OnClicked onClickedCallback;

	public override bool Select()
	{
		if (onClickedCallback != null)
		{
			onClickedCallback();
		}

		return base.Select();
	}
}
