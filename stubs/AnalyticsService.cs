// Stands in for the analytics service (sessions and events), which can't be had here.
// It prints what it receives and keeps it, in order, in Received for a test to read.
using System;
using System.Collections.Generic;

public static class AnalyticsService
{
	public static readonly List<string> Received = new List<string>();

	public static void StartSession(string apiKey)
	{
		Record("session start" + (string.IsNullOrEmpty(apiKey) ? string.Empty : " (key " + apiKey + ")"));
	}

	public static void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in parameters)
		{
			pairs.Add(pair.Key + "=" + pair.Value);
		}
		Record("event " + eventName + " {" + string.Join(", ", pairs) + "}");
	}

	private static void Record(string line)
	{
		Received.Add(line);
		Console.WriteLine("[analytics] " + line);
	}
}
