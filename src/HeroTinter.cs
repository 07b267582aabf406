using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Tints the listed materials from the hero's x position, blending between markers; marker values
/// can be overridden from saved preferences on wake.
/// </summary>
public class HeroTinter : ClickableObject {
	public enum CurveType {
		SLOW,
		FAST
	}
	
	[System.Serializable]
	public class Marker {
		/// <summary>
		/// An empty name means the marker is never loaded from preferences.
		/// </summary>
		public string name; // used as key for the saved preferences
		public Color color = Color.white;
		public float xPosition;
		public CurveType curveType = HeroTinter.CurveType.SLOW;
		public float curvePower = 1.0f;
	}
	[SerializeField] private List<Material> materialsToDim;
	/// <summary>
	/// Markers must be ordered by descending xPosition: index 0 is the rightmost, the last is the
	/// leftmost.
	/// </summary>
	[SerializeField] private List<Marker> markers;
	
	const string PREFS_COLOR_PREFIX = "markerColor_";
	/// <summary>
	/// Each value has a prefix of its own, so position, curve type and curve power are saved under
	/// separate keys.
	/// </summary>
	const string PREFS_POSITION_PREFIX = "markerPosition_";
	const string PREFS_CURVETYPE_PREFIX = "markerCurveType_";
	const string PREFS_CURVEPOWER_PREFIX = "markerCurvePower_";
	
	private bool shouldCalculateColor = false;
	private float heroPos; // x
	private float zonePos; // x
	private Color tintColor;
	private Marker leftMarker;
	private Marker rightMarker;
	private Transform heroTR; 
	private WarpController.GameTime lastGameTime;
	private WarpController.GameTime currentGameTime;

	/// <summary>
	/// The value is saved even when no marker has this name; the in-memory marker only changes if
	/// found.
	/// </summary>
	public void SetMarkerColor(string markerName, Color newColor, bool saveToPrefs = true) {
		if (saveToPrefs) {
			PersistentData.SetColor(PREFS_COLOR_PREFIX + markerName, newColor);
		}
		int index = GetMarkerIndex(markerName);
		if (IsMarkerIndexValid(index)) {
			markers[index].color = newColor;
		}
	}
	
	public void SetMarkerPosition(string markerName, float newXPosition, bool saveToPrefs = true) {
		if (saveToPrefs) {
			PersistentData.SetFloat(PREFS_POSITION_PREFIX + markerName, newXPosition);
		}
		int index = GetMarkerIndex(markerName);
		if (IsMarkerIndexValid(index)) {
			markers[index].xPosition = newXPosition;
		}
	}
	
	public void SetMarkerCurve(string markerName, HeroTinter.CurveType newCurvetype, float newCurvePower, bool saveToPrefs = true) {
		if (saveToPrefs) {
			PersistentData.SetInt(PREFS_CURVETYPE_PREFIX + markerName, (int) newCurvetype);
			PersistentData.SetFloat(PREFS_CURVEPOWER_PREFIX + markerName, newCurvePower);
		}
		int index = GetMarkerIndex(markerName);
		if (IsMarkerIndexValid(index)) {
			markers[index].curveType = newCurvetype;
			markers[index].curvePower = newCurvePower;
		}
	}
	
	private bool IsMarkerIndexValid(int index) {
		if (index < 0 || index >= markers.Count) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Returns the first match, or -1 when none; duplicate names leave later markers unreachable
	/// here.
	/// </summary>
	private int GetMarkerIndex(string markerName) {
		for (int i = 0; i < markers.Count; i++) {
			if (markers[i].name == markerName) {
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// A game-time change resets the tint to white and skips one frame of calculation.
	/// </summary>
	private bool NeedToCalculateColor() {
		if (markers.Count == 0) {
			return false;
		}
		// We changed to another time machine
		if (lastGameTime != currentGameTime) {
			SetColor(Color.white);
			return false;
		}
		// Object exists in only one time dimension
		if (!inBothGameTimes) {
			// We are not in the object's time
			if ((currentGameTime != WarpController.GameTime.PAST && inPast) || (currentGameTime != WarpController.GameTime.FUTURE && inFuture)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Beyond either end of the marker range, or on the last marker, the end marker's colour is used
	/// unchanged.
	/// </summary>
	private Color CalculateColor(float xPosToCompare) {
		// First check if there is even any color to calculate
		// Range
		if (xPosToCompare > markers[0].xPosition) {
			return markers[0].color;
		}
		if (xPosToCompare <= markers[markers.Count - 1].xPosition) {
			return markers[markers.Count - 1].color;
		}
		
		// We know the color is somewhere between two markers. Which ones?
		for (int i = 0; i < markers.Count; i++) {
			// The first marker left of the position pairs with its predecessor; i is never 0 here
			// because position 0 was already handled above.
			if (xPosToCompare > markers[i].xPosition) {
				leftMarker = markers[i - 1];
				rightMarker = markers[i];
				break;
			}
		}
		// Calculates a value between 0 and 1
		float interpolationValue = CalculateInterpolationValue(xPosToCompare, leftMarker.xPosition, rightMarker.xPosition, leftMarker.curveType, leftMarker.curvePower);
		
		// Lerps between the colors of the two markers
		return Color.Lerp(leftMarker.color, rightMarker.color, interpolationValue);
	}

	private float CalculateInterpolationValue(float xPosToCompare, float leftMarkerPos, float rightMarkerPos, CurveType curveType, float curvePower) {
		// Get the length between the markers and convert to range 0-1
		float ratio = ((xPosToCompare - rightMarkerPos) / (leftMarkerPos - rightMarkerPos));

		// Handle curvetype and curvepower
		float finalInterpolationValue = 0.0f;
		switch (curveType) {
			case CurveType.FAST:
				// FAST with power 2 and ratio 0.75 gives 1 - 0.5625 = 0.4375.
				finalInterpolationValue = 1.0f - Mathf.Pow(ratio, curvePower);
				break;
			case CurveType.SLOW:
				// SLOW with power 2 and ratio 0.75 gives 0.0625; power 1 makes both curves linear.
				finalInterpolationValue = Mathf.Pow(1.0f - ratio, curvePower);
				break;
			default:
				break;
		}
		
		return finalInterpolationValue;
	}
	
	private void SetColor(Color c) {
		foreach (Material m in materialsToDim) {
			m.color = c;
		}
	}

	protected override void Awake() {
		base.Awake();
		type = ClickableObject.ClickableType.trigger;
		
		// Without materials the object is deactivated, so Update never runs.
		if (materialsToDim.Count == 0) {
			Debug.LogError(this.GetType() + " - Error: No Material assigned.");
			this.gameObject.SetActive(false);
		}
		
		// Get saved preferences
		foreach (Marker marker in markers) {
			// A marker may not have a name if we don't want to save any preferences regarding color, position etc (e.g. if we just have a static marker)
			if (marker.name == string.Empty) {
				continue;
			}
			// Get color
			if (PersistentData.HasColor(PREFS_COLOR_PREFIX + marker.name)) {
				marker.color = PersistentData.GetColor(PREFS_COLOR_PREFIX + marker.name);
			}
			// Get position
			if (PersistentData.HasKey(PREFS_POSITION_PREFIX + marker.name)) {
				marker.xPosition = PersistentData.GetFloat(PREFS_POSITION_PREFIX + marker.name);
			}
			// Get curve
			if (PersistentData.HasKey(PREFS_CURVETYPE_PREFIX + marker.name)) {
				marker.curveType = (CurveType) PersistentData.GetInt(PREFS_CURVETYPE_PREFIX + marker.name);
			}
			// Get curvepower
			if (PersistentData.HasKey(PREFS_CURVEPOWER_PREFIX + marker.name)) {
				marker.curvePower = PersistentData.GetFloat(PREFS_CURVEPOWER_PREFIX + marker.name);
			}
		}
	}

	public override void OnDestroy() {
		base.OnDestroy();
		heroTR = null;
		warp = null;
		// Shared materials would otherwise keep the last tint after this object goes away.
		SetColor(Color.white);
	}

	protected override void Start() {
		base.Start();
		// By layer: visible in both times, in the past only or in the future only.
		inBothGameTimes = gameObject.layer == (int)DetailLevel.Mask.Both;
		inPast = gameObject.layer == (int)DetailLevel.Mask.GamePast;
		inFuture = gameObject.layer == (int)DetailLevel.Mask.GameFuture;
	}

	protected override void Update() {
		base.Update();
		
		if (disabled) { return; }
		
		// If no Error: Initialize refs
		if (warp == null) {
			if (Camera.main == null) { return; }
			warp = Camera.main.GetComponent<WarpController>();
			if (warp == null) { return; }
			lastGameTime = warp.GetGameTime();
		}
		if (heroTR == null) {
			GameObject temp = GameObject.Find("hero");
			if (temp) {
				heroTR = temp.transform;
			} else {
				return;
			}
		}
		currentGameTime = warp.GetGameTime();
		shouldCalculateColor = NeedToCalculateColor();
		// Stored after the check so the next frame compares against this frame's time.
		lastGameTime = currentGameTime;
		
		if (shouldCalculateColor) {
			tintColor = CalculateColor(heroTR.position.x);
			SetColor(tintColor);
		}
	}

	public override bool Select() {
		DoComment();
		return false;
	}

	public override void DoAction() {
		string action = comments.GetAction(name, "none");
		ExecuteCommands(action);
	}
}
