using UnityEngine;
using Prime31;

public class LeaderboardsButton : MonoBehaviour {

	void OnClick()
	{
		if (PlayGameServices.isSignedIn())
		{
			PlayGameServices.showLeaderboards();
		}
		else
		{
			// Removed first, so repeated clicks leave one handler; Authenticated unsubscribes it.
			GPGManager.authenticationSucceededEvent -= Authenticated;
			GPGManager.authenticationSucceededEvent += Authenticated;
			PlayGameServices.authenticate();
		}
	}

	void Authenticated (string arg)
	{
		PlayGameServices.showLeaderboards();
		GPGManager.authenticationSucceededEvent -= Authenticated;
	}
}
