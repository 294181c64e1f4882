/*
 * Holds one static flag, abilityLocked, readable without an AbilityManager instance.
 */
using UnityEngine;

public class AbilityManager : MonoBehaviour {
    public static bool abilityLocked = false;
}
