using UnityEngine;

public class MoreGamesButton : MonoBehaviour {

	// Make sure the OnClick Message is sent by the UIButton component
	void OnClick()
	{
		// Opens the store's developer page in the device browser or store app.
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Games");
	}
}
