/// <summary>
/// How the chapters are chosen: per episode on mobile, one list on PC, both episodes merged, or on TV.
/// </summary>
public enum ChapterSelectionType {
	MOBILE,
	PC,
	MERGED,
	TV,
}
