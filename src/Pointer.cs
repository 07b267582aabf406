/*
 * Fades a pointer's material out in fixed steps and destroys its GameObject once it has faded.
 * Awake chooses how opacity is written. While the state is FADING, each FixedUpdate lowers i and
 * passes it to SetOpacity, which stores the resulting alpha.
 */
using UnityEngine;

public class Pointer : MonoBehaviour
{
	bool useOpacity = true;
	float alpha = 1;

	enum State
	{
		FADING,
		IDLE
	}
	State state = State.FADING;
	
	float i = 1.0f;
	
	// Use this for initialization
	void Awake ()
	{
		UpdateAlphaSettings();
		SetOpacity(i);	
	}

	private float SmoothStep(float min, float max, float input)
	{
		float offsetted = input - min;
		float range = max - min;
		float normalized = offsetted/range;
		return normalized * normalized * (3.0f - (2.0f * normalized));
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		if (state == State.FADING)
		{
			// Starting from 1, i reaches 0 after 50 steps. The alpha test reads the previous
			// step's value, so destruction lags by one step.
			i-= 0.02f;
			if (alpha <= 0.05f)
			{
				alpha = 0;
				Destroy(this.gameObject);	// remove the pointer
				state = State.IDLE;
			}
			SetOpacity (i);
		}
	}
	
	public void SetTargetOpacity(float amount)
	{
		SetOpacity(amount);
	}
	
	public void SetOpacity(float amount)
	{
		alpha = HelperFuncs.Smoothstep(amount, 0,1);
		if(useOpacity)
		{
			GetComponent<Renderer>().material.SetFloat("_Opacity",alpha);
		}
		else
		{
			Color tempColor = GetComponent<Renderer>().material.GetColor("_Color");
			tempColor.a = alpha;
			GetComponent<Renderer>().material.SetColor("_Color",tempColor);
		}
	}
	
	protected void UpdateAlphaSettings()
	{
		// When the material has no _Color property, a _Opacity float is written; otherwise the
		// alpha of _Color is changed.
		useOpacity = !GetComponent<Renderer>().material.HasProperty("_Color");
	}
	
	public void SetFade(bool yes)
	{
		if (yes)
		{
			state = State.FADING;
		}
		else
		{
			state = State.IDLE;
		}
	}
}
