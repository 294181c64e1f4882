/*
 * Starts the food doubler reward video on click.
 */
using UnityEngine;

public class FoodDoublerVideoButton : MonoBehaviour {

	void OnClick() {
		FoodDoublerManager.activeInstance.ShowRewardVideo();
	}

}
