/*
 * Runs the fire aura during the fire ability. Its trigger burns Burnable objects, and Update moves
 * the fire controller onto this trigger's x and y while keeping the controller's own z. When fire
 * is the first non-starting ability since the last round over, it also posts the pick-up and
 * release pair and sets base speed.
 */
using UnityEngine;

public class FireTrigger : MonoBehaviour {
	public Rigidbody blurgRigid;
	public FireController fireController;
	public BlurgAnimation blurgAnimation;
	private bool isActive = false;

	private SphereCollider fireCollider;
	private bool launched = false;
	
	private float fireColliderRadius;

	void Start () {
		// Init runs before the subscription, so the controller is ready before any StartFire.
		fireController.Init();
		fireCollider = GetComponent<SphereCollider>();
        fireCollider.enabled = false;
        fireColliderRadius = fireCollider.radius;
		
		EventDispatcher<int>.AddReceiver(new EventListener<int>(AbilityChanged));
	}
	
	void Update () {
		if (isActive) {
			Vector3 pos = transform.position;
			pos.z = fireController.transform.position.z;
			fireController.transform.position = pos;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (isActive) {
			Burnable burnObj = other.GetComponent(typeof(Burnable)) as Burnable;
			if (burnObj != null) {
				burnObj.Burn(blurgRigid);
			}
		}
	}
	
	public void Reset () {
		fireController.StopFire();
		fireCollider.enabled = false;
		fireCollider.radius = fireColliderRadius;
		isActive = false;
	}
		
	private void AbilityChanged (int newAbility, int context) {
		if (context == EventList.ABILITY_STARTED) {
	        if (newAbility == ChangeBlurgAbility.FIRE_ABILITY) {
				// launched stays false until a non-starting ability begins in the round, so only
				// the first fire start posts the pick-up and release pair.
				if (!launched) {
					EventDispatcher<Transform>.Post(transform.parent, EventList.BLURG_PICKED_UP);
					EventDispatcher<Transform>.Post(transform.parent, EventList.BLURG_RELEASED);
					MovementForceAdjust.currentSpeed = PlayerProfile.baseSpeed;
					
					launched = true;
				}
				fireController.StartFire();
                fireCollider.enabled = true;
				isActive = true;
            } else if (newAbility != ChangeBlurgAbility.STARTING) {
            	// Any other non-starting ability counts as launched, so a later fire start in the
            	// same round skips the pick-up and release posts.
            	launched = true;
			}
       	} else if ((context == EventList.ABILITY_ENDED && newAbility == ChangeBlurgAbility.FIRE_ABILITY) || context == EventList.CLEAR_ABILITIES) {
			fireController.StopFire();
            fireCollider.enabled = false;
			fireCollider.radius = fireColliderRadius;
			isActive = false;
        } else if (context == EventList.ROUND_OVER) {
        	// Cleared each round, so the next round's first fire start posts the pair again.
        	launched = false;
        }
    }
}
