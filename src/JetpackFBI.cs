/*
 * A flying enemy run by a two-state FixedUpdate. Deploy enters Attack, where it flies at its
 * deploy speed and ticks a timer against the target's horizontal distance. Burn switches to
 * Burning, which speeds it up for burningTime seconds and then kills it. Kill forces a downward
 * velocity and hides the fire object.
 */
using UnityEngine;

public class JetpackFBI : AIBehaviour 
{
	public string burningDeathAnimation;
	public string burningAnimation;

	public Projectile.Type projectileType;
    public FireController fireController;
	public float attackRadius = 20;
	public float runRadius = 200;
	public float fireRate = 1;
	public float chaseDif = 7;
    public float shootOffset = 1.5f;
    public float accelForce = 10;

	/// <summary>
	/// One timer is shared: it measures the shot interval in Attack and the burn duration in
	/// Burning, and both entry points reset it.
	/// </summary>
	private float timer = 0;
    private float cruisingSpeed = 10;

	public override void Init()
	{
		if(fireController)
		{
            fireController.Init();
        }
	}

	private void StartAttacking()
	{
		timer = 0;
		ChangeAnimation (RUN_CALM);
		state = AiAction.Attack;
	}
	
	private void FixedUpdate () 
	{
		switch(state)
		{
		case AiAction.Attack:
			if(alive)
			{
				Attacking();
			}
			break;
		case AiAction.Burning:
			if(alive)
			{
				Burning();
			}
			break;
		}
	}


	public void Attacking()
	{
		Run(speed);
		timer += Time.deltaTime;
		if(blurg != null)
		{
			// Only horizontal separation is compared with attackRadius.
			float distance = Mathf.Abs(transform.position.x - blurg.position.x);
			if(timer > fireRate && distance < attackRadius)
			{
				timer = 0;
				Vector3 direction = (blurg.position - transform.position).normalized;
                Vector3 pos = transform.position;
                pos.y += shootOffset;
			}
		}
	}

    public override void Burn(Vector3 velocity)
    {
        // The guard stops repeated ignitions from replaying the sound and restarting the burn
        // timer.
        if (!burning)
        {
			base.Burn(velocity);
			timer = 0;
			ChangeAnimation (burningAnimation);
			state = AiAction.Burning;
            fireController.gameObject.SetActive(true);
        }
    }

    private void Burning()
    {
        timer += Time.deltaTime;

        // Because burning is now set, Run adds gravity instead of holding height. With the
        // defaults, a speed of 10 becomes 50 for 0.8 seconds, and then the enemy dies with
        // burningDeathAnimation.
        if (timer < burningTime)
        {
			Run(this.speed + burningSpeed);
        }
        else
        {
			// A zero speed makes the base Kill zero the velocity instead of applying explosion
			// force.
			Kill(0, transform.position, burningDeathAnimation, currencyValue);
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
        base.Kill(speed, position, animation, matterAdded);
        Vector3 velocity = rigidRef.velocity;
        // This is set after base.Kill, which zeroed the velocity for a zero-speed death, so the
        // body drops at 30 units per second.
        velocity.y = -30;
        rigidRef.velocity = velocity;
		if(fireController.gameObject.activeSelf)
		{
			fireController.gameObject.SetActive(false);
		}
    }

	public override void Deploy (Vector3 point, float speed, Transform blurg)
	{
		base.Deploy (point, speed, blurg);
		StartAttacking ();
	}
}
