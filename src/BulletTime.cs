using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Slow down, bullet time! 
/// </summary>
public class BulletTime : MonoBehaviour
{
	private const string BULLET_TIME_FUNCTION = "StartBulletTime";
	/// <summary>
	/// The recovery loop stops once timeScale reaches 0.99, then snaps to exactly 1.
	/// </summary>
	private const float scaleBuffer = 0.01f;
	
	public static BulletTime activeInstance;
	
	/// <summary>
	/// How slow should the game get during this effect.
	/// </summary>
	public float minimumTimeScale = 0.5f;
	
	/// <summary>
	/// How fast the game should get back to normal.
	/// </summary>
	public float slowDownRate = 1;
	
	private float duration;
	private float scaleVelocity;
	private bool isActive;
	public float barrierDuration = 3;
	
	// Use this for initialization
	void Start ()
	{
		activeInstance = this;
		EventDispatcher<float>.AddReceiver(FloatListener);
		EventDispatcher<KeyValuePair<Barrier, Transform>>.AddReceiver(BarrierBroken);
	}
	
	/// <summary>
	/// Begin the effect for the given time.
	/// </summary>
	/// <param name='data'>
	/// Duration of the effect.
	/// </param>
	/// <param name='context'>
	/// context.
	/// </param>
	public void FloatListener(float data, int context)
	{
		// Requests arriving while the effect is running are dropped, not queued or extended.
		if(context == EventList.BULLET_TIME_START && !isActive)
		{
			duration = data;
			StartCoroutine(BULLET_TIME_FUNCTION);
		}
	}
	
	/// <summary>
	/// Slow the game down for a set duration, in seconds.
	/// </summary>
	/// <param name='duration'>
	/// Duration of time to slow.
	/// </param>
	public void BeginBulletTime(float duration)
	{
		if(!isActive)
		{
			this.duration = duration;
			StartCoroutine(BULLET_TIME_FUNCTION);
		}
	}
	
	public void BarrierBroken(KeyValuePair<Barrier,Transform> data, int context)
	{
		if(context == EventList.BARRIER_BROKEN && !isActive)
		{
			duration = barrierDuration;
			StartCoroutine(BULLET_TIME_FUNCTION);
		}
	}
	
	IEnumerator StartBulletTime()
	{	
		isActive = true;
		
		//Get the correct time scale for this frame.
		float timeAtCurrentFrame = 0;
		float deltaTime = 0;
		float timeAtLastFrame = 0;
		
		Time.timeScale = minimumTimeScale;
		// Real time is used because Time.time slows under the reduced timeScale. For example, a
		// duration of 1 lasts one real second.
		float targetTime = Time.realtimeSinceStartup + duration;
		
		while(Time.realtimeSinceStartup < targetTime)
		{		
			yield return null;
		}
		
		scaleVelocity = 0;
		timeAtLastFrame = Time.realtimeSinceStartup;
		
		while(Time.timeScale < (1 - scaleBuffer))
		{
			timeAtCurrentFrame = Time.realtimeSinceStartup;
		    // This is a real-time delta computed by hand, so easing back does not depend on the
		    // scaled frame time.
		    deltaTime = timeAtCurrentFrame - timeAtLastFrame;
		    timeAtLastFrame = timeAtCurrentFrame;
						
			// The SmoothDamp max speed is 100 and slowDownRate sets the smooth time.
			if(Time.timeScale > 0)
			{
				Time.timeScale = Mathf.SmoothDamp(Time.timeScale, 1, ref scaleVelocity, slowDownRate, 100f, deltaTime);
			}
			yield return null;
		}
		
		Time.timeScale = 1;
		
		isActive = false;
	}
}
