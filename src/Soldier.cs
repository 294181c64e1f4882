/*
 * An enemy that, once deployed, runs at speed and fires projectiles leftward while the blurg is
 * within attackRadius horizontally. FixedUpdate dispatches on state to Attacking or Burning, which
 * share the timer field. Burning speeds it up for burningTime and then kills it. When warn is set,
 * a warning object follows it and sticks to the camera's right edge while the soldier is beyond
 * it.
 */
using UnityEngine;

public class Soldier : AIBehaviour
{
	public Transform 								shootLocation ;
	public float 									attackRadius			                = 20 ;
	public float 									fireRate 												= 1 ; 
	public float 									shootOffset 										= 1.5f;
	public GameObject 					warning ; 
	public bool 							warn ; 
	public string [] 								firingAnimations ; 
	public string 							burningDeathAnimation ;
	public string 							burningAnimation ; 
	public FireController 				fireController ; 
	public Projectile.Type 				projectileType ;
	private float 								timer ;
	private DimeCameraChase 							cameraChase ; 

	

	public override void Init ()
	{
		if ( fireController )
		{
			fireController.Init () ; 
		}
	}

	void Start()
	{
		if ( warn ) 
		{
			cameraChase 		= Camera.main.GetComponent <DimeCameraChase> () ; 		
		}
	}

	void StartAttacking ()
	{
		// Starting the timer at fireRate lets the first shot fire on the first step where the
		// timer passes fireRate while the blurg is in range.
		timer 						= fireRate ; 
		ChangeAnimation ( IDLE ) ; 
		state 						= AiAction.Attack ; 
	}

	void FixedUpdate ()
	{
		switch ( state )
		{
			case AiAction.Attack : 
			{
				if ( alive)
				{
					Attacking () ;
				} 
				break ; 
			}
			case AiAction.Burning : 
			{
				if ( alive)
				{
					Burning () ; 
				}
				break ; 
			}
		} 
	}

	void Update ()
	{
		if ( alive & state == AiAction.Attack)
		{
			ShowWarning () ; 
		}
	}

	public void Attacking ()
	{
		Run (  speed ) ; 
		
		// Attacking is called from FixedUpdate, so Time.deltaTime here is the fixed step.
		timer 															+= Time.deltaTime ; 
		if ( blurg != null && projectileType != Projectile.Type.None )
		{
			// Only horizontal distance counts: with attackRadius 20, a soldier at x 115 and the
			// blurg at x 100 gives 15, so it can fire.
			float difference 										= transform.position.x - blurg.position.x ; 
			difference 													= Mathf.Abs ( difference ) ; 
			if ( timer > fireRate && difference < attackRadius )
			{
				timer 													= 0 ; 
				Vector3 direction 								= Vector3.left ; 
				projectileManager.Fire ( shootLocation.position , direction , projectileType, enemyType ) ;
			}
		}
	}
	public override void Burn ( Vector3 velocity)
	{
		if ( ! burning)
		{
			base.Burn ( velocity ) ; 

			// The attack timer becomes the burn clock, so it restarts from zero here.
			timer 													= 0 ; 
			ChangeAnimation ( IDLE ) ; 
			state 													= AiAction.Burning ; 
			fireController.gameObject.SetActive ( true ) ;
		}
	}
	void Burning ()
	{
		timer															+= Time.deltaTime ; 
		if ( timer < burningTime )
		{
			Run ( speed + burningSpeed ); 
		}
		else
		{
			Kill (  0 , transform.position , burningDeathAnimation , currencyValue) ;
		}
	}
	public override void Reset ()
	{
		if ( fireController.gameObject.activeSelf )
		{
			fireController.gameObject.SetActive ( false ) ; 
		}
		base.Reset () ; 		 
	}

	public override void Deploy ( Vector3 point , float speed , Transform blurg)
	{
		base.Deploy ( point, speed , blurg ) ; 
		StartAttacking () ; 
		if ( warn && warning != null)
		{
			warning.SetActive ( true ) ; 
		}
	}
	protected override void Kill ( float speed  , Vector3 position , string animation , int matterAdded)
	{
		// Every death uses DEATH_IMPACT whatever the caller passes, including
		// burningDeathAnimation from Burning.
		animation =DEATH_IMPACT;


		charAnimator.ResetTrigger(IDLE);

		base.Kill ( speed , position , animation , matterAdded ) ; 
		if ( warn && warning != null)
		{
			warning.SetActive ( false ) ; 
		}
		StatisticsManager.challengeAgentsKilled++;
		if ( fireController.gameObject.activeSelf )
		{
			fireController.gameObject.SetActive ( false ) ; 
		}
		// After the base kill, this keeps the horizontal and depth velocity but sets the vertical
		// speed to -30.
		Vector3 v 			= rigidRef.velocity;
		v.y = -30;

		rigidRef.velocity = v;
	}
	public override void Freeze ()
	{
		base.Freeze () ; 
		// Freezing counts toward challengeAgentsKilled the same way a kill does.
		StatisticsManager.challengeAgentsKilled++;
	}

	void ShowWarning ()
	{
		if ( warn && warning != null)
		{
			float rightBounds 								= cameraChase.GetCameraRightCurrent() ; 
			Vector3 position 								= warning.transform.position ; 
			position.y 											= transform.position.y + 10;
			// Example: with the camera's right edge at 50 and the soldier at 60, the warning moves
			// under the camera at x 43, 10 units above the soldier.
			if ( transform.position.x > rightBounds - 7)
			{
				// The parent and x change only when the soldier switches sides; in between, the
				// warning keeps its x and moves with its current parent.
				if ( ! warning.transform.parent.Equals ( cameraChase.transform) )
				{
					position.x 										= rightBounds - 7 ; 
					warning.transform.parent 						= cameraChase.transform ;   					
				}
			}
			else
			{
				if ( warning.transform.parent.Equals ( cameraChase.transform) )
				{
					position.x 										= transform.position.x ; 
					warning.transform.parent 						= transform ;
				}
			}
			warning.transform.position 			= position ; 			
		}
	}
}
