/*
 * A ground scientist that runs at its deploy speed and can be possessed. While possessed it runs
 * in panic, or runs calmly for actCasualLimit seconds after ACT_CASUAL starts. It burns for
 * burningTime before collapsing. Its private Run sets only the x velocity, with none of the base
 * Run's gravity or flying handling. Both Kill and Freeze add to the career, challenge and round
 * scientist counts.
 */
using UnityEngine;
using System.Collections;

public class PlebScientist : AIBehaviour 
{
	public FireController fireController;
	public float runRadius = 200;
    public float chaseDif = 7;
    public float actCasualLimit = 4;
    public float accelForce = 10;
	
	protected float cruisingSpeed = 25;
	private float timer;

	public override void Init()
	{
		if(fireController)
		{
			this.fireController.Init();
		}
	}

    private void Chase()
    {
		ChangeAnimation(RUN_CALM);
		state = AiAction.Chase;
	}

	private void FixedUpdate()
	{
		switch(state)
		{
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

	private void Run(float newSpeed)
	{
        Vector3 v = rigidRef.velocity;
		v.x = newSpeed;
        rigidRef.velocity = v;
    }

	private IEnumerator PossessionRun()
	{
		ChangeAnimation(RUN_PANIC);
		while(true)
		{
			Run(this.speed);
			yield return new WaitForFixedUpdate();
		}
	}

    private IEnumerator ActCasual()
    {
		ChangeAnimation(RUN_CALM);
        // The casual run lasts about actCasualLimit seconds of fixed steps (4 by default) before
        // it falls back to the panic run.
        float time = Time.deltaTime;
        while (time < actCasualLimit)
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
			burning = false;
			// Speed 0 makes the base Kill zero the velocity, so the scientist collapses in place
			// with no reward passed as matterAdded.
			Kill(0, transform.position, DEATH_COLLAPSE, 0);
		}
	}

	public override void Possess()
	{
		if(!possessed && alive)
		{
			base.Possess();
			StopAllCoroutines();
			StartCoroutine(PossessionRun());
		}
	}
    
	public override void Vacate()
	{
		base.Vacate();
		// DEATH_COLLAPSE is passed directly, so the animation does not depend on speed. The
		// explosion force still uses the current speed unless it is zero.
		Kill(rigidRef.velocity.magnitude, transform.position, DEATH_COLLAPSE, currencyValue);
	}

	public override void PossessedListener(int data, int context)
	{
		if(possessed && context == EventList.ABILITY_STARTED && data == ChangeBlurgAbility.ACT_CASUAL)
		{
            StopAllCoroutines();
            StartCoroutine(ActCasual());
        }
	}

    public override void Burn(Vector3 velocity)
    {
		// The alive check stops dead or frozen scientists from igniting. burning is set here and
		// again by base.Burn.
		if(!burning && alive)
		{
			burning = true;
			timer = 0;
			base.Burn(velocity);
			ChangeAnimation(RUN_PANIC);
			state = AiAction.Burning;
            fireController.gameObject.SetActive(true);
        }
    }

    public override void Reset()
    {
		if(fireController.gameObject.activeInHierarchy)
		{
			fireController.gameObject.SetActive(false);
		}
		base.Reset();
    }

    protected override void Kill(float speed, Vector3 position, string animation, int matterAdded)
    {
        // Hazmat's Kill and FriendlyKill reach this through base, so hazmat deaths also count as
        // scientist kills.
        base.Kill(speed, position, animation, matterAdded);
		StatisticsManager.careerScientistsKilled++;
		StatisticsManager.challengeScientistsKilled++;
		StatisticsManager.roundScientistsKilled++;
		if(fireController.gameObject.activeInHierarchy)
		{
			fireController.gameObject.SetActive(false);
		}
    }
    
	public override void Freeze()
	{
		base.Freeze();
		StatisticsManager.careerScientistsKilled++;
		StatisticsManager.challengeScientistsKilled++;
		StatisticsManager.roundScientistsKilled++;
	}

    public override void Deploy(Vector3 point, float speed, Transform blurg)
    {
        base.Deploy(point, speed, blurg);
        Chase();
    }
}
