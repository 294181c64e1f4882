/*
 * Shows one completed challenge at a time and queues the rest. The tween's finish callback is
 * switched by method name: the slide-in ends in StartWait, which runs Wait for popupTime seconds
 * of scaled time before sliding out, and the slide-out ends in Finished, which clears busy. Update
 * then hands the oldest queued challenge back to ChallengeCompleted, one per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TweenPosition))]
public class ChallengePopup : MonoBehaviour {

	private const string waitFunction = "Wait";
	private const string startWaitFunction = "StartWait";
	private const string finishedFunction = "Finished";

	private TweenPosition positionTween;
	private bool busy;

	public UILabel label;
	public UISprite sprite;
	public float popupTime = 1f;

	private List<ChallengeContainer> queue =new List<ChallengeContainer>();

	private void Start() {
		EventDispatcher<ChallengeContainer>.AddReceiver(ChallengeCompleted);
		positionTween = GetComponent<TweenPosition>();
	}

	public void ChallengeCompleted(ChallengeContainer challenge, int context) {
		if (context == EventList.UPDATE_CHALLENGE && challenge.complete) {
			if (!busy) {
				busy = true;
				label.text = challenge.text;
				sprite.spriteName = challenge.icon;
				positionTween.Reset();
				positionTween.callWhenFinished = startWaitFunction;
				positionTween.Play(true);
			} else {
				queue.Add(challenge);
			}
		}
	}
	
	public void StartWait() {
		StartCoroutine(waitFunction);
	}

	public IEnumerator Wait() {
		float currentTime = 0;
		while (currentTime < popupTime) {
			currentTime += Time.deltaTime;
			yield return null;
		}
		positionTween.callWhenFinished = finishedFunction;
		positionTween.Play(false);
	}

	public void Finished() {
		positionTween.callWhenFinished = null;
		busy = false;
	}

	private void Update() {
		if (!busy && queue.Count > 0) {
			// busy is false here, so the challenge is shown at once; entries whose complete flag
			// has since cleared are dropped.
			ChallengeCompleted(queue[0], EventList.UPDATE_CHALLENGE);
			queue.RemoveAt(0);
		}
	}
}
