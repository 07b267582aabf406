/// <summary>
/// Directions the stick moves the highlight between menu buttons.
/// </summary>
public enum ConsoleDirections {
	UP,
	DOWN,
	LEFT,
	RIGHT,
}

/// <summary>
/// Which way the stick walks the hero; STOP while it is centred.
/// </summary>
public enum ConsoleWalkDirection {
	LEFT,
	RIGHT,
	STOP,
}

/// <summary>
/// How far from the hero an object is highlighted in console mode; NEVER keeps it out of console mode. The
/// distances themselves are ConsoleController's table.
/// </summary>
public enum ConsoleHighlightDistances {
	NEVER,
	SHORT,
	MEDIUM,
	LONG,
	VERY_LONG,
}
