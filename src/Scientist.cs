/*
 * An enemy that listens for the GUI round reset, which puts it back at its starting position,
 * stopped, alive and idle. Burning plays a burning animation for burningTime, then stops the fire
 * and dies with the collapse animation.
 */
using UnityEngine;

public class Scientist : AIBehaviour
{

	public string burningAnimation ;
	public string burningDeathAnimation ; 
	public FireController fireController ; 
	private Vector3 originalPosition ; 

	public override void Init ()
	{
		if ( fireController )
		{
			fireController.Init () ; 
		}
	}

	void Start()
	{
		GUIEventDispatcher <bool> .AddReceiver ( new GUIEventListener <bool> ( OnResetEvent ) ) ;

		// This is captured once in Start so that every Reset_Round can move the scientist back
		// here.
		originalPosition 			= transform.position ; 
		Init () ; 
		ChangeAnimation ( IDLE ) ; 
	}

	void OnResetEvent ( bool reverse , GUIEvent context )
	{
		if ( context == GUIEvent.Reset_Round)
		{
			base.Reset () ; 
			transform.position 		= originalPosition; 
			rigidRef.velocity		= Vector3.zero ; 
			alive 					= true ; 
			ChangeAnimation ( IDLE) ; 
		}
	}

	protected override void Kill ( float speed , Vector3 position , string animation , int matterAdded )
	{
		// The speed and animation passed in are ignored, and the death always uses speed 0 and
		// DEATH_COLLAPSE.
		base.Kill ( 0 , position , DEATH_COLLAPSE , matterAdded) ; 
	}

	protected System.Collections.IEnumerator Burning ()
	{
		ChangeAnimation ( burningAnimation ) ; 
		
		float time 				= Time.deltaTime ; 
		while ( time < burningTime )
		{
			time 							+= Time.deltaTime ; 
			yield return new WaitForFixedUpdate () ; 
		}
		if ( fireController )
		{
			fireController.StopFire () ; 
		}
		Kill ( 0, transform.position , DEATH_COLLAPSE , currencyValue) ; 
	}
	
	public override void Burn ( Vector3 velocity )
	{
		if ( ! burning )
		{
			base.Burn ( velocity) ; 
			// Stops every coroutine on this component before starting Burning, so only one burn
			// timer counts down.
			StopAllCoroutines () ; 
			StartCoroutine ( Burning () ) ; 
			if ( fireController )
			{
				fireController.StartFire () ; 
			}
		}
	}  
}
