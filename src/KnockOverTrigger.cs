/*
 * Active only while no ability runs: any ability start disables it, and NO_ABILITY_ACTIVE enables
 * it.
 */
using UnityEngine;

public class KnockOverTrigger : MonoBehaviour {
	public Rigidbody blurgRigid;
	private bool isActive = false;

	void Start () {
		collider.enabled = false;
		EventDispatcher<int>.AddReceiver(new EventListener<int>(AbilityChanged));
	}

	void OnTriggerEnter(Collider other) {
        if (isActive) {
			AIBehaviour enemy = other.GetComponent(typeof(AIBehaviour)) as AIBehaviour;
	        // Any enemy component counts here, alive or not, and is bumped from this trigger's
	        // position.
	        if (enemy != null) {
				enemy.Hit (0, transform.position, true, WoolHitType.Bump);
			}
		}
    }
	
	private void AbilityChanged(int newAbility, int context) {
		if (context == EventList.ABILITY_STARTED) {
            collider.enabled = false;
			isActive = false;
        } else if (context == EventList.NO_ABILITY_ACTIVE) {
			collider.enabled = true;
			isActive = true;
		}
    }
}
