/*
 * Shows one upgrade's name, level, description, cost and button state, and redraws it when GUI
 * events carrying an index arrive. RefreshAbilityData moves the previous entry's photo and icon
 * away, fetches the new entry from guiInfoManager, sets the widgets, and then moves the new photo
 * and icon onto the anchor transforms. currentAbilityIndex keeps the last index so that later
 * events can redraw it.
 */
using UnityEngine;

public class ShowUpgradeInfo : MonoBehaviour {
	public GUIInfoManager guiInfoManager;
	public int currentAbilityIndex;
	public BlurgUpgradeData currentUpgradeData;
	public UpgradeButton upgradeButton;
	public UILabel upgradeName;
	public UILabel upgradeDescription;
	public UILabel upgradeCost;
	public UILabel upgradeButtonText;
	public UISprite upgradeLockIcon;
	public GameObject maxedOut;
	public UILabel unavailable;
	
	public Transform photoPosition;
	public Transform buttonIconPosition;
	
	//this can be set by outside entities to choose between ability and stat upgrade data
	public bool ability=true;
	
	// Use this for initialization
	void Start () {
		// Every int GUI event reaches UpgradeInfoChanges, which filters by context.
		GUIEventDispatcher<int>.AddReceiver(UpgradeInfoChanges);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void RefreshAbilityData(int data) {
		currentAbilityIndex = data;

		// The previous entry's visuals are parked at y 1200 so that only the new entry's visuals
		// sit at the anchors.
		if (currentUpgradeData!=null) {
                if (currentUpgradeData.dataPhoto!=null) {
                    currentUpgradeData.dataPhoto.transform.position = new Vector3(0, 1200, 0);
                }
                if (currentUpgradeData.dataIcon!=null) {
                    currentUpgradeData.dataIcon.transform.position = new Vector3(0, 1200, 0);
                }
            }

		
		// When ability is true the index is looked up as ability data; when it is false, as stat
		// data.
		currentUpgradeData = ability?guiInfoManager.GetAbilityData(data):guiInfoManager.GetStatData(data);
		
		if(currentUpgradeData!=null) {
			bool AbilityIsAvaliable = currentUpgradeData.IsAvailable();
			// When the entry is unavailable this label shows, and the button, cost and maxed-out
			// objects keep their previous state.
			if(unavailable != null) {
				unavailable.enabled = !AbilityIsAvaliable;
			}
			if(AbilityIsAvaliable) {
				bool isMax = currentUpgradeData.IsMax();
				upgradeButton.upgradeData = currentUpgradeData;
				// At max level the button and cost are hidden and maxedOut is shown; below max it
				// is the reverse.
				upgradeButton.gameObject.SetActive(!isMax);
				upgradeCost.gameObject.SetActive(!isMax);
				maxedOut.SetActive(isMax);
				if(upgradeButton.upgradeData.hint) {
					upgradeButton.upgradeData.hint.SetActive(!isMax);
				}
				if(!isMax) {
					// Only an ability at level 0 reads Unlock; a stat entry always reads Upgrade.
					if(currentUpgradeData.dataCurrentLevel == 0 && ability) {
						upgradeButtonText.text = "Unlock";
						upgradeName.text = currentUpgradeData.dataName;
					}else {
						upgradeButtonText.text = "Upgrade";
					}
					upgradeCost.text = currentUpgradeData.GetCurrentUpgradeNowCost().ToString();
				}
			}
			
			//set name/description
			upgradeName.text = currentUpgradeData.dataName+" mk."+currentUpgradeData.dataCurrentLevel;
			upgradeDescription.text = currentUpgradeData.dataDescription;


            if (currentUpgradeData != null) {
                if (currentUpgradeData.dataPhoto != null) {
                    currentUpgradeData.dataPhoto.transform.position = photoPosition.position;
                }
                if (currentUpgradeData.dataIcon != null) {
                    currentUpgradeData.dataIcon.transform.position = buttonIconPosition.position;
                }
            }
        }
	}
	
	private void UpgradeInfoChanges(int data, GUIEvent context) {
		//start
		if(context == GUIEvent.Menu_Abilty_Page || context == GUIEvent.Menu_Blurg_Upgrade_Page) {
			// Opening a page carries the index to show, which replaces the stored one.
			RefreshAbilityData(data);
		}
		//update visible ability if a relavent button is selected
		else if(context == GUIEvent.Menu_Blurg_Upgrade || context == GUIEvent.Menu_Abilities) {
			// Navigation events ignore the payload and redraw the stored index.
			RefreshAbilityData(currentAbilityIndex);
		}
		//update visible ability if it is upgraded
		if(context == GUIEvent.Ability_Upgraded || context == GUIEvent.Blurg_Upgraded) {
			// After an upgrade, the stored index is redrawn so the new level and cost appear.
			RefreshAbilityData(currentAbilityIndex);
		}
	}
}
