/*
 * Tracks whether the object is close enough to terrain to count as grounded, and lets events
 * change that threshold. groundedDistance starts at 2. It becomes criticalMassGroundedDistance
 * while CRITICAL_MASS reports 1, and returns to its start value on ROUND_OVER, CLEAR_ABILITIES or
 * the end of ROCK_SMASH. Other components read isGrounded. RockSmash also clears it directly
 * before a hop, so no BLURG_LEFT_GROUND is posted for that hop. isHittingCeiling reuses the same
 * distance for an upward check against the ceiling layer.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Detects ground by raycasting down each physics step. It posts BLURG_TOUCHED_GROUND or
/// BLURG_LEFT_GROUND only when the state changes.
/// </summary>
public class BlurgHillCharge : MonoBehaviour
{
	public bool isGrounded;
	
	public float distanceFromGround;
	
	private bool playing;
	private float originalGroundedDistance;
	public float criticalMassGroundedDistance = 8f;
	private float groundedDistance = 2f;
	
	// Use this for initialization
	void Start ()
	{
		EventDispatcher<Transform>.AddReceiver(RoundStarted);
		EventDispatcher<int>.AddReceiver(IntegerListener);
		// Captured once from the initial 2; every reset in IntegerListener restores this value.
		originalGroundedDistance = groundedDistance;
	}
	
	void FixedUpdate()
	{
		// Shifting 1 by the layer index sets only that layer's bit, so the ray ignores every other
		// layer.
		int layerMask = 1 << PhysicsObjectManager.terrainPhysicsLayer;
		RaycastHit hit;
		Physics.Raycast(transform.position, Vector3.down, out hit, 1000f, layerMask);
		
		// With the default threshold of 2, a hit 1.5 below counts as grounded and a hit 5 below
		// does not. Under critical mass (8), both count.
		if(hit.distance <= groundedDistance)
		{
			Grounded();
		}
		else
		{
			NotGrounded();
		}
	}
	
	public bool isHittingCeiling()
	{
		int layerMask = (1 << PhysicsObjectManager.terrainCeilingPhysicsLayer);
		
		return Physics.Raycast(transform.position, Vector3.up, groundedDistance, layerMask);
	}
	
	void Grounded()
	{	
		if(!isGrounded)
		{
			EventDispatcher<Transform>.Post(transform, EventList.BLURG_TOUCHED_GROUND);
			isGrounded = true;
		}
	}
	
	public void NotGrounded()
	{	
		if(isGrounded)
		{
			isGrounded = false;
			
			EventDispatcher<Transform>.Post(transform, EventList.BLURG_LEFT_GROUND);
		}
	}

	public void IntegerListener(int data, int context)
	{
		if(context == EventList.ROUND_OVER)
		{
			playing = false;
			groundedDistance = originalGroundedDistance;
		}
		else if(context == EventList.CRITICAL_MASS && data == 1)
		{
			// Only a data value of 1 widens the threshold; other CRITICAL_MASS values fall through
			// to no branch.
			groundedDistance = criticalMassGroundedDistance;
		}
		else if(context == EventList.CLEAR_ABILITIES || (context == EventList.ABILITY_ENDED && data == ChangeBlurgAbility.ROCK_SMASH))
		{
			groundedDistance = originalGroundedDistance;
		}
	}
	
	public void RoundStarted(Transform data, int context)
	{
		if(context == EventList.BLURG_RELEASED)
	  	{
	   		playing = true;
	  	}
	}
	
	public void TempDisable(float disabledTime)
	{
		StopAllCoroutines();
		StartCoroutine(Disable(disabledTime));
	}
	
	IEnumerator Disable(float disabledTime)
	{
		float time = 0;
		
		while(time < disabledTime)
		{
			time += Time.deltaTime;
			yield return null;
		}
	}
}
