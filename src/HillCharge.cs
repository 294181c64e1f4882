/*
 * Pushes bodies along this object's rotated +x axis with a force that stacks across entries. Each
 * entry adds a per-layer amount from PhysicsObjectManager, capped at powerLineMaxForce, and a gap
 * of more than one second since the last entry resets the stack to zero. The stack is static, so
 * every hill charge shares it.
 */
using UnityEngine;

public class HillCharge : MonoBehaviour
{
	public static int stackedForce = 0;

	public static float lastStack;

	private void OnTriggerEnter(Collider other)
	{
		if (Time.time - lastStack > 1f)
		{
			stackedForce = 0;
		}
		// Layers other than the three listed add nothing, but they still refresh lastStack.
		int force = 0;
		int layer = other.gameObject.layer;
		if (layer == PhysicsObjectManager.noWoolLayer)
		{
			force = PhysicsObjectManager.hillNoWoolForce;
		}
		else if (layer == PhysicsObjectManager.fleeceWoolLayer)
		{
			force = PhysicsObjectManager.hillFleeceForce;
		}
		else if (layer == PhysicsObjectManager.steelWoolLayer)
		{
			force = PhysicsObjectManager.hillSteelForce;
		}
		stackedForce += force;
		lastStack = Time.time;
		if (stackedForce > PhysicsObjectManager.powerLineMaxForce)
		{
			stackedForce = PhysicsObjectManager.powerLineMaxForce;
		}
	}

	private void OnTriggerStay(Collider other)
	{
		// Applied every physics step using the current shared stack, so later entries strengthen
		// the push on bodies already inside.
		other.rigidbody.AddForce(RotateVector(Vector3.right, transform.eulerAngles.z).normalized * stackedForce);
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position, transform.position + RotateVector(Vector3.right, transform.eulerAngles.z));
	}

	/// <summary>
	/// Rotates about z by angle degrees: (1, 0) at 90 gives about (0, 1).
	/// </summary>
	private Vector3 RotateVector(Vector3 aVector, float angle)
	{
		float cos = Mathf.Cos(Mathf.Deg2Rad * angle);
		float sin = Mathf.Sin(Mathf.Deg2Rad * angle);
		float x = aVector.x;
		float y = aVector.y;
		aVector.x = x * cos - y * sin;
		aVector.y = x * sin + y * cos;
		return aVector;
	}
}
