/*
 * Mirrors the active challenges' remaining counts into labels, ticks and crosses. SetActive keeps
 * the caller's containers and resets each slot; Update then polls every frame and redraws a slot
 * only when its remaining value changes.
 */
using UnityEngine;

public class ChallengeTracking : MonoBehaviour {

	public UILabel[] challengeLabels;
	public UISprite[] challengeIcons;
	public GameObject[] ticks;
	public GameObject[] crosses;
	private ChallengeContainer[] activeChallenges;
	private float[] previousRemaining;

	private bool isActive;
	
	// Use this for initialization
	void Start () {
		// SetActive must come after Start and pass no more challenges than this size or the UI
		// arrays hold.
		previousRemaining = new float[ChallengeManager.ACTIVE_CHALLENGE_COUNT];
	}

	public void SetActive(ChallengeContainer[] activeChallenges) {
		this.activeChallenges = activeChallenges;
		for (int i = 0; i < activeChallenges.Length; i++) {
			// A sentinel that makes the next Update redraw the slot, unless remaining already
			// equals it.
			previousRemaining[i] = -3f;
			challengeLabels[i].text = activeChallenges[i].remaining.ToString();
			challengeIcons[i].spriteName = activeChallenges[i].icon;
			ticks[i].SetActive(false);
			crosses[i].SetActive(false);
		}
		isActive = true;
	}
	
	public void SetInActive() {
		isActive = false;
	}

	// Update is called once per frame
	void Update() {
		if (isActive) {
			for (int i = 0; i < activeChallenges.Length; i++) {
				if (previousRemaining[i] != activeChallenges[i].remaining) {
					previousRemaining[i] = activeChallenges[i].remaining;
					if (previousRemaining[i] == ChallengeManager.CHALLENGE_CONTAINER_FAILED) {
						crosses[i].SetActive(true);
						challengeLabels[i].text = string.Empty;
					} else if (previousRemaining[i] == ChallengeManager.CHALLENGE_CONTAINER_SUCCESS) {
						ticks[i].SetActive(true);
						challengeLabels[i].text = string.Empty;
					} else if (previousRemaining[i] == 0) {
						challengeLabels[i].text = string.Empty;
					} else {
						// Fractional counts are floored, so 2.7 displays as "2".
						challengeLabels[i].text = Mathf.FloorToInt(previousRemaining[i]).ToString();
					}
				}
			}
		}
	}
}
