/*
 * A boss enemy whose FixedUpdate cycles through states. WaitToAttack moves 20 below
 * MovementForceAdjust.currentSpeed until the target is within 30 units, where it preps, and then
 * under 10 units, where it slams. Attack holds the killAll collider on for 0.2 seconds and lasts
 * up to 1.5 seconds. Chase then runs ahead until 50 units in front and waits again. Kill acts as
 * damage, and Taunt holds the boss in place while the player's health is zero.
 */
using UnityEngine;

public class MuscleMat : AIBehaviour
{
	/// <summary>
	/// Reset restores health to 5, not the inspector default of 10 used before the first Reset.
	/// </summary>
	private const int BASE_HEALTH = 5;
	public BoxCollider killAll;
	public ParticleSystem smash;
	public int health = 10;
	public float punchHeight;
	
	private DimeCameraChase cameraChase;
	private float timer;
	private bool prepped = false;
	private PlayerControl playerControl;

	private float damagedSpeedUp;

	public override void Init()
	{
		alive = false;
		flying = false;
	}

	private void StartWaiting()
	{
		killAll.enabled = false;
		ChangeAnimation("CH-MuscleMat-Idle");
		rigidRef.velocity = Vector3.zero;
		state = AiAction.WaitToAttack;
	}

	private void StartAttacking()
	{
		rigidRef.velocity = Vector3.zero;
		killAll.enabled = true;
		charAnimator.ResetTrigger("CH-MuscleMat-Idle");
		ChangeAnimation("CH-MuscleMat-Slam");
		smash.Play();
		state = AiAction.Attack;
		timer = 0;
	}

	private void ResumeAttacking()
	{
		rigidRef.velocity = Vector3.zero;
		charAnimator.ResetTrigger("CH-MuscleMat-Idle");
		state = AiAction.Attack;
		timer = 0;
	}

	private void StartChasing()
	{
		killAll.enabled = false;
		transform.localScale = new Vector3(1f, 1f, 1f);
		state = AiAction.Chase;
		ChangeAnimation("CH-MuscleMat-Idle");
	}

	private void StartTaunt()
	{
		state = AiAction.Taunt;
		charAnimator.ResetTrigger("CH-MuscleMat-Idle");
		charAnimator.ResetTrigger("CH-MuscleMat-Slam");
		charAnimator.ResetTrigger("CH-MuscleMat-Prep");
		ChangeAnimation("CH-MuscleMat-Taunt");
	}

	private void FixedUpdate()
	{
		// Taunt starts when the player's health reaches zero. ResumeAttacking ends it once health
		// is back above zero; that path skips the slam animation and the collider.
		if(alive && PlayerControl.health <= 0 && state != AiAction.Taunt)
		{
			StartTaunt();
		}
		else if(PlayerControl.health > 0 && state == AiAction.Taunt)
		{
			ResumeAttacking();
		}

		if(damagedSpeedUp > 0)
		{
			// The speed burst decays at 400 per second, so the 50 set by a hit lasts 0.125
			// seconds.
			damagedSpeedUp -= Time.deltaTime * 400;
			if(damagedSpeedUp < 0)
			{
				damagedSpeedUp = 0;
			}
		}

		switch(state)
		{
		case AiAction.Attack:
			if(alive)
			{
				Attacking();
			}
			break;
		case AiAction.Chase:
			if(alive)
			{
				Chase();
			}
			break;
		case AiAction.WaitToAttack:
			if(alive)
			{
				WaitToAttack();
			}
			break;
		case AiAction.Taunt:
			// Taunt calls Run(0) without checking alive.
			Run(0);
			break;
		}
	}

	private void Chase()
	{
		// For example, a currentSpeed of 40 gives a chase speed of 70, plus any remaining burst.
		Run(MovementForceAdjust.currentSpeed + 30 + damagedSpeedUp);
		if(transform.position.x - blurg.position.x > 50)
		{
			StartWaiting();
		}
	}

	private void WaitToAttack()
	{
		if(blurg != null)
		{
			Run(MovementForceAdjust.currentSpeed - 20);
			
			float distance = transform.position.x - blurg.position.x;
			// A positive distance means the boss is ahead of the target. prepped makes the prep
			// trigger fire once. If the boss is first seen already under 10 units, it preps on
			// that step and slams on the next one.
			if (distance < 30 && !prepped)
			{
				transform.localScale = new Vector3(-1f, 1f, 1f); //flip me around!
				charAnimator.ResetTrigger("CH-MuscleMat-Idle");
				ChangeAnimation("CH-MuscleMat-Prep");
				prepped = true;
			}
			else if (distance < 10)
			{
				prepped = false;
				StartAttacking();
			}
		}
	}

	public void Attacking()
	{
		timer += Time.deltaTime;
		// The killAll collider stays enabled for only the first 0.2 seconds of the attack.
		if(timer > .2f && killAll.enabled)
		{
			killAll.enabled = false;
		}

		if(damagedSpeedUp > 0)
		{
			Run(damagedSpeedUp);
		}
		else
		{
			Run(0);
		}
		// While the player has FIRE_ABILITY, the attack ends after 0.3 seconds instead of 1.5.
		if(timer >= 1.5f || (timer > .3f && PlayerControl.currentAbility == ChangeBlurgAbility.FIRE_ABILITY))
		{
			StartChasing();
		}
	}

	/// <summary>
	/// This override is empty, so MuscleMat never burns and never plays the ignite sound.
	/// </summary>
	public override void Burn(Vector3 velocity)
	{
	}

	public override void Reset()
	{
		timer = 0;
		health = BASE_HEALTH;
		this.prepped = false;
		killAll.enabled = false;
		base.Reset();
	}

	public override void Deploy (Vector3 point, float speed, Transform blurg)
	{
		base.Deploy (point, speed, blurg);
		killAll.enabled = false;
		prepped = false;
		alive = true;
		// blurg must carry a PlayerControl, because every Kill calls DamageJump on it.
		this.playerControl = blurg.GetComponent<PlayerControl>();
		StartWaiting();
	}

	protected override void Kill (float speed, Vector3 position, string animation, int matterAdded)
	{
		// Every hit triggers the player's DamageJump, including hits that are not fatal.
		playerControl.DamageJump();
		health--;
		damagedSpeedUp = 50;
		if(health <= 0)
		{
			StatisticsManager.roundMuscleMatKilled++;
			alive = false;
			charAnimator.ResetTrigger("CH-MuscleMat-Idle");
			ChangeAnimation("CH-MuscleMat-Death"); //Need to keep this animation separate from Kill() so that we can trigger while already burning (else would be overrided) and so that it doesn't trigger SFX explosion when you throw a brick at em'
			// The boss's currencyValue replaces the matterAdded passed in.
			base.Kill(speed, position, animation, currencyValue);
		}
		else
		{
			ChangeAnimation("CH-MuscleMat-Hurt");
		}
	}
}
