using UnityEngine;

/// <summary>
/// One upgrade's saved level, its per-level costs and the attributes applied at that level.
/// </summary>
public class BlurgUpgradeData : MonoBehaviour 
{
    //prefix for saving upgrades to playerprefs
    const string LEVEL_PREFIX = "Level_";
    public bool abilitiesTab;

    //used for getProperty in PlayerProfile
    public PlayerProfile.UpgradeKey upgradeKey;

    //indexes dont need to be continuous
    public int dataIndex;

    //current level. used to select attribute. to get current nowCost - use GetUpgradeNowCost    
    public int dataCurrentLevel;
    //upgrade cost index equals to attribute index! attributes may differ from different levels
    public int[] dataUpgradeCost;

    //compare data upgrade now cost and player balance here. do not store player balance here
    private int dataUpgradeNowCost;

    //used to get proper name
    public string dataName;
    //used to get proper description. $CURRENCY$ will be replaced with Unibills "main" currency name. 
    //$VALUE$ will be replaced with computed value
    public string dataDescription;
    //used for screen blur
    //we unloading all sprites from high res textures after role, cause they are too memory heavy
    //so, we need low res sprite before game and hi res sprite inside game
    public GameObject dataPhoto;
    //used for gui and other lo res uses
    public GameObject dataIcon;
    //used to assign hints here and there
    public int dataIntegerKey;

    public GameObject hint;

    public UpgradableAttribute[] attributes;

    void Start () 
    {
        Init ();
    }

    public void Init()
    {
        // The saved level, stored under "Level_" plus the key name, overrides the inspector value;
        // that value is used only when nothing is saved yet.
        dataCurrentLevel = GamePrefs.GetInt (LEVEL_PREFIX + upgradeKey, dataCurrentLevel);
    }
    
    //called on gui handle, when user press proper button
    public void UpgradeAttribute(int index)
    {
        // Out-of-range indexes and empty slots are ignored.
        if (index >= 0 && index < attributes.Length && attributes [index] != null) 
        {
            attributes [index].Upgrade (dataCurrentLevel);
        }

    }

    public void UpgradeAllAttributes()
    {
        for (int i = 0; i < attributes.Length; i++) 
        {
            // Unlike UpgradeAttribute, this does no null check, so an empty slot in attributes
            // throws.
            attributes [i].Upgrade (dataCurrentLevel);
        }
    }

    //getters :)
    public int GetCurrentUpgradeNowCost()
    {
        // Once the level reaches the cost table length there is nothing left to buy, so the cost
        // reads as 0.
        if (dataCurrentLevel >= dataUpgradeCost.Length)
            return 0;

        else 
            return dataUpgradeCost[dataCurrentLevel];
    }

    public void Upgrade() 
    {
        // The level is saved before attributes are applied, so it persists even if an attribute
        // throws.
        dataCurrentLevel++;
        GamePrefs.SetInt (LEVEL_PREFIX + upgradeKey, dataCurrentLevel);
        UpgradeAllAttributes ();
    }

    public bool IsMax() 
    { 
        // Maximum means the level equals the number of cost entries, e.g. 3 costs give levels 0 to
        // 3.
        return dataCurrentLevel == dataUpgradeCost.Length;
    }

    public bool IsAvailable()
    {
        // A negative level marks the upgrade as unavailable.
        return dataCurrentLevel >= 0;
    }
}
