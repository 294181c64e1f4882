/*
 * On click, shares a screenshot through the static ScreenshotManager instance.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour {

	void OnClick()
	{
		ScreenshotManager.activeInstance.ShareScreenshot();
	}
}
