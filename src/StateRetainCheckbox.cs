/*
 * Ties a checkbox to a stored int preference, 1 for checked and 0 otherwise, and broadcasts each
 * change as a bool GUI event.
 */
using UnityEngine;

public class StateRetainCheckbox : MonoBehaviour {

	public GUIEvent guiEvent;
	public string key;
	
	private UICheckbox checkbox;
	
	void Awake () {
		checkbox  = GetComponent<UICheckbox>();
		checkbox.startsChecked = GamePrefs.GetInt(key) == 1;
		checkbox.isChecked = GamePrefs.GetInt(key) == 1;
		
		GUIEventDispatcher<bool>.AddReceiver(GUIBoolListener);
	}

	void OnActivate(bool isChecked) {
		GamePrefs.SetInt(key, isChecked ? 1 : 0);
		GUIEventDispatcher<bool>.Post(isChecked, guiEvent);
	}
	
	//when a message event has been broadcast
	private void GUIBoolListener(bool isChecked, GUIEvent context) {
		// Checkboxes that share guiEvent mirror each other, and the sender also receives its own
		// post.
		if(context == guiEvent){
			checkbox.isChecked = isChecked;
		}
	}
}
