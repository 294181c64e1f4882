/*
 * Copies the press state into the static isDown for other code to poll, and turns every click into
 * a tap for PlayerControl's active instance.
 */
using UnityEngine;

public class PlayerTouch : MonoBehaviour
{
	public static bool isDown = false;
	
	void OnPress(bool isDown)
	{
		PlayerTouch.isDown = isDown;
	}
	
	void OnClick()
	{
		PlayerControl.activeInstance.HandleTap(true);
	}
}
