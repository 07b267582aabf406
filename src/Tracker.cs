using System.Collections.Generic;

/// <summary>
/// Hands the analytics session and each event on to the analytics service. An event is sent under its
/// category, with the name and value as its one parameter (e.g. "click" with name = "level.object").
/// </summary>
public static class Tracker
{
	public static void StartSession()
	{
		// The PC build has no analytics key; the session is still started so events are counted.
		AnalyticsService.StartSession(Game.FLURRY_KEY ?? string.Empty);
	}

	public static void LogEvent(string category, string name, string value)
	{
		AnalyticsService.LogEvent(category, new Dictionary<string, string>() { { name, value } });
	}
}
