/*
 * Ticking clear deletes all PlayerPrefs once, even in edit mode, then unticks itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClearPrefs : MonoBehaviour {
	
	public bool clear;
	
	
	void Update () {
		if(clear) {			
			PlayerPrefs.DeleteAll();
			clear = false;
		}
	}
}
