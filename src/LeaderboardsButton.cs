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
			// Unsubscribed in Authenticated so repeated clicks do not leave extra handlers.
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
