using UnityEngine;

public class ResetChaseCamera : MonoBehaviour {
	DimeCameraChase cam;
	void Start () {
		cam = GetComponent<DimeCameraChase>();
		GUIEventDispatcher<bool>.AddReceiver (OnRestartEvent);
	}

	void onEnable () {
		GUIEventDispatcher<bool>.AddReceiver (OnRestartEvent);
	}
	
	void onDisable () {
		GUIEventDispatcher<bool>.RemoveReceiver (OnRestartEvent);
	}

	// Unity never calls the lower-case hooks, so the receiver is released here.
	void OnDestroy () {
		onDisable ();
	}

	void OnRestartEvent (bool reverse, GUIEvent context) {
		// cam is null when no DimeCameraChase sits on this object, so the reset is skipped then.
		if (context == GUIEvent.Reset_Round && cam != null) {
			cam.Reset ();
		}
	}
}
