/*
 * Opens the food doubler offer only between rounds while no doubler is active.
 */
using UnityEngine;

public class FoodDoublerButton : MonoBehaviour {
	private void OnClick() {
		if (!FoodDoublerManager.doublerActive && !RoundManager.IsPlaying()) {
			FoodDoublerManager.activeInstance.ShowPopup();
			GUIEventDispatcher<bool>.Post(false, GUIEvent.ShowFoodDoubler);
		}
	}
}
