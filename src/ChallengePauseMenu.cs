/*
 * Fills the pause menu's challenge rows from ChallengeManager's list, once in Start and again when
 * the GUI bool event channel calls the public overload.
 */
using UnityEngine;

[RequireComponent(typeof(TweenPosition))]
public class ChallengePauseMenu : MonoBehaviour {
	public ChallengeManager challengeManager;

	/// <summary>
	/// These are parallel arrays indexed by challenge position, and each needs at least as many
	/// entries as the challenge list.
	/// </summary>
	public UISprite[] challengeSprites;
	public UILabel[] challengeLabels;
	public UILabel[] challengeRewards;
	public GameObject[] ticks;
	public GameObject[] crosses;

	void Start () {
		GUIEventDispatcher<bool>.AddReceiver(new GUIEventListener<bool>(UpdateChallenges));
		
		UpdateChallenges();
	}

	void UpdateChallenges () {
		ChallengeContainer[] challenges = challengeManager.GetChallengeList();
		
		for (int c = 0; c < challenges.Length; c++) {
			// A challenge whose id equals the failed marker gets an invisible icon and label.
			challengeSprites[c].alpha = challenges[c].id == ChallengeManager.CHALLENGE_CONTAINER_FAILED ? 0 : 1;
			challengeLabels[c].alpha = challenges[c].id == ChallengeManager.CHALLENGE_CONTAINER_FAILED ? 0 : 1;
		
			challengeSprites[c].spriteName = challenges[c].icon;
			challengeRewards[c].text = challenges[c].reward.ToString();
			
			
			// remaining picks the row state: 0 shows only the text, the failed marker shows a
			// cross, and the success marker shows a tick.
			if (challenges[c].remaining == 0) {
				challengeLabels[c].text = challenges[c].text;
				crosses[c].SetActive(false);
				ticks[c].SetActive(false);
			} else if (challenges[c].remaining == ChallengeManager.CHALLENGE_CONTAINER_FAILED) {
				challengeLabels[c].text = challenges[c].text;
				crosses[c].SetActive(true);
				ticks[c].SetActive(false);
			} else if (challenges[c].remaining == ChallengeManager.CHALLENGE_CONTAINER_SUCCESS) {
				challengeLabels[c].text = challenges[c].text;
				ticks[c].SetActive(true);
				crosses[c].SetActive(false);
			} else {
				crosses[c].SetActive(false);
				ticks[c].SetActive(false);
				// Any other count is floored and appended, so text "Collect" with remaining 3.7
				// reads "Collect. 3 to go".
				challengeLabels[c].text = challenges[c].text + ". " + Mathf.FloorToInt(challenges[c].remaining) + " to go";
			}
		}
	}
	
	public void UpdateChallenges(bool data, GUIEvent context) {
		// Only Pause_Round and HidePause events refresh the rows. All other GUI events are ignored.
		if (context == GUIEvent.Pause_Round || context == GUIEvent.HidePause) {
			UpdateChallenges();
		}
	}
}
