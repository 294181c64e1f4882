/*
 * Pushes the touching body along world +x with an acceleration of force, independent of its mass.
 */
using UnityEngine;

public class ConveyorBelt : ElectricityActivatedObject
{
	public float force = 5f;

	public override void Run(Transform other)
	{
		other.rigidbody.AddForce(Vector3.right * force, ForceMode.Acceleration);
	}
}
