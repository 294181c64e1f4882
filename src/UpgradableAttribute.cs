/*
 * Stores a per-level value table for one upgrade key and writes the chosen level's value into
 * GamePrefs under the key's name. It uses integerUpgradeValues when integer is set and
 * upgradeValues otherwise.
 */
using UnityEngine;

[System.Serializable]
public class UpgradableAttribute
{
	public bool integer;
	public PlayerProfile.UpgradeKey key;
	public float[] upgradeValues;
	public int[] integerUpgradeValues;

	public void Upgrade(int level)
	{
		if(integer)
		{
			// A level at or past the end of the table writes nothing and keeps the earlier value;
			// a negative level throws.
			if(level < integerUpgradeValues.Length)
			{
				GamePrefs.SetInt(key.ToString(), integerUpgradeValues[level]);
			}
		}
		else
		{
			if(level < upgradeValues.Length)
			{
				GamePrefs.SetFloat(key.ToString(), upgradeValues[level]);
			}
		}
	}
}
