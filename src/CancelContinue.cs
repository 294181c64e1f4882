/*
 * Forwards a click to the linked continue button, if one is set.
 */
using UnityEngine;

public class CancelContinue : MonoBehaviour {

	public ContinueButton continueButton;

	private void OnClick() {
		if (continueButton != null) {
			continueButton.CancelContinue();
		}
	}
}
