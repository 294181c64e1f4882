using UnityEngine;

/// <summary>
/// Toggles single-throw mode; posting the setting currently does nothing.
/// </summary>
public class DebugToggleOneThrow : MonoBehaviour {

	public bool singleThrow = true;

	// Use this for initialization
	void Start () {
		PostSingleThrowSetting();
	}

	// Update is called once per frame
	void Update () {

	}

	private void OnClick() {
		ToggleSingleThrow();
		PostSingleThrowSetting();
	}

	private void ToggleSingleThrow() {
		singleThrow = !singleThrow;
	}

	private void PostSingleThrowSetting() {
	}
}
