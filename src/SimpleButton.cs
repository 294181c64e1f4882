using UnityEngine;

public class SimpleButton : MonoBehaviour {
	
	//this button simply fires off an event.
	public GUIEvent guiEvent;
	/// <summary>
	/// The payload is always 0; receivers go by the event type alone.
	/// </summary>
	void OnClick() {
		GUIEventDispatcher<int>.Post(0, guiEvent);
	}

}
