/*
 * A ground vehicle enemy driven by two coroutines. WaitToAttack idles until a target exists and is
 * within runRadius, then drives until inside attackRadius. Attack drives and fires a projectile
 * toward the target at random intervals while it stays inside attackRadius. Run caps the speed
 * relative to the target's speed, and AdjustAngle clamps the tilt.
 */
using UnityEngine;
using System.Collections;

public class Jeep : AIBehaviour 
{
	public Projectile.Type projectileType;
	public float attackRadius = 20;
	public float runRadius = 200;
	public float minFireRate = 0.2f;
	public float maxFireRate = 1.2f;
	public float chaseDif = 2;
	public float cruisingSpeed = 10;

	public IEnumerator Attack()
	{
		float time = 0;
		// Each shot waits a fresh random interval between minFireRate and maxFireRate, which
		// default to 0.2 and 1.2 seconds.
		float fireTime = Random.Range(minFireRate, maxFireRate);
		// Vector2.Distance drops z, so only x and y separation counts.
		while(Vector2.Distance(transform.position, blurg.position) < attackRadius)
		{
			Run();
			time += Time.deltaTime;
			if(time > fireTime)
			{
				time = 0;
				fireTime = Random.Range(minFireRate, maxFireRate);
				Vector3 direction = (blurg.position - transform.position).normalized;
				projectileManager.Fire(transform.position, direction, this.projectileType, this.enemyType);
			}
			yield return new WaitForFixedUpdate();
		}
	}

	public IEnumerator WaitToAttack()
	{
		while(this.blurg == null)
		{
			yield return new WaitForFixedUpdate();
		}

		float distance = Vector2.Distance(transform.position, this.blurg.position);
		while(distance > runRadius)
		{
			distance = Vector2.Distance(transform.position, this.blurg.position);
			yield return new WaitForFixedUpdate();
		}
		while(distance > attackRadius)
		{
            Run();
			distance = Vector2.Distance(transform.position, this.blurg.position);
			yield return new WaitForFixedUpdate();
		}
	}

    float runForce = 30;
    float minAngle = -45;
    float maxAngle = 45;

	private void Run()
	{
		// The cap is the target's x velocity plus chaseDif. A target at 15 gives a cap of 17. A
		// target moving left fast enough to make the result negative falls back to cruisingSpeed
		// 10.
		float blurgSpeed = blurg.rigidbody.velocity.x + chaseDif;
        if (blurgSpeed < 0) blurgSpeed = cruisingSpeed;

		// Above the cap, x velocity is clamped down to it; below the cap, runForce accelerates the
		// jeep to the right. The jeep never pushes left.
		if(rigidbody.velocity.x >  blurgSpeed)
		{
			Vector3 velocity = rigidbody.velocity;
			velocity.x = blurgSpeed;
			rigidbody.velocity = velocity;
		}
		else
		{
			rigidbody.AddForce(Vector3.right * runForce, ForceMode.Acceleration);
		}
		
		rigidbody.AddForce(Vector3.down * extraGravity, ForceMode.Acceleration);


		AdjustAngle ();
	}

	private void AdjustAngle()
	{
		var angle = this.transform.eulerAngles;
		// eulerAngles gives z in the range 0 to 360. Subtracting 360 above 180 maps it to
		// -180..180, so 350 becomes -10 before the clamp to -45..45.
		if (angle.z > 180)
		{
			angle.z -= 360;
        }
		if (angle.z < minAngle && angle.z < 0)
		{
			angle.z = minAngle;
			this.transform.eulerAngles = angle;
		}
		else if (angle.z > maxAngle)
        {
			angle.z = maxAngle;
			this.transform.eulerAngles = angle;
		}
	}
}
