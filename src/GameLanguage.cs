/// <summary>
/// Languages are numbered implicitly from zero, so inserting members shifts later values.
/// </summary>
public enum GameLanguage {
	ENGLISH,
	GERMAN,
	BRAZILIAN,
	JAPANESE,
	TURKISH,
	SPANISH,
	RUSSIAN,
	UKRANIAN,
	ITALIAN,
	CATALAN,
	PORTUGUESE,
	FRENCH,
	CHINESE,
	FARSI,
	DUTCH,
	TAIWANESE,
	POLISH,
}
