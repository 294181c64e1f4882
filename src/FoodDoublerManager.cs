/*
 * Tracks a one-hour food doubler earned by watching a reward video. A successful video sets the
 * static doublerActive flag and saves the start time in PlayerPrefs. Awake reloads that time
 * through CheckDoubler. While the flag is set, Update counts down on doublerTimer, and at zero it
 * calls CheckDoubler again to switch the flag off. The popup swaps its text, sprite, colour and
 * mirroring between standard, success and fail looks.
 */
using UnityEngine;
using System;

public class FoodDoublerManager : MonoBehaviour {

	public static FoodDoublerManager activeInstance;

	public UILabel doublerTimer;

	public UILabel dialogLabel;

	public UISprite closeSprite;
	public string standardText;
	public string successText;
	public string failText;

	public string successSprite;
	public string failSprite;

	public Color successColor;
	public Color failColor;

	public float spriteXScale;

	public GameObject videoButton;

	private const int HOURS_TO_SECONDS = 3600;
	private const int DOUBLER_LIMIT = 1;
	private const string LAST_DOUBLER_TIME_SECONDS = "lastDoublerTime";

	private long lastDoublerTime;
	public static bool doublerActive = false;

	private void Awake(){
		activeInstance = this;
		CheckDoubler();
	}

	/// <summary>
	/// localScale is a Vector3 value, so it is copied, changed and written back; a negative xScale
	/// mirrors the sprite.
	/// </summary>
	private void ChangeSpriteXScale(float xScale){
		var localScale = closeSprite.transform.localScale;
		localScale.x = xScale;
		closeSprite.transform.localScale = localScale;
	}

	public void ShowPopup(){
		dialogLabel.text = standardText;
		closeSprite.spriteName = failSprite;
		closeSprite.color = failColor;
		ChangeSpriteXScale(spriteXScale);
		videoButton.SetActive(true);
	}

	public void VideoResult(bool success){

		if(success){
			doublerActive = true;
			// The time is saved in whole minutes, so a reload floors it: success at second
			// 100,000,030 saves 1,666,667 minutes, which CheckDoubler reads back as second
			// 100,000,020, ten seconds earlier.
			lastDoublerTime = CurrentTimeSeconds();
			int lastDoublerTimeMinutes = (int)(lastDoublerTime / 60);
			PlayerPrefs.SetInt(LAST_DOUBLER_TIME_SECONDS, lastDoublerTimeMinutes);

			dialogLabel.text = successText;
			closeSprite.spriteName = successSprite;
			closeSprite.color = successColor;
			ChangeSpriteXScale(-spriteXScale);
			videoButton.SetActive(false);
		}else{
			dialogLabel.text = failText;
			closeSprite.spriteName = failSprite;
			closeSprite.color = failColor;
			ChangeSpriteXScale(spriteXScale);
		}


	}

	public void ShowRewardVideo(){
		//returns a bool to say if view was completed or not
		AdManager.activeInstance.ShowFoodDoublerAd(VideoResult);

	}

	private void CheckDoubler(){
		long currentTime = CurrentTimeSeconds();
		// With nothing saved, the default 0 makes the difference the whole epoch time, so the
		// doubler starts inactive.
		long lastTime = (long)(PlayerPrefs.GetInt(LAST_DOUBLER_TIME_SECONDS, 0) * 60);
		long difference = currentTime - lastTime;

		lastDoublerTime = lastTime;
		 if(difference >= HOURS_TO_SECONDS ){
			doublerActive = false;
			doublerTimer.text = "2x Food";
		}else{
			doublerActive = true;
		}
	}

	private void Update () {
		if(doublerActive){
			// Example: 1,800 seconds after the start, timeLeft is 1,800, which gives minutes 30
			// and seconds 0.
			long timeLeft = HOURS_TO_SECONDS  - (CurrentTimeSeconds() - lastDoublerTime);
			int hours = Mathf.FloorToInt(timeLeft/HOURS_TO_SECONDS);
			int minutes = Mathf.FloorToInt(timeLeft/60);
			int seconds = Mathf.FloorToInt(timeLeft%60);
			
			// Only minutes and seconds are shown, with the whole minutes left, so a full hour reads
			// 60:00. The hours value is never displayed.
			string msg = string.Format ("{0:00}:{1:00}",
			                            minutes, seconds
			                            );
			doublerTimer.text = msg;

			// At zero or below, CheckDoubler finds a difference of at least an hour, clears
			// doublerActive and resets the label, which ends this countdown.
			if(timeLeft <= 0){
				timeLeft = 0;
				CheckDoubler();
			}
		}
	}

	public readonly static DateTime Jan1st1970 = new DateTime
		(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static long CurrentTimeMillis(){
		return (long) (DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
	}

	public static long CurrentTimeSeconds(){
		return CurrentTimeMillis() / 1000;
	}

	public static int CurrentTimeMinutes(){
		return (int)(CurrentTimeSeconds() / 60);
	}

	public static int CurrentTimeHours(){
		return CurrentTimeMinutes() / 60;
	}
}
