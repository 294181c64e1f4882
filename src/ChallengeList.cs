/*
 * Fills a three-slot challenge panel when a challenge array arrives with the starting-area
 * context, and ignores arrays sent with any other context.
 */
using UnityEngine;

[RequireComponent(typeof(TweenPosition))]
public class ChallengeList : MonoBehaviour {
	
	public UISprite[] challengeSprites;//The 3 sprites - not named very well
	public UILabel[] challengeLabels;//The 3 labels.
	public UILabel[] challengeRewards;//The 3 labels for rewards
	
	void Start () {
		EventDispatcher<ChallengeContainer[]>.AddReceiver(UpdateChallenges);
	}
	
	public void UpdateChallenges (ChallengeContainer[] challenges, int context) {
		if (context == EventList.STARTING_AREA) {
			for (int i = 0; i < challenges.Length; i++) {
				// Slots share an index with the challenge array, so an array longer than the UI
				// arrays would index past them; an id of -1 hides the sprite and label but still
				// sets the reward text.
				challengeSprites [i].alpha = challenges [i].id == -1 ? 0 : 1;
				challengeLabels [i].alpha = challenges [i].id == -1 ? 0 : 1;
				challengeSprites [i].spriteName = challenges [i].icon;
				challengeRewards [i].text = challenges [i].reward.ToString ();

				if (challenges [i].remaining == 0) {
					challengeLabels [i].text = challenges [i].text;
				}
				else {
					// Remaining is floored for display, e.g. 2.7 with text "Jump" gives "Jump. 2
					// to go"; exactly zero shows the text alone.
					challengeLabels [i].text = challenges [i].text + ". " + Mathf.FloorToInt (challenges [i].remaining) + " to go";
				}
			}
		}
	}
}

public class ChallengeContainer {
	public int id;
	public string icon;
	public string text;
	public bool complete;
	public int reward;
	public float remaining;
}
