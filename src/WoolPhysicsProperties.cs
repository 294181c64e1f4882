/*
 * A serializable bundle of drag, mass, gravity and physics layer settings, with no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class WoolPhysicsProperties
{
	public float drag;
	public float mass;
	public float gravity;
	public int physicsLayer;
}
