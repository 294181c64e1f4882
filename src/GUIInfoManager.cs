/*
 * Holds the ability and stat upgrade components and hands one out by index, so callers get a
 * BlurgUpgradeData or null.
 */
using UnityEngine;

public class GUIInfoManager : MonoBehaviour 
{
    public BlurgUpgradeData[] blurgAbilityUpgrades; 
    public BlurgUpgradeData[] blurgStatUpgrades; 

	
    void Start () 
    {
        
	}
    
    public BlurgUpgradeData GetAbilityData(int index)
    {
        // An index outside the array or an empty slot logs a warning and falls through to null, so
        // callers must null-check; with three entries, index 3 or -1 gives null.
        if(index >= 0 && index < blurgAbilityUpgrades.Length)
        {
            if(blurgAbilityUpgrades[index] != null)
                return blurgAbilityUpgrades[index];
                        
            else
                Debug.LogWarning("upgrade ability data is NULL");
        }
        
        else
            Debug.LogWarning("upgrade ability data INDEX is OUT OF RANGE");
        
        return null;
    }
    
    public BlurgUpgradeData GetStatData(int index)
    {
        // Same checks as GetAbilityData, on the stat array.
        if(index >= 0 && index < blurgStatUpgrades.Length)
        {
            if(blurgStatUpgrades[index] != null)
                return blurgStatUpgrades[index];
                        
            else
                Debug.LogWarning("upgrade stat data is NULL");
        }
        
        else
            Debug.LogWarning("upgrade stat data INDEX is OUT OF RANGE");
        
        return null;
    }

}
