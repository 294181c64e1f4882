/*
 * Drives horizontal speed directly. Each physics step, while this object is moving and the static
 * controlled flag is on, x velocity is overwritten with the static currentSpeed, and y and z are
 * left to physics. Releasing this transform starts movement at throwVelocity. Any ability start
 * other than STARTING also starts it, and ROUND_OVER stops it. Both statics are shared by every
 * instance.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class MovementForceAdjust : MonoBehaviour
{
	public static bool controlled = true;

	public static float currentSpeed = 0;
	
	private bool isPlayerMoving = false;
	public float throwVelocity = 40;
	
	// Use this for initialization
	void Start ()
	{
		EventDispatcher<Transform>.AddReceiver(BlurgChanges);
		EventDispatcher<int>.AddReceiver(IntegerChanges);
	}
	
	void FixedUpdate()
	{
		if(isPlayerMoving && controlled)
		{
			// A negative speed is written back as 0, so the object is never driven backward.
			if(currentSpeed < 0)
			{
				currentSpeed = 0;	
			}
			
			Vector3 adjustedVelocity = rigidbody.velocity;
			adjustedVelocity.x = currentSpeed;
			rigidbody.velocity = adjustedVelocity;
		}
	}
	
	public void BlurgChanges(Transform player, int context)
	{	 
	    if(transform.Equals(player))
	    {
		    if(context == EventList.BLURG_RELEASED)
		    {
			    isPlayerMoving = true;
				currentSpeed = throwVelocity;
				controlled = true;
			}
		}
	}
	
	public void IntegerChanges(int data, int context)
	{
		if(context == EventList.ABILITY_STARTED && data != ChangeBlurgAbility.STARTING && !isPlayerMoving)
		{
			isPlayerMoving = true;
			controlled = true;
		}
		else if(context == EventList.ROUND_OVER)
		{
			isPlayerMoving = false;
		}
	}
}
