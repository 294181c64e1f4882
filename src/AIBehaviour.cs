/*
 * Base behaviour for pooled enemies. Deploy places an enemy at a point and marks it alive, and
 * Reset parks it far off at (-1000, -1000). Hit, Freeze or a subclass's burn timer ends its life
 * through Kill or Freeze. Both of those post the enemy's currency value on ENEMY_KILLED, doubled
 * when RoundManager.roundDoubleFood is set, and count a kill in RoundManager. Subclasses move from
 * FixedUpdate through Run. Possess and Vacate add and remove PossessedListener on the int event
 * dispatcher so subclasses can react to ability events.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class AIBehaviour : MonoBehaviour, Burnable
{
	protected const string DEATH_COLLAPSE = "DeathCollapse";
	public const string DEATH_IMPACT = "DeathImpact";
	protected const string IDLE = "Idle";
	protected const string RUN_CALM = "RunCalm";
	protected const string RUN_PANIC = "RunPanic";

	public float explosionRadius = 10;
	public float explosionMultiplier = 50;
	public int currencyValue = 1;
    protected float burningSpeed = 40;
    protected float burningTime = .8f;
	protected float extraGravity = 80;

	public SoundManager soundManager = null;
	public ProjectileManager projectileManager = null;
    public AiAction currentState;
	public bool aliveOnStart = false;
	public Animator charAnimator = null;
	public bool readyToRemove = false;
	public bool flying = false;
	public GameObject iceSprite = null;
	public EnemyManager.EnemyType enemyType;

	public bool alive;
	protected AiAction state;
	protected Transform blurg;
	protected bool possessed;
	protected bool burning;
	protected float speed;
	private Transform transformRef;
	protected Rigidbody rigidRef;

	// Use this for initialization
	public virtual void Awake () 
	{
		// The rigidbody is cached before Deploy can run, because StopMovement, Run and Kill all
		// read rigidRef.
		this.rigidRef = rigidbody;
		this.transformRef = transform;
		if(this.aliveOnStart)
		{
			// Passing the current position keeps a scene-placed enemy where it stands. blurg is
			// null here, so no target is set.
			Deploy(transform.position, this.speed, null);
		}
	}

	public virtual void Init()
	{

	}

	public virtual void Deploy(Vector3 point, float speed, Transform blurg)
	{
		if(iceSprite != null)
		{
			iceSprite.SetActive(false);
		}

		this.blurg = blurg;
        alive = true;
		readyToRemove = true;
		this.speed = speed;

		// Only x and y come from point; z keeps whatever the transform already had.
		Vector3 pos = transform.position;
		pos.x = point.x;
		pos.y = point.y;
		transform.position = pos;
	}

	public virtual void Reset()
	{
        alive = false;
		MoveOffscreen();
	}

	private void MoveOffscreen()
	{
		Vector3 pos = transformRef.position; //so we don't call transform all the time
		pos.x = -1000;
		pos.y = -1000;
		transformRef.position = pos;
    }

    protected void StopMovement()
    {
        rigidRef.velocity = Vector3.zero;
    }

	public virtual void Hit(float speed, Vector3 position, bool kill, int matterAdded)
	{
		if(alive) //possession has 'hit' the enemy with an insignifigant speed. Don't want multiple sounds, so don't re-play death animation and sound.
		{
			// A zero speed picks DEATH_COLLAPSE and any other speed picks DEATH_IMPACT. The kill
			// flag is not read.
			Kill(speed, position, ((speed == 0) ? DEATH_COLLAPSE : DEATH_IMPACT), matterAdded);
        }
    }

    protected virtual void Kill(float speed, Vector3 position, string animation, int matterAdded)
    {
		// The reward is posted before alive is cleared. For example, currencyValue 1 posts 2 on a
		// double-food round. matterAdded is not used in this base method.
		EventDispatcher<float>.Post(RoundManager.roundDoubleFood ? currencyValue * 2 : currencyValue, EventList.ENEMY_KILLED);

		alive = false;
		readyToRemove = true;
		burning = false;
		StopMovement();
		ChangeAnimation(animation);
		if(speed == 0) //must be destroyed by possession. If I gave him the pos, speed, nothing would change except the right side of the ground would fly off into the air.
		{
			rigidRef.velocity = Vector3.zero;
		}
		else
		{
			// The force scales with the impact speed: speed 5 with the default multiplier 50 gives
			// an explosion force of 250, applied within radius 10 around position.
			rigidRef.AddExplosionForce(speed * explosionMultiplier, position, explosionRadius);
		}
		RoundManager.enemiesKilled++;
        state = AiAction.Dead;
	}

	protected void Run(float speed)
	{
		Vector3 velocity = rigidRef.velocity;
		velocity.x = speed;

		// A live flyer that is not burning has its vertical velocity pinned to 0. Grounded,
		// burning or dead bodies get extraGravity (80) added as downward acceleration on every
		// call.
		if(flying && alive && !burning)
		{
			velocity.y = 0;
		}
		else
		{
			rigidRef.AddForce(Vector3.down * extraGravity, ForceMode.Acceleration);
		}
		// Only x is overwritten here, so the y velocity kept or zeroed above is preserved.
		rigidRef.velocity = velocity;
	}

	public virtual void PossessedListener(int data, int context)
	{

	}

	public void ChangeAnimation(string animation)
	{
		if(charAnimator != null)
		{
			charAnimator.SetTrigger(animation);
		}
	}

	/// <summary>
	/// A receiver is added on each new possession and removed again on Vacate.
	/// </summary>
	public virtual void Possess()
	{
		// The guard keeps a second Possess from adding another receiver, and it stops dead or
		// frozen enemies from being possessed.
		if(!possessed && alive)
		{
			EventDispatcher<int>.AddReceiver(new EventListener<int>(PossessedListener));
			possessed = true;
		}
	}

	public virtual void Vacate()
	{
		// There is no guard here, so possessed is cleared even when the enemy was never possessed.
		EventDispatcher<int>.RemoveReceiver(new EventListener<int>(PossessedListener));
		possessed = false;
	}

    public virtual void Burn(Vector3 burningVelocity)
    {
		// This base version has no burning check, so each call plays the ignite sound. The
		// overrides in PlebScientist and the jetpack classes check burning first.
		soundManager.PlayIgnite();
        burning = true;
    }

	public virtual void Burn(Rigidbody blurgRigid)
	{
		// This only forwards the rigidbody's velocity, so overrides of the Vector3 overload apply
		// here too.
		Burn(blurgRigid.velocity);
	}

	/// <summary>
	/// Freeze repeats Kill's bookkeeping, but it applies no force, uses the IDLE trigger and shows
	/// the ice sprite. Frozen jetpack enemies are also counted separately.
	/// </summary>
	public virtual void Freeze()
	{
		if(iceSprite != null)
		{
			iceSprite.SetActive(true);
		}
		alive = false;
		readyToRemove = true;
		burning = false;
		StopMovement();
		ChangeAnimation(IDLE);
		rigidRef.velocity = Vector3.zero;
		RoundManager.enemiesKilled++;
        state = AiAction.Dead;
		
		EventDispatcher<float>.Post(RoundManager.roundDoubleFood ? currencyValue * 2 : currencyValue, EventList.ENEMY_KILLED);
		
		if(enemyType == EnemyManager.EnemyType.JetpackScientist || enemyType == EnemyManager.EnemyType.JetpackRocketDude)
		{
			StatisticsManager.roundJetpackFrozen++;
		}
	}

	public void DeathAnimationFinished()
	{
		readyToRemove = true;
	}

	public bool OnFire()
	{
		// This is true while burning and also for any dead or frozen enemy, since both states
		// clear alive.
		return (burning || !alive);
	}
}

/// <summary>
/// A serializable pairing of an event id with the AiAction to take, so Unity can store it in
/// serialized fields.
/// </summary>
[System.Serializable]
public class AIEventAction
{
    public int eventType;
    public AiAction action;

}
