// Stand-in for Prime31's Etcetera plug-in for Android, not the plug-in: there is no device here.
// Alerts print and wait for the host's answer (pendingAlert, answerAlert); notifications and the share
// sheet print what they are asked.
using System;

public static class EtceteraAndroid
{
	/// <summary>Host-facing, not the plug-in's: the alert waiting for an answer, or null.</summary>
	public static string pendingAlert;
	static string alertButton;

	public static void showAlert(string title, string message, string positiveButton)
	{
		alertButton = positiveButton;
		pendingAlert = title + ": " + message + " [" + positiveButton + "]";
		Console.WriteLine("[Etcetera] alert " + pendingAlert);
	}

	/// <summary>Host-facing, not the plug-in's: presses a button of the pending alert.</summary>
	public static void answerAlert(string buttonText)
	{
		if (pendingAlert == null)
		{
			Console.WriteLine("[Etcetera] no alert to answer");
			return;
		}
		if (buttonText != alertButton)
		{
			Console.WriteLine("[Etcetera] the alert has no button " + buttonText + "; its buttons: " + alertButton);
			return;
		}
		pendingAlert = null;
		Console.WriteLine("[Etcetera] alert answered " + buttonText);
		EtceteraAndroidManager.RaiseAlertButtonClicked(buttonText);
	}

	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
	{
		Console.WriteLine("[Etcetera] notification " + requestCode + " in " + secondsFromNow + " s: " + title + " - " + subtitle);
		return requestCode;
	}

	public static void cancelNotification(int notificationId)
	{
		Console.WriteLine("[Etcetera] cancel notification " + notificationId);
	}

	public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fullPathToImage)
	{
		Console.WriteLine("[Etcetera] share \"" + text + "\" with image " + fullPathToImage);
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void RaiseAlertButtonClicked(string buttonText)
	{
		if (alertButtonClickedEvent != null)
		{
			alertButtonClickedEvent(buttonText);
		}
	}
}
