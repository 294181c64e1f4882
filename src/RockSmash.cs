/*
 * Runs the rock smash ability as a small state machine driven from FixedUpdate. When ROCK_SMASH
 * starts, StartSmash enables sphereCollider, locks abilities through AbilityManager.abilityLocked
 * and, if BlurgHillCharge reports ground, hops at hopVelocity. CheckSmash then waits hopDuration
 * and forces a fixed downward speed until isGrounded turns true. On landing it widens
 * rockSmashCollider to maxCollisionSize, plays particles and sound, unlocks abilities, and later
 * shrinks the collider to rollingRadius. Round over, clear-abilities and ability-ended events stop
 * particles or disable sphereCollider. The static isSmashing is the shared busy flag.
 */
using UnityEngine;
using System.Collections;

public class RockSmash : MonoBehaviour
{
	private const string SMASH_METHOD = "Smash";
	private const float PARTICLE_OFFSET = 1.4f;
	
	public SoundManager soundManager;
	public BlurgAnimation blurgAnimation;  
    public ParticleSystem smashParticles;
	public SphereCollider sphereCollider;
	public RockSmashCollider rockSmashCollider;
	public Vector3 rockPosition;
	public SphereCollider blurgCollision;
	
	public float rotationForce = 500;
	
	public float smashForce = 100;
	public float stallTime = 0.2f;
	public float velocityBoost = 5;
	public float smashTime = 0.1f;
	public float bulletTimeLength = 1;
	public float maxCollisionSize = 15;
	public float maxHeight = 10;
	public float particleSize = 5;
	public float rollingRadius = 3;
	public float hopVelocity = 40;
	public float hopDuration = 0.2f;
	/// <summary>
	/// The downward speed, 160, is set on every step of the fall and replaces whatever y velocity
	/// the body had.
	/// </summary>
	private float smashVelocity = 160f;
	
	private BlurgHillCharge hillCharge;
	private bool isActive = false;
	private bool launched = false;
	/// <summary>
	/// Seconds since the hop began, compared with hopDuration in CheckSmash.
	/// </summary>
	private float hopTimer;
	
	static public bool isSmashing = false;
	
	// Use this for initialization
	void Start ()
	{	
		sphereCollider.enabled = false;
		hillCharge = GetComponent<BlurgHillCharge>();
		EventDispatcher<int>.AddReceiver(IntegerListener);
	}
	
	public void SmashDown()
	{
		// While isSmashing is set, repeat calls do nothing.
		if(!isSmashing)
		{
			StartSmash();
		}
	}
	
	public void IntegerListener(int data, int context)
	{
		if(context == EventList.ABILITY_STARTED)
		{
			if(data == ChangeBlurgAbility.ROCK_SMASH)
			{
				// A new ROCK_SMASH restarts from a clean state. StopAllCoroutines does not cancel
				// a pending Invoke of RollingSize.
				StopAllCoroutines();
				if(isActive)
				{
					smashParticles.Stop();
					sphereCollider.enabled = false;
					isActive = false;
				}
				StartSmash();
			}

			// launched is set by every ability start except STARTING, and cleared only on
			// ROUND_OVER.
			if(data != ChangeBlurgAbility.STARTING)
			{
				launched = true;
			}
		}
		else if(context == EventList.ROUND_OVER)
		{
			smashParticles.Stop();
			sphereCollider.enabled = false;
			isActive = false;
			StopAllCoroutines();
			launched = false;
		}
		else if(context == EventList.ABILITY_ENDED && data == ChangeBlurgAbility.ROCK_SMASH)
		{
			smashParticles.Stop();
			sphereCollider.enabled = false;
			isActive = false;
		}
		else if(context == EventList.ABILITY_ENDED || (context == EventList.ABILITY_STARTED && data != ChangeBlurgAbility.ROCK_SMASH))
		{
			// Reached by ABILITY_ENDED for abilities other than ROCK_SMASH; it disables only
			// sphereCollider and leaves particles and isActive as they are.
			sphereCollider.enabled = false;
		}
		else if(context == EventList.CLEAR_ABILITIES)
		{
			if(isActive)
			{
				smashParticles.Stop();
				sphereCollider.enabled = false;
				isActive = false;
			}
			StopAllCoroutines();
		}
	}
	
	/// <summary>
	/// A rise already faster than verticalSpeed gets a 20 percent boost instead of being lowered.
	/// With verticalSpeed 40, a y of 50 becomes 58, while a y of 10 becomes 40. x and z are kept.
	/// </summary>
	private void Jump(float verticalSpeed, float horizontalSpeed)
	{	
		Vector3 jump = rigidbody.velocity;
		
		if(jump.y > verticalSpeed)
		{
			jump.y += 0.2f * verticalSpeed;
		}
		else
		{
			jump.y = verticalSpeed;
		}
		
		rigidbody.velocity = jump;
		// Cleared by hand so CheckSmash does not take the old grounded value as a landing before
		// BlurgHillCharge checks again. Since the flag is already false, no BLURG_LEFT_GROUND is
		// posted for this hop.
		hillCharge.isGrounded = false;
	}
	
	private void StartSmash()
	{
		isSmashing = true;
		isActive = true;
		sphereCollider.enabled = true;
		// Abilities stay locked from here until the landing branch of CheckSmash unlocks them.
		AbilityManager.abilityLocked = true;
		smashParticles.Stop();
		smashParticles.transform.localScale = Vector3.one;
		hopTimer = 0;
		
		if(hillCharge.isGrounded)
		{
			Jump(hopVelocity, rigidbody.velocity.x);
		}
		else
		{
			// Starting in the air skips the hop. hopTimer equals hopDuration, grows past it on the
			// first FixedUpdate, and the fall begins on the second.
			hopTimer = hopDuration;
		}
	}
	
	void FixedUpdate()
	{
		CheckSmash();
	}
	
	private void CheckSmash()
	{
		if(isSmashing)
		{
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so with a 0.02 s step and
			// hopDuration 0.2 the hop lasts about ten steps.
			if(hopTimer > hopDuration)
			{
				if(!hillCharge.isGrounded)
				{
					Vector3 fallVelocity = rigidbody.velocity;
					// Only y is overwritten, so horizontal speed set elsewhere, such as by
					// MovementForceAdjust, carries through the fall.
					fallVelocity.y = -smashVelocity;
					rigidbody.velocity = fallVelocity;
				}
				else
				{
					// The collider is enlarged to maxCollisionSize for the impact, then shrunk to
					// rollingRadius after smashTime.
					rockSmashCollider.SetSize(maxCollisionSize);
					Vector3 particlePos = smashParticles.transform.position;
					// Particles go PARTICLE_OFFSET (1.4) to the right of the player at its height,
					// keeping their own z.
					particlePos.x = transform.position.x + PARTICLE_OFFSET;
					particlePos.y = transform.position.y;
					smashParticles.transform.position = particlePos;
					smashParticles.Play();
					soundManager.PlayMeteorSmash();
					
					hopTimer = 0;
					
					// RollingSize runs smashTime later (0.1 s by default), so the wide impact
					// radius lasts only that long.
					Invoke("RollingSize", smashTime);
					AbilityManager.abilityLocked = false;
					isSmashing = false;
				}
			}
			else
			{
				hopTimer += Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// A coroutine form of the same sequence: hop and wait if grounded, lock abilities, fall at
	/// smashVelocity each frame until grounded, then the same landing steps. Unlike StartSmash, it
	/// leaves sphereCollider as it is.
	/// </summary>
	private IEnumerator Smash()
	{
		isSmashing = true;
		isActive = true;
		smashParticles.Stop();
		smashParticles.transform.localScale = Vector3.one;
		float time = 0;
		
		if(hillCharge.isGrounded)
		{
		    Jump(hopVelocity, rigidbody.velocity.x);
		    
		    while(time < hopDuration)
			{
				time += Time.deltaTime;
			
				yield return null;
			}
		}
		
		AbilityManager.abilityLocked = true;
		time = 0;
		
		while(!hillCharge.isGrounded)
		{
			Vector3 fallVelocity = rigidbody.velocity;
			fallVelocity.y = -smashVelocity;
			rigidbody.velocity = fallVelocity;
			
			yield return null;
		}
		
		rockSmashCollider.SetSize(maxCollisionSize);
		Vector3 particlePos = smashParticles.transform.position;
		particlePos.x = transform.position.x + PARTICLE_OFFSET;
		particlePos.y = transform.position.y;
		smashParticles.transform.position = particlePos;
		smashParticles.Play();
		soundManager.PlayMeteorSmash();
		
		time = 0;
		
		Invoke("RollingSize", smashTime);
		AbilityManager.abilityLocked = false;
		isSmashing = false;	
	}
	
	private void RollingSize()
	{
		rockSmashCollider.SetSize(rollingRadius);
	}
}
