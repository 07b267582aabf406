/// <summary>
/// Members are numbered implicitly from zero; inserting one renumbers every later member.
/// </summary>
public enum VersionType {
	AMAZON,
	ANDROID,
	BLACKBERRY,
	IOS,
	PC,
	WP8_STORE,
	WP8_PHONE,
	XBOX,
	PLAYSTATION,
	OUYA,
	SABACELL_MYKET,
	SABACELL_BAZAAR,
	THUMBSTAR,
	APPLE_TV,
	ONEPLAY,
	NINPLAY,
	ANDROID_HATCH,
	CHINESE_IOS,
	TAIWAINESE_IOS,
	SE_ASIA,
	SOLRONIA,
}
