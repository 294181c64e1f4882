using UnityEngine;

/// <summary>
/// Pushes along its z rotation with a force that builds up over consecutive hills.
/// </summary>
public class HillCharge : MonoBehaviour
{
	public static int stackedForce = 0;

	public static float lastStack;

	private void OnTriggerEnter(Collider other)
	{
		// A gap of more than 1 second since the last hill entry resets the stack.
		if (Time.time - lastStack > 1f)
		{
			stackedForce = 0;
		}
		int num = 0;
		int layer = other.gameObject.layer;
		if (layer == PhysicsObjectManager.noWoolLayer)
		{
			num = PhysicsObjectManager.hillNoWoolForce;
		}
		else if (layer == PhysicsObjectManager.fleeceWoolLayer)
		{
			num = PhysicsObjectManager.hillFleeceForce;
		}
		else if (layer == PhysicsObjectManager.steelWoolLayer)
		{
			num = PhysicsObjectManager.hillSteelForce;
		}
		// Layers not listed add 0 but still renew lastStack. Example: fleece force 3 on three
		// quick entries gives 9, capped at powerLineMaxForce.
		stackedForce += num;
		lastStack = Time.time;
		if (stackedForce > PhysicsObjectManager.powerLineMaxForce)
		{
			stackedForce = PhysicsObjectManager.powerLineMaxForce;
		}
	}

	private void OnTriggerStay(Collider other)
	{
		// Uses the shared stack, not this hill's own share, so the force applies to every body
		// inside.
		other.rigidbody.AddForce(RotateVector(Vector3.right, base.transform.eulerAngles.z).normalized * (float)stackedForce);
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(base.transform.position, base.transform.position + RotateVector(Vector3.right, base.transform.eulerAngles.z));
	}

	/// <summary>
	/// Rotates in the XY plane by angle in degrees; 90 turns (1,0,0) into (0,1,0).
	/// </summary>
	private Vector3 RotateVector(Vector3 aVector, float angle)
	{
		float num = Mathf.Cos(Mathf.Deg2Rad * angle);
		float num2 = Mathf.Sin(Mathf.Deg2Rad * angle);
		float x = aVector.x;
		float y = aVector.y;
		float num3 = x * num - y * num2;
		float num4 = x * num2 + y * num;
		aVector.x = num3;
		aVector.y = num4;
		return aVector;
	}
}
