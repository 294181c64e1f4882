using UnityEngine;

public class BreakoutButton : MonoBehaviour {
	public Rigidbody blurg;
	public Vector3 force;
	private bool used;

	public DimeCameraChase chaseCam;
	// Use this for initialization
	void Start () {
		GUIEventDispatcher<int>.AddReceiver(OnGUIEvent);
	}

	public void OnClick() {
		// Only one use per lab visit and not while the camera is resetting.
		if (!used && !chaseCam.resetting) {
			// A restart leaves health at 0 and only a tap's launch refills it, so the button does too.
			PlayerControl.health = PlayerProfile.health;
			// Posts the player transform under contexts 9 and 3, in that order.
			EventDispatcher<Transform>.Post(blurg.transform, 9);
			EventDispatcher<Transform>.Post(blurg.transform, 3);
			used = true;
		}
	}

	private void OnGUIEvent(int data, GUIEvent context) {
		if (context == GUIEvent.Lab) {
			used = false;
		}
	}
}
