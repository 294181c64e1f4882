using UnityEngine;
using Prime31;

public class AchievementsButton : MonoBehaviour {
	void OnClick() {
		if (PlayGameServices.isSignedIn()) {
			PlayGameServices.showAchievements();
		} else {
			// Removed first, so repeated clicks before sign-in leave one handler, which removes
			// itself after the first success.
			GPGManager.authenticationSucceededEvent -= Authenticated;
			GPGManager.authenticationSucceededEvent += Authenticated;
			PlayGameServices.authenticate();
		}
	}

	void Authenticated(string arg) {
		PlayGameServices.showAchievements();
		GPGManager.authenticationSucceededEvent -= Authenticated;
	}
}
