/*
 * An enemy that chases the blurg and shoots at it through two coroutines. WaitToAttack waits for a
 * blurg and only clamps the tank's tilt to ±45 degrees while it is farther than runRadius. It then
 * drives until the blurg is within attackRadius. Attack drives and fires while the blurg stays
 * within attackRadius: bullets at random intervals and cannon shots at a fixed interval, both
 * aimed straight at the blurg.
 */
using UnityEngine;
using System.Collections;

public class Tank : AIBehaviour
{
	
	
		
	public float 									attackRadius                                            = 20 ;
	public float 									runRadius 												= 200 ;
	public float 									minGunnerFireRate 										= 0.2f ; 
	public float 									maxGunnerFireRate 										= 1.2f ; 
	public float 									cannonFireRate 											= 2f ; 
	public float 									chaseDif 												= 2f ;

	private float 								runForce 												= 30 ; 
	private float 							minAngle 												= -45 ;
	private float 							maxAngle 												= 45 ; 
	public float 								cruisingSpeed 											= 10 ; 
	
	public IEnumerator Attack ()
	{
		float gunnerTime 												= 0 ; 
		float cannonTime 												= 0 ; 
		// The gunner interval is rolled between minGunnerFireRate and maxGunnerFireRate, 0.2 to
		// 1.2 seconds by default, and is rolled again after each shot.
		float gunnerFireTime 											= Random.Range ( minGunnerFireRate , maxGunnerFireRate) ;
		// The loop, and the coroutine with it, ends as soon as the blurg is at or beyond
		// attackRadius.
		while ( Vector2.Distance ( transform.position , blurg.position ) < attackRadius )
		{
			Run () ; 
			gunnerTime 													+= Time.deltaTime ; 
			cannonTime 													+= Time.deltaTime ; 
			if ( gunnerTime > gunnerFireTime)
			{
				gunnerTime 														= 0 ; 
				gunnerFireTime 											= Random.Range ( minGunnerFireRate , maxGunnerFireRate) ;

				Vector3 direction 										= ( blurg.position - transform.position ).normalized ; 
				projectileManager.Fire ( transform.position , direction , Projectile.Type.Bullet , enemyType) ; 
			}
			if ( cannonTime > cannonFireRate)
			{
				cannonTime 												= 0 ; 
				Vector3 direction 										= ( blurg.position - transform.position ).normalized ; 
				projectileManager.Fire ( transform.position , direction , Projectile.Type.FBIShot , enemyType) ; 
			}
			yield return new WaitForFixedUpdate () ; 
		}
	}
	public IEnumerator WaitToAttack ()
	{
		while ( blurg == null)
		{
			yield return new WaitForFixedUpdate ();
		}
		float dis 														= Vector2.Distance ( transform.position , blurg.position ) ; 
		
		while ( dis > runRadius)
		{
			AdjustAngle () ; 
			dis 													= Vector2.Distance ( transform.position , blurg.position ) ; 
			yield return new WaitForFixedUpdate () ; 		
		}
		
		while ( dis > attackRadius)
		{
			Run () ; 
			dis 													= Vector2.Distance ( transform.position , blurg.position ) ; 
			yield return new WaitForFixedUpdate () ; 		
		}
	}
	void Run ()
	{
		// Targets the blurg's horizontal speed plus chaseDif. A blurg at 8 gives 10, so a tank at
		// 12 is set to 10 and a tank at 9 is pushed right by runForce. A blurg at -5 gives -3,
		// which falls back to cruisingSpeed.
		float desired 													= blurg.rigidbody.velocity.x + chaseDif ; 
		if ( desired < 0)
		{
			desired 														= cruisingSpeed ; 
		}
		
		if ( rigidRef.velocity.x > desired)
		{
			Vector3 velocity 										= rigidRef.velocity ; 
			velocity.x 												= desired ; 
			rigidRef.velocity 						= velocity ; 
		}
		else
		{
		rigidRef.AddForce ( Vector3.right * runForce , ForceMode.Acceleration ) ; 			
		}

		// Extra downward acceleration is added on every call, whether the tank was slowed or
		// pushed.
		rigidRef.AddForce ( Vector3.down * extraGravity , ForceMode.Acceleration ) ; 
	}
	void AdjustAngle ()
	{
		Vector3 euler 													        = transform.eulerAngles ; 
		// eulerAngles reports z from 0 to 360, so values above 180 become negative: 350 becomes
		// -10, and 300 becomes -60, which is clamped to -45.
		if ( euler.z > 180)
		{
			euler.z 														-= 360 ; 
		}
		if ( euler.z < minAngle && euler.z < 0)
		{
			euler.z 														= minAngle ; 
			transform.eulerAngles 					= euler; 
		}
		else
		if ( euler.z > maxAngle)
		{
			euler.z 													= maxAngle; 
			transform.eulerAngles 					= euler ; 
		}
	}
}
