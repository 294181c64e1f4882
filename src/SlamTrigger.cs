/*
 * A trigger sphere that, while its collider is on, hits each entering collider carrying
 * AIBehaviour with smashSpeed from smashOffset below it, and counts those hits. TurnOn enables the
 * collider and zeroes killCount. TurnOff only disables it, so the count can still be read
 * afterwards.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class SlamTrigger : MonoBehaviour
{	
	public int killCount = 0;
	public float smashSpeed = 10;
	public float smashOffset = 1;
	
	public void TurnOn()
	{
		@collider.enabled = true;
		killCount = 0;
	}
	
	public void TurnOff()
	{
		@collider.enabled = false;
	}
	
	void OnTriggerEnter(Collider other)
	{	
		AIBehaviour aiBehav = other.GetComponent<AIBehaviour>();
		if(aiBehav != null)
		{
			Vector3 smashPos = other.transform.position;
			smashPos.y -= smashOffset;
            aiBehav.Hit(smashSpeed, smashPos, true, 0);
            // Counts trigger entries, so an enemy that leaves and enters again adds two.
            killCount++;
		}
	}
}
