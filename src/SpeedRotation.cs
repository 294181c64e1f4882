/*
 * Spins this transform about z in proportion to the speed source's x velocity while the player has
 * health left. Ice block stops rotation and zeroes the angle. Any other ability start, any ability
 * end, or a clear resumes rotation, and CAMERA_RESET also zeroes the angle.
 */
using UnityEngine;

public class SpeedRotation : MonoBehaviour
{
	public Rigidbody speedSource;
	
	public float baseRotationSpeed = -10;
	private float lostControlRotationSpeed = -3000;
	private PlayerControl playerControl;
	
	private bool rotate = true;
	
	void Start()
	{
		playerControl = speedSource.GetComponent<PlayerControl>();
		EventDispatcher<int>.AddReceiver(IntegerListener);
	}
	
	void Update()
	{
		if(PlayerControl.health > 0 && rotate)
		{	
			// With baseRotationSpeed -10, x velocity 40 and a 0.02 s frame, the transform turns -8
			// degrees; a negative x speed reverses the spin.
			transform.Rotate(new Vector3(0,0,1), baseRotationSpeed * Time.deltaTime * speedSource.velocity.x);
		}
	}
	
	void IntegerListener(int newAbility, int context)
	{
		if(context == EventList.ABILITY_STARTED)
		{
			if(newAbility == ChangeBlurgAbility.ICE_BLOCK_ABILITY)
			{
				rotate = false;
				transform.eulerAngles = Vector3.zero;
			}
			else
			{
				rotate = true;
			}					
		}
		else if(context == EventList.ABILITY_ENDED || context == EventList.CLEAR_ABILITIES)
		{
			rotate = true;
		}
		else if(context == EventList.CAMERA_RESET)
		{
			transform.eulerAngles = Vector3.zero;
		}
	}
}
