/*
 * Runs a four-second continue offer once ShowContinue arrives. Display resets the timer and fill,
 * and Update drains the fill until timeout posts EndContine false. A continue is bought with 500
 * main currency, topped up from the round's collected currency, by a reward video, or by an in-app
 * purchase made while the not-enough prompt has the timer paused; each success posts EndContine
 * true. paused freezes the countdown while a video or prompt is open.
 */
using UnityEngine;

public class ContinueButton : MonoBehaviour {
	
	public UIFilledSprite filledSprite;
	public UILabel foodLabel;
	public Collider videoCollider;
	public Collider foodCollider;

	private bool isActive;
	
	private bool paused;

	private float timer;

	// Use this for initialization
	void Awake () {
		GUIEventDispatcher<bool>.AddReceiver(GUIBoolListener);
		GUIEventDispatcher<int>.AddReceiver(GUIIntegerListener);
	}

	private void GUIIntegerListener(int data, GUIEvent context) {
		if (context == GUIEvent.MainCurrency_IAPBought && paused && isActive) {
			PlayerProfile.UseMainCurrency(500);
			GUIEventDispatcher<bool>.Post(true, GUIEvent.EndContine);
			isActive = false;
			Invoke("ClearProgress", 1f);
		}
	}

	private void ClearProgress() {
		GUIEventDispatcher<string>.Post(string.Empty, GUIEvent.ClearProgress);
	}

	private void GUIBoolListener(bool data, GUIEvent context) {
		if (context == GUIEvent.ShowContinue) {
			Display();
		} else if (context == GUIEvent.DialogNo) {
			paused = false;
		}
	}

	private void Display() {
		videoCollider.enabled = true;
		foodCollider.enabled = true;
		paused = false;
		isActive = true;
		timer = 0;
		filledSprite.fillAmount = 1;
		// Shows what the player could spend: profile currency plus currency collected this round.
		foodLabel.text = (PlayerProfile.GetMainCurrency() + RoundManager.currencyCollected).ToString();
	}
	
	// Update is called once per frame
	void Update () {
		if (isActive && !paused) {
			timer += Time.deltaTime;
			if (timer >= 4f) {
				GUIEventDispatcher<bool>.Post(false, GUIEvent.EndContine);
				isActive = false;
				videoCollider.enabled = false;
				foodCollider.enabled = false;
			} else {
				// After 1 s the fill is 1 - 1/4 = 0.75.
				filledSprite.fillAmount = 1 - (timer / 4f);
			}
		}
	}

	public void WatchContinueVideo() {
		paused = true;

		AdManager.activeInstance.ShowContinueAd(RewardAdVideoResult);
	}

	public void CancelContinue() {
		GUIEventDispatcher<bool>.Post(false, GUIEvent.EndContine);
		isActive = false;
		videoCollider.enabled = false;
		foodCollider.enabled = false;
	}

	private void RewardAdVideoResult(bool success) {
		// On a failed or skipped video the countdown resumes where it stopped.
		paused = false;
		if (success) {
			GUIEventDispatcher<bool>.Post(true, GUIEvent.EndContine);
			isActive = false;
			videoCollider.enabled = false;
			foodCollider.enabled = false;
		}
	}

	private void OnClick() {
		if (isActive) {
			int mainCurrency = PlayerProfile.GetMainCurrency();
			if (mainCurrency >= 500 && PlayerProfile.UseMainCurrency(500)) {
				GUIEventDispatcher<bool>.Post(true, GUIEvent.EndContine);
				isActive = false;
				videoCollider.enabled = false;
				foodCollider.enabled = false;
			} else if (mainCurrency + RoundManager.currencyCollected >= 500) {
				// With 300 held and 400 collected, the profile is emptied and collected drops by
				// 200 to 200.
				PlayerProfile.UseMainCurrency(mainCurrency);
				RoundManager.currencyCollected -= 500 - mainCurrency;
				GUIEventDispatcher<bool>.Post(true, GUIEvent.EndContine);
				isActive = false;
				videoCollider.enabled = false;
				foodCollider.enabled = false;
			} else {
				// The price goes to the shortfall prompt, and the timer stays paused until a
				// purchase or DialogNo.
				GUIEventDispatcher<int>.Post(500, GUIEvent.NotEnoughMainCurrency);
				GUIEventDispatcher<bool>.Post(false, GUIEvent.NotEnoughMainCurrency);
				paused = true;
			}
		}
	}
}
