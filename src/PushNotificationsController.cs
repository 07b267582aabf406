using UnityEngine;

/// <summary>
/// Asks the player to allow push notifications when certain levels load.
/// </summary>
public class PushNotificationsController : MonoBehaviour 
{
	// members

	protected const float CHECK_PURCHASE_STATUS_WAIT_TIME = 20.0f;		// (sec) after a level loads, we will wait this amount of time before checking the purchase status

	protected const string APP_ID = "YOUR_ONESIGNAL_APP_ID";
	protected const string GOOGLE_PROJECT_NUMBER = "YOUR_GOOGLE_PROJECT_NUMBER";		// this needs to be changed to the google project number of the new AppID if it is set

	protected const string PURCHASED_EP2 = "purchased:ep2";
	protected const string TRUE_STRING = "true";
	protected const string FALSE_STRING = "false";

	// methods

	/// <summary>
	/// Checks the name of the level and decides wether to ask the player to register to receive Push Notifications or not
	/// </summary>
	/// <param name="levelName">Level name.</param>
	public static void CheckLevelForRegistering(string levelName)
	{
		// Only these two level names trigger the request; any other name does nothing.
		if(levelName == "031_police_station_backyard" || levelName == "061_riverbed")
		{
			if (Game.DEBUG_BUILD) {
				Debug.Log("(PushNotificationsController) - Asking the user to allow us to send him Push Notification");
			}
			
			RegisterForPushNotifications();
		}
	}

	/// <summary>
	/// Sends the tag.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SendTag(string key, string value)
	{
		OneSignal.SendTag(key, value);
	}

	/// <summary>
	/// Sends the tag.
	/// </summary>
	/// <param name="key">Key.</param>
	public static void SendTag(string key)
	{
		// A tag without a value is sent as set.
		SendTag(key, TRUE_STRING);
	}

	/// <summary>
	/// Sends the purchase status of the player who has purchased or has not purchased
	/// </summary>
	public static void SendPurchaseStatus(bool hasPurchased)
	{
		SendTag(PURCHASED_EP2, hasPurchased ? TRUE_STRING : FALSE_STRING);
	}

	/// <summary>
	/// Deletes the tag.
	/// </summary>
	/// <param name="key">Key.</param>
	public static void DeleteTag(string key)
	{
		OneSignal.DeleteTag(key);
	}

	/// <summary>
	/// Registers for push notifications. True means that the user has accepted and false means that the user has declined
	/// </summary>
	public static void RegisterForPushNotifications()
	{
		// we need the try-catch block to prevent crashes on unsupported platform
		try
		{
            // Any exception is swallowed here, so a failed request never reaches the caller and is
            // only logged in debug builds.
            OneSignal.RegisterForPushNotifications();
		}
		catch
		{
			if (Game.DEBUG_BUILD) 
			{
				Debug.Log ("(PushNotificationsController) - RegisterForPushNotifications() failed!");
			}
		}
	}

	/// <summary>
	/// Posts the notification with a particular message. The message is displayed after a certain amount of time
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="sendAfterSeconds">Send after seconds.</param>
	public static void PostNotification(string message, double sendAfterSeconds)
	{
		OneSignal.PostNotification(message, sendAfterSeconds);
	}

} // ~ PushNotificationsController end
