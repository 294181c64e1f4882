/*
 * On click, asks the assigned continue button for its video, if one is set.
 */
using UnityEngine;

public class RewardVideoButton : MonoBehaviour {

    public ContinueButton continueButton;

	void OnClick()
	{
		if(continueButton != null)
			continueButton.WatchContinueVideo();
	}
}
