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
			// Launches the creature as a tap's first touch does (PlayerControl.Launch).
			blurg.SendMessage("Launch");
			used = true;
		}
	}

	private void OnGUIEvent(int data, GUIEvent context) {
		if (context == GUIEvent.Lab) {
			used = false;
		}
	}
}
