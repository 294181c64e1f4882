/*
 * Plays the attached colour tween forward on listed show events and back on hide events, with an
 * optional automatic fade back.
 */
using System.Collections;
using UnityEngine;

public class ColorTweenOnEvent : MonoBehaviour {

	public bool inOut;
	public int[] showEvents;
	public int[] hideEvents;
	private TweenColor tweener;

	private void Start() {
		tweener = GetComponent<TweenColor>();
		if (tweener == null) {
			throw new UnityException("Class needs type of UITweener attached");
		}
		EventDispatcher<int>.AddReceiver(IntegerListener);
	}

	private void IntegerListener(int data, int context) {
		ShowHide(context);
	}

	private void ShowHide(int context) {
		// Show events are checked first, so a context in both lists only shows.
		for (int i = 0; i < showEvents.Length; i++) {
			if (context == showEvents[i]) {
				// Clears the 0.4 s delay TweenFinished may have left, so showing starts at once.
				tweener.delay = 0;
				tweener.Reset();
				tweener.Play(true);
				return;
			}
		}
		for (int i = 0; i < hideEvents.Length; i++) {
			if (context == hideEvents[i]) {
				StopAllCoroutines();
				tweener.Play(false);
				return;
			}
		}
	}

	public void TweenFinished() {
		if (inOut) {
			tweener.delay = 0.4f;
			tweener.Play(false);
		}
	}

	IEnumerator Delay() {
		yield return new WaitForSeconds(0.4f);
		tweener.Play(false);
		Debug.Log("Fade");
	}
}
