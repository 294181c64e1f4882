/*
 * Shows the whole days since the last game over on incidentText and schedules Android reminder
 * notifications while the app is away. GameOver stores the current epoch hour in PlayerPrefs, and
 * CheckIncident turns the hours since then into days. Pausing or destroying the component
 * schedules four memos at 24, 72, 168 and 720 hours. Resuming cancels them by their request codes
 * and refreshes the count.
 */
using UnityEngine;
using System;

public class ReminderManager : MonoBehaviour {

	private const int DAY_1 = 24;
	private const int DAY_3 = 72;
	private const int DAY_7 = 168;
	private const int DAY_30 = 720;
	private const int DAY_NEVER = 1337;
	private const int HOURS_TO_SECONDS = 3600;
	private const string CURRENT_LENGTH = "currentLengthKey";
	private const string LAST_BREAKOUT = "lastBreakout";
	private const int REQUEST_CODE_1 = 1337;
	private const int REQUEST_CODE_2 = 1338;
	private const int REQUEST_CODE_3 = 1339;
	private const int REQUEST_CODE_4 = 1340;
	private const string CHECK_REGISTER = "checkRegister";
	private const string NOTIFICATIONS_KEY = "Notifications";

	public static ReminderManager activeInstance;

	public TextMesh incidentText;

	public readonly static DateTime Jan1st1970 = new DateTime
		(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private void Awake(){
		activeInstance = this;
		CheckIncident();
	}

	public void CheckRegisterIOS(){
	}

	private void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus){
			SetReminder();
		}else{
			CheckIncident();
			ClearReminder();
		}
	}
	
	private void OnDestroy(){
		SetReminder();
	}

	/// <summary>
	/// Any length not listed gets the calm default line.
	/// </summary>
	private string GetDaysText(int length){
		switch(length){
		case DAY_1:
			return ("The lab has been accident free for 24 hours!");
		case DAY_3:
			return ("72 hours without major incident");
		case DAY_7:
			return ("Blurg has been contained for 168 hours");
		case DAY_30:
			return ("It has 720 hours since Blurg last escaped");
		default:
			return ("Nothing to report, all is calm");
		}
	}

	public void GameOver(){
		PlayerPrefs.SetInt(LAST_BREAKOUT, CurrentTimeHours());
		CheckIncident();
	}

	private void CheckIncident(){
		int currentTime = CurrentTimeHours();
		// With no saved value, the default is 26 hours ago, so a first run shows 1: 26 / 24 =
		// 1.08, floored.
		int lastTime = PlayerPrefs.GetInt(LAST_BREAKOUT, CurrentTimeHours() - 26);
		float difference = (currentTime - lastTime);
		int daysCount = Mathf.FloorToInt(difference/24f);

		incidentText.text = daysCount.ToString();
	}

	public static long CurrentTimeMillis(){
		return (long) (DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
	}

	public static long CurrentTimeSeconds(){
		return CurrentTimeMillis() / 1000;
	}

	public static int CurrentTimeMinutes(){
		return (int)(CurrentTimeSeconds() / 60);
	}

	/// <summary>
	/// Example: 7,200,000 epoch seconds is 120,000 minutes and 2,000 hours; each step divides with
	/// integer truncation.
	/// </summary>
	public static int CurrentTimeHours(){
		return CurrentTimeMinutes() / 60;
	}

	private void SetReminder(){

		// Memos are scheduled only while the Notifications GamePrefs value is 0, which is also its
		// default.
		if(GamePrefs.GetInt(NOTIFICATIONS_KEY, 0) == 0){

			string title = "Lab memo";
			string message = GetDaysText(DAY_1);
			
			// The delay is the hour count times 3600, so the first memo comes 86,400 seconds
			// later. Each request code matches one that ClearReminder cancels.
			EtceteraAndroid.scheduleNotification(HOURS_TO_SECONDS*DAY_1, title, message, message, string.Empty, REQUEST_CODE_1);


			message = GetDaysText(DAY_3);
			EtceteraAndroid.scheduleNotification(HOURS_TO_SECONDS*DAY_3, title, message, message, string.Empty, REQUEST_CODE_2);
			
			
			message = GetDaysText(DAY_7);
			EtceteraAndroid.scheduleNotification(HOURS_TO_SECONDS*DAY_7, title, message, message, string.Empty, REQUEST_CODE_3);
			
			
			message = GetDaysText(DAY_30);
			EtceteraAndroid.scheduleNotification(HOURS_TO_SECONDS*DAY_30, title, message, message, string.Empty, REQUEST_CODE_4);
	}
	}
	
	private void ClearReminder(){
		EtceteraAndroid.cancelNotification(REQUEST_CODE_1);
		EtceteraAndroid.cancelNotification(REQUEST_CODE_2);
		EtceteraAndroid.cancelNotification(REQUEST_CODE_3);
		EtceteraAndroid.cancelNotification(REQUEST_CODE_4);
	}
}
