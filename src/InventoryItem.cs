/*
 * Displays one inventory item: its localized texture goes onto the gfx child, it fades in over
 * LIFE_TIME seconds, and it plays queued animations. On Remove it fades out, notifies listeners
 * and destroys itself. Selecting it shows its comment and notifies click listeners, while the time
 * machine items warp or run an action instead. Update drives both the fades and the animation
 * repeat count that Highlight, Dehighlight and Pulsate set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InventoryItem : ClickableObject {
	public delegate void Click(string itemName);
	public delegate void AnimDone(string itemName);

	/// <summary>
	/// Seconds taken by both the fade-in and the fade-out.
	/// </summary>
	private static float LIFE_TIME = 1f;
	private Click clickCallback;
	private AnimDone animDoneCallback;
	private bool isDying = false;
	private GameObject gfx;
	private string animName = string.Empty;
	/// <summary>
	/// How many more times Update restarts animName; a negative value never counts down to zero, so
	/// the animation loops until the count is set to 0.
	/// </summary>
	private int animRepeatCount = 0;
	private ConsoleObjectHighlight objHighlighting;
	private float timeToLive = LIFE_TIME;
	private bool startFade = true;

	public void AddClickListener(Click callback) {
		clickCallback += callback;
	}

	public void RemoveClickListener(Click callback) {
		clickCallback -= callback;
	}
	
	public void AddAnimDoneListener(AnimDone callback) {
		animDoneCallback += callback;
	}

	public void RemoveAnimDoneListener(AnimDone callback) {
		animDoneCallback -= callback;
	}
	
	/// <summary>
	/// Null when no ConsoleController existed at Awake.
	/// </summary>
	public ConsoleObjectHighlight gfxObj {
		get { 
			return objHighlighting; 
		}
	}

	protected override void Awake() {
		type = ClickableObject.ClickableType.inventoryItem;
		
		gfx = transform.Find("gfx").gameObject;
		if (ConsoleController.Instance) {
			objHighlighting = gfx.AddComponent<ConsoleObjectHighlight>();
			objHighlighting.FadeSpeed = 3f;
		}
	}

	public override void OnDestroy() {
		base.OnDestroy();
		gfx = null;
		clickCallback = null;
		animDoneCallback = null;
	}

	// Use this for initialization
	protected override void Start() {
		base.Start();
		
		Texture tex = null;
		// Tries the texture named after the item plus the selected language code, then falls back
		// to the plain item name.
		tex = (Texture) Resources.Load(this.name + "_" + Game.GetSelectedLanguageInfo().code);
		if (tex == null) {
			tex = (Texture) Resources.Load(this.name);
		}
		gfx.GetComponent<Renderer>().material.mainTexture = tex;
		// Alpha starts at 0 so that Update fades the item in.
		gfx.GetComponent<Renderer>().material.color = new Color(gfx.GetComponent<Renderer>().material.color.r, gfx.GetComponent<Renderer>().material.color.g, gfx.GetComponent<Renderer>().material.color.b, 0);	
	}

	// Update is called once per frame
	protected override void Update () {
		if (comments == null) {
			GetComments();
		}
		// Restarts the animation each time it finishes; for example, Highlight(3) plays the wave
		// three times.
		if (!GetComponent<Animation>().isPlaying && animRepeatCount != 0) {
			GetComponent<Animation>().Play(animName);
			animRepeatCount--;
		}
		if (isDying) {
			timeToLive -= Time.deltaTime;
			if (timeToLive <= 0) {
				timeToLive = 0;
				if (animDoneCallback != null) {
					animDoneCallback(name);
				} else {
					Debug.LogError("No animDoneCallback!");
				}
				Destroy(this.gameObject);
			} else {			
				// Alpha follows the remaining life; for example, 0.25 s left gives an alpha of
				// 0.25.
				gfx.GetComponent<Renderer>().material.color = new Color(gfx.GetComponent<Renderer>().material.color.r, gfx.GetComponent<Renderer>().material.color.g, gfx.GetComponent<Renderer>().material.color.b, timeToLive/LIFE_TIME);
			}
		} else if (gfx.GetComponent<Renderer>().material.color.a < 1) {
			// Reduces to startFade, or no mouse/console input, or a time machine item. So with
			// mouse or console input, other items fade in only once, while time machine items
			// always fade back after Select lowers their alpha.
			if ((startFade && Game.IsUsingMouseOrConsole) || (!Game.IsUsingMouseOrConsole || name.StartsWith("inv_time_machine"))) {
				float col = gfx.GetComponent<Renderer>().material.color.a + Time.deltaTime/LIFE_TIME;
				if (col > 1) {
					col = 1;
					startFade = false;
				}
				gfx.GetComponent<Renderer>().material.color = new Color(gfx.GetComponent<Renderer>().material.color.r, gfx.GetComponent<Renderer>().material.color.g, gfx.GetComponent<Renderer>().material.color.b, col);
			}
		}
	}
	
	public override void DoComment() { // Used for unusable items so we should not get their usage comments, but just their 1-4 description comments
		// Each call takes the next comment for this item; an empty result falls back to a generic
		// use message, with Japanese word order when that language is selected.
		string text = comments.GetText(name, "none", currentCommentIndex++);
		if (text == string.Empty) {
			text = CommentsParser.GetStaticText("use") + " " + displayName + " " + CommentsParser.GetStaticText("with") + " ";
			if (Game.GetSelectedLanguage() == GameLanguage.JAPANESE) {
				text = displayName + " " + CommentsParser.GetStaticText("use");
			}
			GameObject.Find("camera/dialog").GetComponent<DialogController>().SetActionMessage(text);
		} else {
			GameObject.Find("camera/dialog").GetComponent<DialogController>().SetDialogMessage(this, text, "none", null);
		}
		DoAction();
	}

	public override bool Select() {
		if (Game.DEBUG_BUILD) {
			Debug.Log("(" + GetType() + ") - " + name + ".Select()");
		}
		GameObject.Find("hero").GetComponent<HeroController>().Stop();
		if (name == "inv_time_machine_on") {
			// A little hacky; if we click, e.g., the time machine before we see the idle animation, cannot activate it afterwards
			if (gfx.GetComponent<Renderer>().material.color.a == 1 || (GetComponent<Animation>().isPlaying && animName == "Inventory_item_timemachine_pulsate")) {
				animRepeatCount = 0;
				Camera.main.GetComponent<WarpController>().Warp(false);
				gfx.GetComponent<Renderer>().material.color = new Color(gfx.GetComponent<Renderer>().material.color.r, gfx.GetComponent<Renderer>().material.color.g, gfx.GetComponent<Renderer>().material.color.b, 0);
			}
			return false;
		}
		if (name == "inv_time_machine_9999") {
			// A little hacky; if we click, e.g., the time machine before we see the idle animation, cannot activate it afterwards
			if (gfx.GetComponent<Renderer>().material.color.a == 1 || (GetComponent<Animation>().isPlaying && animName == "Inventory_item_timemachine_pulsate")) {
				animRepeatCount = 0;
				gfx.GetComponent<Renderer>().material.color = new Color(gfx.GetComponent<Renderer>().material.color.r, gfx.GetComponent<Renderer>().material.color.g, gfx.GetComponent<Renderer>().material.color.b, 0);
			}
			// Runs even when the alpha check above failed.
			DoAction();
			return false;
		}
		DoComment();
		// The off item shows its comment and dims to 0.4, but notifies no click listener.
		if (name == "inv_time_machine_off") {
			if (gfx.GetComponent<Renderer>().material.color.a == 1) {
				gfx.GetComponent<Renderer>().material.color = new Color(gfx.GetComponent<Renderer>().material.color.r, gfx.GetComponent<Renderer>().material.color.g, gfx.GetComponent<Renderer>().material.color.b, 0.4f);
			}
			return true;
		}
		if (clickCallback != null) {
			clickCallback(name);
		}
		return true;
	}

	public override void Scroll(Vector2 fingerPos) {
		DialogController dialogController = FindObjectOfType<DialogController>();
		if (dialogController) {
			dialogController.SetActionMessage(CommentsParser.GetStaticText("use") + " " + displayName);
		}
	}

	public void Remove() {
		if (Game.DEBUG_BUILD) {
			Debug.Log("(" + GetType() + ") - " + name + ".Remove()");
		}
		// The fade-out starts from a full timeToLive, so alpha jumps to about 1 before it falls,
		// whatever its current value.
		isDying = true;
		// A console highlight once shown keeps setting the graphic's alpha; the fade-out takes it over.
		if (objHighlighting) {
			Destroy(objHighlighting);
		}
	}
	
	/// <summary>
	/// The default of -1 loops the wave until Dehighlight; in console mode the call changes
	/// nothing. The animation starts only once Update finds nothing playing.
	/// </summary>
	public void Highlight(int repeatCount = -1) {
		
		if (Game.DEBUG_BUILD) {
			Debug.Log("(" + GetType() + ") - " + name + ".Highlight()");
		}
		if (!ConsoleController.Instance || !ConsoleController.Instance.IsInConsoleMode) {
			animRepeatCount = repeatCount;
			animName = "Inventory_item_wave";
		}
	}

	public void Dehighlight() {
		if (Game.DEBUG_BUILD) {
			Debug.Log("(" + GetType() + ") - " + name + ".Dehighlight()");
		}
		if (!ConsoleController.Instance  || !ConsoleController.Instance.IsInConsoleMode) {
			animRepeatCount = 0;
		}
	}
	
	public void Rename(string newName) {
		Texture tex = null;
		tex = (Texture) Resources.Load(newName + "_" + Game.GetSelectedLanguageInfo().code);
		if (tex == null) {
			tex = (Texture) Resources.Load(newName);
		}
		gfx.GetComponent<Renderer>().material.mainTexture = tex;
		this.name = newName;
		// Reloads the comments so that later lookups use the new name.
		GetComments();
	}
	
	public void Pulsate() {
		animName = "Inventory_item_timemachine_pulsate";
		// Loops indefinitely; Select accepts time machine clicks while this animation plays.
		animRepeatCount = -1;
	}
	
	public bool IsDying() {
		return isDying;
	}
}
