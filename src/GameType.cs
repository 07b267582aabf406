using UnityEngine;

/// <summary>Enumeration to define game release types</summary>
public enum GameType {
	/// <summary>
	/// Ordinals start at zero, so an unset field defaults to EPISODIC.
	/// </summary>
	EPISODIC,
	FULL_GAME,
}
