// Stands in for the OneSignal push notification SDK, which can't be had here: only the calls
// PushNotificationsController makes. Each call is printed and kept in Calls; the tags set are in Tags.
using System;
using System.Collections.Generic;

public static class OneSignal
{
	public static readonly List<string> Calls = new List<string>();
	public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

	public static void RegisterForPushNotifications()
	{
		Record("RegisterForPushNotifications");
	}

	public static void SendTag(string key, string value)
	{
		Tags[key] = value;
		Record("SendTag " + key + "=" + value);
	}

	public static void DeleteTag(string key)
	{
		Tags.Remove(key);
		Record("DeleteTag " + key);
	}

	public static void PostNotification(string message, double sendAfterSeconds)
	{
		Record("PostNotification \"" + message + "\" after " + sendAfterSeconds + " s");
	}

	private static void Record(string call)
	{
		Calls.Add(call);
		Console.WriteLine("[onesignal] " + call);
	}
}
