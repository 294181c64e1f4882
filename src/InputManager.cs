/*
 * Declares a component whose per-frame Update does nothing.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

	private void Update () {
		
	}
}
