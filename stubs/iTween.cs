// Stands in for the third-party tweening library iTween: only the easing helper the menus and the
// dialog use (FloatUpdate), written from those callers.
using UnityEngine;

public class iTween
{
	/// <summary>
	/// Eases current toward target: each call moves it by the remaining distance times speed per
	/// second of Time.deltaTime (never past the target), so called every frame it slows as it
	/// arrives.
	/// </summary>
	public static float FloatUpdate(float currentValue, float targetValue, float speed)
	{
		float step = Mathf.Clamp01(speed * Time.deltaTime);
		return currentValue + (targetValue - currentValue) * step;
	}
}
