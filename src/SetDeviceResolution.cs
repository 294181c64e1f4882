using UnityEngine;

/// <summary>
/// Resolutions and root are kept only as settings; nothing here uses them.
/// </summary>
public class SetDeviceResolution : MonoBehaviour {
	
	public Vector2 iPadResolution;
	public Vector2 iPhoneResolution;
	
	public UIRoot guiRoot;
	
	public string msg="currently does nothing...";

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
