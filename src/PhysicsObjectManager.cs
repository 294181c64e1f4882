using UnityEngine;

/// <summary>
/// Physics layer numbers and hill forces shared by the terrain, the hills and the creature. Its event
/// ids are the ones in EventList.
/// </summary>
public class PhysicsObjectManager
{
	public static int terrainPhysicsLayer = 8;
	public static int terrainCeilingPhysicsLayer = 9;
	public static int noWoolLayer = 10;
	public static int fleeceWoolLayer = 11;
	public static int steelWoolLayer = 12;

	public static int hillNoWoolForce = 40;
	public static int hillFleeceForce = 20;
	public static int hillSteelForce = 80;
	public static int powerLineMaxForce = 200;
}
