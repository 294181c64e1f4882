/*
 * Labels the round's game-over grace period each frame from RoundManager's counters: a countdown
 * while it runs, a fixed line once it expires with the round over, and "Saved It!!" for
 * savedItTime seconds when the counter returns to zero after counting.
 */
using UnityEngine;

[RequireComponent (typeof (UILabel))]
public class GameOverGrace : MonoBehaviour {
	private UILabel label;
	private float savedItCounter;
	private bool queueSavedIt;
	private float savedItTime = 2;
	// Use this for initialization
	void Start()
	{
		label = GetComponent<UILabel>();
		GUIEventDispatcher<int>.AddReceiver(OnRoundOver);
	}

	void OnDestroy()
	{
		GUIEventDispatcher<int>.RemoveReceiver(OnRoundOver);
	}

	void Update()
	{
		if (RoundManager.gameOverGraceCounter >= RoundManager.gameOverGraceTime && RoundManager.IsRoundOver()) {
			label.text = "WompWomp :(";
		} else if (RoundManager.gameOverGraceCounter > 0) {
			// The cast truncates, so 3 s of grace with 0.4 s used shows 2.
			label.text = "Game Over in " + (int) (RoundManager.gameOverGraceTime - RoundManager.gameOverGraceCounter);
			queueSavedIt = true;
		} else if (queueSavedIt) {
			savedItCounter += Time.deltaTime;
			label.text = "Saved It!!";
			if (savedItCounter > savedItTime) {
				queueSavedIt = false;
				savedItCounter = 0;
			}
		} else {
			label.text = string.Empty;
		}
	}

	private void OnRoundOver(int data, GUIEvent context) {
		if (context == GUIEvent.Blurg_Caught) {
			label.text = string.Empty;
		}
	}
}
