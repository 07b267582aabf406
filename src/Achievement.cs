/// <summary>
/// The achievements of the Steam build. The names are the ids in the Steam client and in the "achievement"
/// command, so renaming one loses it.
/// </summary>
public enum Achievement {
	CHAP01_WORKING_FOR_THE_MAN,
	CHAP02_SUSPECT_ZERO,
	CHAP04_HOBO,
	CHAP07_DEAR_DIARY,
	CHAP08_EVIDENCE_TAMPERING,
	CHAP08_MIXOLOGY,
	CHAP09_DEJA_VU,
	CHAP09_HOST_OF_THE_AIR,
}
