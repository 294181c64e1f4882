/*
 * On click, spends main currency for the current cost; only when that succeeds does it upgrade and
 * post Ability_Upgraded.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour {
	
	public BlurgUpgradeData upgradeData;
	
	void OnClick () {
		int currentCost = upgradeData.GetCurrentUpgradeNowCost();
		if(PlayerProfile.UseMainCurrency(currentCost)){
			upgradeData.Upgrade();	
			GUIEventDispatcher<int>.Post(upgradeData.dataIndex, GUIEvent.Ability_Upgraded);
		}

	}
	
}
