using UnityEngine;
using Prime31;

public class AchievementsButton : MonoBehaviour {
	void OnClick() {
		if (PlayGameServices.isSignedIn()) {
			PlayGameServices.showAchievements();
		} else {
			// The handler removes itself after the first success, so repeated clicks before
			// sign-in can add it more than once.
			GPGManager.authenticationSucceededEvent += Authenticated;
			PlayGameServices.authenticate();
		}
	}

	void Authenticated(string arg) {
		PlayGameServices.showAchievements();
		GPGManager.authenticationSucceededEvent -= Authenticated;
	}
}
