/*
 * Picks which food pack offer to show when a purchase lacks main currency, sized to the shortfall.
 */
using UnityEngine;

public class BuyMoreFoodPrompt : MonoBehaviour {

	public GameObject food1000;
	public GameObject food5000;
	public GameObject food20000;
	public GameObject food50000;

	// Use this for initialization
	void Awake () {
		GUIEventDispatcher<int>.AddReceiver(GUIIntegerListener);
	}

	private void GUIIntegerListener(int data, GUIEvent context) {
		if (context == GUIEvent.NotEnoughMainCurrency) {
			// data is the price, so a price of 1500 with 300 held gives 1200, which shows the 5000
			// pack; a zero or negative shortfall still shows the 1000 pack.
			int shortfall = data - PlayerProfile.GetMainCurrency();
			food1000.SetActive(false);
			food5000.SetActive(false);
			food20000.SetActive(false);
			food50000.SetActive(false);
			if (shortfall <= 1000) {
				food1000.SetActive(true);
			} else if (shortfall <= 5000) {
				food5000.SetActive(true);
			} else if (shortfall <= 20000) {
				food20000.SetActive(true);
			} else {
				food50000.SetActive(true);
			}
		}
	}
}
