using System;
using UnityEngine;

/// <summary>
/// Horizontal strip of help cards, one per "image;description" line of the help file.
/// </summary>
public class HelpSelector : ClickableObject {

	private const float SCROLL_ELASTIC_SPEED = 8.0f;
	private const float MAX_SCROLL_VEL = 1.0f;
	private const float VEL_ATTENUATION = 0.92f;

	public GameObject iconPrefab;
	private float SPACING = -0.06f;
	private float CARD_SCALE = 1.0f;
	private static float MAX_WIDTH = 30f;
	private static float OFFSET = 1.2f;
	private GameObject[] icons;
	private float curPos;
	private float curVel;
	private float oldPos;
	private bool isScrolling;

	public override void OnDestroy() {
		base.OnDestroy();
		iconPrefab = null;
		icons = null;
	}

	protected override void Start() {
		curPos = 0;

		// Resources are cached, as they are never uninstantiated
		string fileName = "help_icons_" + Game.GetSelectedLanguageInfo().code;
		// English when the language has none
		TextAsset file = CommentsParser.LoadLocalized("help_icons");
		if(file == null) {
			Debug.Log("Error: Unable to locate the \""+fileName+"\" file. ("+GetType()+")");
			return;
		}

		// Creates the help icon cards
		string[] lines = file.text.Split('\n');
		icons = new GameObject[lines.Length];
		for(int i = 0; i < lines.Length; i++) {
			string[] l = lines[i].Trim().Split(';');
			// A blank line, such as the one after a trailing newline, gets no card.
			if(l.Length < 2) continue;
			icons[i] = GameObject.Instantiate(iconPrefab);
			icons[i].transform.parent = transform;
			icons[i].transform.localPosition =
				new Vector3((i + curPos) * SPACING, icons[i].transform.localPosition.y, icons[i].transform.localPosition.z);
			foreach(Transform child in icons[i].gameObject.transform) {
				if(child.gameObject.name == "image") {
					child.GetComponent<Renderer>().material.mainTexture = (Texture) Resources.Load(l[0]);
					// Takes the x scale of the last card's image. Update derives SPACING from it.
					CARD_SCALE = child.transform.localScale.x;
				} else if (child.gameObject.name == "description") {
					int visibleChars;
					TextMesh tm = child.GetComponent<TextMesh>();
					tm.text = HelperFuncs.LineSplit(l[1], tm, MAX_WIDTH, out visibleChars);
				}
			}
		}
		// Only the slots that got a card, so the scroll range ends at the last card
		icons = Array.FindAll(icons, icon => icon != null);
	}

	/// <summary>
	/// With CARD_SCALE 1.0, SPACING is -0.55, so card i sits at x = (i + curPos) * -0.55 + 1.2.
	/// </summary>
	protected override void Update() {

		// Sets the SPACING in order to make sure it never gets to big
		SPACING = Mathf.Min(-CARD_SCALE / 2.0f * 1.1f, 0f);

		// Updates parent
		base.Update();

		// No cards without the help file
		if(icons == null) return;

		// Updates the internal scrolling
		if(!isScrolling) {
			// Makes the cards sticky
			float target = Mathf.Clamp(Mathf.Round(curPos + curVel), -icons.Length + 1, 0f);
			// Snaps to a whole card index, clamped to [-(count-1), 0]. With 5 cards, curPos -2.4
			// and curVel -0.3 give round(-2.7) = -3.
			curPos = iTween.FloatUpdate(curPos, target, SCROLL_ELASTIC_SPEED);
		}

		// Updates the spacing from the inputs
		for(int i = 0; i < icons.Length; i++) {
			if(icons[i] == null) continue;
			Transform child = icons[i].gameObject.transform;
			child.localPosition = new Vector3((i + curPos) * SPACING + OFFSET, child.localPosition.y,child.localPosition.z);
		}
	}

	public void FixedUpdate() {
		if (isScrolling) {
			// Calculates velocity of the scroll
			curVel = curVel * 0.5f + (curPos - oldPos) / Time.fixedDeltaTime * 0.5f;
			oldPos = curPos;

			// Limits the velocity
			if (curVel > MAX_SCROLL_VEL) {
				curVel = MAX_SCROLL_VEL;
			} else if (curVel < -MAX_SCROLL_VEL) {
				curVel = -MAX_SCROLL_VEL;
			}
		} else {
			// After release, velocity decays 8% per physics step, e.g. 1.0 drops to about 0.43
			// after ten steps.
			curVel *= VEL_ATTENUATION;
		}
	}

	public override bool Select() {
		return true;
	}

	public override void Scroll(Vector2 fingerPos) {
		// Stays true until Release. Meanwhile Update skips snapping and FixedUpdate measures
		// velocity.
		isScrolling = true;

		// Find out how much the camera has moved, in view space
		float screenWidth = Camera.main.pixelRect.width;
		float transWidth = Camera.main.orthographicSize * Camera.main.aspect / 2.0f;
		// Converts the horizontal finger movement to curPos units: half the visible half-width per
		// pixel, divided by this object's x scale.
		float newX = transWidth / screenWidth / transform.localScale.x;
		curPos += fingerPos.x * newX * 1.9f;

	}

	public override void Release() {
		isScrolling = false;
	}

	public void OnDrawGizmos() {
		Gizmos.color = Color.green;
		Gizmos.DrawLine(new Vector3(0, -4, 30), new Vector3(0,-6,30));
		Gizmos.DrawLine(new Vector3(0,-5,30), new Vector3(curVel*10, -5, 30));
	}

}
