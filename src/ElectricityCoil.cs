/*
 * While a collider stays in this trigger, every linked object runs on it once per physics step; a
 * null array does nothing.
 */
using UnityEngine;

public class ElectricityCoil : MonoBehaviour
{
	public ElectricityActivatedObject[] electricityObjects;

	private void OnTriggerStay(Collider other)
	{
		if (electricityObjects == null)
		{
			return;
		}
		foreach (ElectricityActivatedObject electricityActivatedObject in electricityObjects)
		{
			electricityActivatedObject.Run(other.transform);
		}
	}
}
