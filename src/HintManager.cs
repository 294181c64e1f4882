using UnityEngine;
using System.Collections;

/** 
 * Hint Manager for Pulsating icons 
 **/
public class HintManager : MonoBehaviour {

	/// <summary>
	/// Tab-level indicators, shown when any upgrade in that tab is affordable.
	/// </summary>
	public GameObject blurgHint;
	public GameObject abilitiesHint;

	public GUIInfoManager guiInfoManager;

	// Use this for initialization
	void Start ()
	{
		// Key listener for "Abilities" panel
		GUIEventDispatcher<bool>.AddReceiver(new GUIEventListener<bool>(GUIBoolListener));
		GUIEventDispatcher<int>.AddReceiver(new GUIEventListener<int>(GUIIntegerListener));

		// Start another method (not right away, but with some delay) to evaluate each upgrade
		StartCoroutine(DelayedSetup());
	}

	// Separated method to initialize all necessary properties for this class
	private IEnumerator DelayedSetup() 
	{
		// The short wait lets currency and upgrade data be set up before the first check.
		yield return new WaitForSeconds(0.1f);
		CheckHints();
	}

	// Method to check all necessary hints for each upgrade for two different sections: Blurg and Abilities
	private void CheckHints()
    {
		// premiumCurrency is read but only mainCurrency decides affordability below.
		int mainCurrency = PlayerProfile.GetMainCurrency();
		int premiumCurrency = PlayerProfile.GetPremiumCurrency();
		bool showBlurgHint = false;
		bool showAbilityHint = false;
		
		for (int i = 0; i < guiInfoManager.blurgStatUpgrades.Length; i++)
        {
			BlurgUpgradeData data = guiInfoManager.blurgStatUpgrades[i];

			// RecoveryRate upgrades never light a hint.
			if(data.upgradeKey == PlayerProfile.UpgradeKey.RecoveryRate)
				continue;

			int cost = data.GetCurrentUpgradeNowCost();
				// A cost of zero counts as not purchasable, so it never shows a hint.
				if (cost != 0 && cost <= mainCurrency)
				{
					if (data.abilitiesTab)
						showAbilityHint = true;
					else
						showBlurgHint = true;

					if (data.hint)
						data.hint.SetActive(true);
				} 
                else
                {
					if (data.hint)
						data.hint.SetActive(false);
				}

				// A maxed upgrade hides its own hint even when the cost check passed, but it can
				// still have set the tab flag above.
				if (data.IsMax() && data.hint)
					data.hint.SetActive(false);

		}

		// Tabs are set after the loop so one affordable upgrade is enough to show its tab.
		blurgHint.SetActive(showBlurgHint);
		abilitiesHint.SetActive(showAbilityHint);
	}

	// General callback method for booleans
	private void GUIBoolListener (bool data, GUIEvent context)
    {
		// Check if Action is received from Lab
		if (context == GUIEvent.Lab)
			CheckHints();
	}

	// Callback method for each possible GUI state regarding Integer values
	private void GUIIntegerListener (int data, GUIEvent context)
    {
		// Any currency or upgrade change can alter affordability, so all of them rerun the check.
		if (context == GUIEvent.MainCurrency_Awarded || context == GUIEvent.MainCurrency_Spent ||
				context == GUIEvent.MainCurrency_IAPBought || context == GUIEvent.PremiumCurrency_Awarded ||
				context == GUIEvent.PremiumCurrency_Spent || context == GUIEvent.PremiumCurrency_IAPBought ||
				context == GUIEvent.AbilitiesUpdated || context == GUIEvent.Ability_Upgraded || 
					context == GUIEvent.Blurg_Upgraded)
			CheckHints();
	}
}
