/*
 * Holds an upgrade data reference and an ability number for each object.
 */
using UnityEngine;

public class AbilityContainer : MonoBehaviour {
	public BlurgUpgradeData data;
	public int ability = 1337;
}
