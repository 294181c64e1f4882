/*
 * Slides in a banner with a challenge's text and icon on each challenge update, and slides it back
 * DELAY_TIME seconds after TweenFinished runs.
 */
using System.Collections;
using UnityEngine;

public class ChallengeComplete : MonoBehaviour {
	
	private const float DELAY_TIME = 1.5f;
	
	public UILabel label;
	public UISprite sprite;
	public TweenPosition tweenPosition;
	private bool played;
	
	private void Start() {
		EventDispatcher<ChallengeContainer>.AddReceiver(OnChallengeComplete);
	}

	private void OnChallengeComplete(ChallengeContainer container, int context) {
		if (context == EventList.UPDATE_CHALLENGE) {
			label.text = container.text;
			sprite.spriteName = container.icon;
			played = false;
			tweenPosition.Play(true);
		}
	}

	private void TweenFinished() {
		// played is set once the slide-out starts, so a finish after sliding out starts no second
		// delay.
		if (!played) {
			StartCoroutine(Delay());
		}
	}

	IEnumerator Delay() {
		yield return new WaitForSeconds(DELAY_TIME);
		tweenPosition.Play(false);
		played = true;
	}
}
