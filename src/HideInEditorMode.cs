/*
 * Runs in edit mode too and shows or hides a list of objects. Start reactivates all of them.
 * UpdateHidden hides them when doNotTouch is set and shows them otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HideInEditorMode : MonoBehaviour {
	
	public bool doNotTouch;
	
	public GameObject[] gameObjects;
	
	// Use this for initialization
	void Start () {
		if(gameObjects != null) {
			foreach(GameObject go in gameObjects) {
				if(!go.activeInHierarchy) {
					go.SetActive(true);
				}
			}
		}
	}
	
	public void OnGUI () {

	}
	
	public void HideObjects() {
		if(gameObjects != null) {
			foreach(GameObject go in gameObjects) {
				// An object already inactive because of an inactive parent is skipped.
				if(go.activeInHierarchy) {
					go.SetActive(false);
				}
			}
		}		
	}
	
	public void ShowObjects() {
		if(gameObjects != null) {
			foreach(GameObject go in gameObjects) {
				if(!go.activeInHierarchy) {
					go.SetActive(true);
				}
			}
		}
	}
	
	public void UpdateHidden() {
		if(doNotTouch){
			HideObjects();
		} else {
			ShowObjects();
		}
	}
}
