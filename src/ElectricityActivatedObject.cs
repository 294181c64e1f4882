/*
 * Base for objects a coil drives: Run receives the touching body's transform.
 */
using UnityEngine;

public abstract class ElectricityActivatedObject : MonoBehaviour
{
	public abstract void Run(Transform other);
}
