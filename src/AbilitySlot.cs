/*
 * Declares an empty serializable class that holds no fields and defines no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class AbilitySlot
{
	
}
