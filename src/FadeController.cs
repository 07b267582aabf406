using UnityEngine;

/// <summary>
/// The black screen between scenes, on the child "fade" of the camera so BroadcastMessage("Fade")
/// and ("FadeAway") reach it. Fade goes to black over the duration, runs the fade-done listeners
/// once at full black and fades back in; FadeAway starts at black at once. Change listeners get
/// the black fraction (0 clear, 1 black) every frame of a fade.
/// </summary>
public class FadeController : MonoBehaviour
{
	public delegate void FadeDone();
	public delegate void FadeChange(float fadePercent);

	public enum State
	{
		IDLE,
		FADE_OUT,
		FADE_IN,
	}

	/// <summary>
	/// Seconds for each way, to black and back.
	/// </summary>
	public float duration = 0.5f;

	public State state = State.IDLE;

	private float fraction = 0f;
	private FadeDone fadeDoneCallbacks;
	private FadeChange fadeChangeCallbacks;

	public void AddFadeDoneListener(FadeDone callback)
	{
		fadeDoneCallbacks += callback;
	}

	public void RemoveFadeDoneListener(FadeDone callback)
	{
		fadeDoneCallbacks -= callback;
	}

	public void AddFadeChangeListener(FadeChange callback)
	{
		fadeChangeCallbacks += callback;
	}

	void Start()
	{
		SetAlpha();
	}

	void OnDestroy()
	{
		fadeDoneCallbacks = null;
		fadeChangeCallbacks = null;
	}

	/// <summary>
	/// Fades to black from where the screen is now, so a fade asked for while fading in turns back.
	/// </summary>
	public void Fade()
	{
		state = State.FADE_OUT;
		Changed();
	}

	/// <summary>
	/// Black at once; the done listeners run on the next frame, then the screen fades in.
	/// </summary>
	public void FadeAway()
	{
		fraction = 1f;
		state = State.FADE_OUT;
		Changed();
	}

	void Update()
	{
		if (state == State.IDLE)
			return;

		float step = duration > 0f ? Time.deltaTime / duration : 1f;

		if (state == State.FADE_OUT)
		{
			fraction = Mathf.Min(1f, fraction + step);
			if (fraction >= 1f)
			{
				// Turned before the listeners hear of full black, so they see the fade out end once.
				state = State.FADE_IN;
				Changed();
				if (fadeDoneCallbacks != null)
					fadeDoneCallbacks();
				return;
			}
		}
		else
		{
			fraction = Mathf.Max(0f, fraction - step);
			if (fraction <= 0f)
				state = State.IDLE;
		}
		Changed();
	}

	private void Changed()
	{
		SetAlpha();
		if (fadeChangeCallbacks != null)
			fadeChangeCallbacks(fraction);
	}

	/// <summary>
	/// A renderer on the fade object shows the black: its material's alpha is the fraction, and it is
	/// off while clear.
	/// </summary>
	private void SetAlpha()
	{
		Renderer ren = GetComponent<Renderer>();
		if (ren == null)
			return;

		ren.enabled = fraction > 0f;
		if (ren.sharedMaterial != null)
		{
			Color c = ren.material.color;
			ren.material.color = new Color(c.r, c.g, c.b, fraction);
		}
	}
}
