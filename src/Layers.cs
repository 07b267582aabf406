/// <summary>
/// Values are explicit, so reordering members changes no member's number.
/// </summary>
public enum Layers {
	PAST = 8,
	FUTURE = 9,
	DEFAULT = 0,
	MIRROR_PAST = 12,
	MIRROR_FUTURE = 13,
}
