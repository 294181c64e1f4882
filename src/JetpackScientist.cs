/*
 * A flying scientist that chases at its deploy speed and can be possessed. While possessed it runs
 * until vacated, or runs casually for a while when the ACT_CASUAL ability starts. It burns to
 * death after burningTime. Both Kill and Freeze add to the career, challenge and round scientist
 * counts and to the jetpack-scientist counts.
 */
using UnityEngine;
using System.Collections;

public class JetpackScientist : AIBehaviour
{
	public string burningAnimation;
	public string burningDeathAnimation;
	public FireController fireController;
	public float runRadius = 200;
	public float chaseDif = 7;
	public float actCasualLimit = 4;

	protected float cruisingSpeed = 25;
    private float timer;

	public override void Init()
	{
		if(fireController)
		{
			fireController.Init();
		}
	}

	private void FixedUpdate()
	{
		switch(state)
		{
		// Possession does not change state, so during possession both this Chase case and the
		// possession coroutine call Run each fixed step with the same speed.
		case AiAction.Chase:
			if(alive)
			{
				Run(this.speed);
			}
			break;
		case AiAction.Burning:
			if(alive) Burning();
			break;
		}
	}

	private void Chase()
	{
		ChangeAnimation(IDLE);
		state = AiAction.Chase;
	}

	private IEnumerator PossessionRun()
	{
		ChangeAnimation(IDLE);
		while(true)
		{
			Run(this.speed);
			yield return new WaitForFixedUpdate();
		}
	}

	private IEnumerator ActCasual()
	{
		ChangeAnimation(IDLE);
		// The count starts at one frame's deltaTime and grows by deltaTime each fixed step. With
		// actCasualLimit 4, the casual run lasts about four seconds before PossessionRun takes
		// over.
		float time = Time.deltaTime;
		while(time < actCasualLimit)
		{
			time += Time.deltaTime;
			Run(this.speed);
			yield return new WaitForFixedUpdate();
		}
		StartCoroutine(PossessionRun());
	}
	
	private void Burning()
	{
		timer += Time.deltaTime;
		
		if(timer < burningTime)
		{
			Run(this.speed + burningSpeed);
		}
		else
		{
			Kill(0, transform.position, burningDeathAnimation, currencyValue);
		}
	}

	public override void Possess()
	{
		if(!possessed && alive)
		{
			base.Possess();
			// Stopping all coroutines first leaves only one possession routine running.
			StopAllCoroutines();
			StartCoroutine(PossessionRun());
		}
	}

	public override void Vacate()
	{
		base.Vacate();
		// Vacating kills the scientist with its current speed as the impact force, so a fast body
		// is flung by an explosion force of speed times explosionMultiplier.
		Kill(rigidRef.velocity.magnitude, transform.position, IDLE, currencyValue);
	}

	public override void PossessedListener(int data, int context)
	{
		// It only reacts while possessed; the receiver stays registered until Vacate.
		if(possessed && context == EventList.ABILITY_STARTED && data == ChangeBlurgAbility.ACT_CASUAL)
		{
			StopAllCoroutines();
            StartCoroutine(ActCasual());
        }
	}

	public override void Burn(Vector3 velocity)
	{
		if(!burning)
		{
			base.Burn(velocity);
			timer = 0;
			ChangeAnimation(burningAnimation);
			state = AiAction.Burning;
			fireController.gameObject.SetActive(true);
		}
	}

	public override void Reset()
	{
		if(fireController.gameObject.activeSelf)
		{
			fireController.gameObject.SetActive(false);
		}
		base.Reset();
	}

	protected override void Kill(float speed, Vector3 position, string animation, int matterAdded)
	{
		// DEATH_IMPACT is always used here, whatever animation the caller passes, including
		// burningDeathAnimation from Burning.
		base.Kill(speed, position, DEATH_IMPACT, matterAdded);
		if(fireController.gameObject.activeSelf)
		{
			fireController.gameObject.SetActive(false);
		}
		Vector3 velocity = rigidRef.velocity;
		velocity.y = -30;
		rigidRef.velocity = velocity;
		StatisticsManager.careerScientistsKilled++;
		StatisticsManager.challengeScientistsKilled++;
		StatisticsManager.roundScientistsKilled++;
		StatisticsManager.challengeJetpackScientistsKilled++;
		StatisticsManager.roundJetpackScientistsKilled++;
	}

	public override void Freeze()
	{
		// The base Freeze also adds to roundJetpackFrozen for this enemy type.
		base.Freeze();
		StatisticsManager.careerScientistsKilled++;
		StatisticsManager.challengeScientistsKilled++;
		StatisticsManager.roundScientistsKilled++;
		StatisticsManager.challengeJetpackScientistsKilled++;
		StatisticsManager.roundJetpackScientistsKilled++;
	}

	public override void Deploy (Vector3 point, float speed, Transform blurg)
	{
		base.Deploy (point, speed, blurg);
		Chase ();
	}
}
