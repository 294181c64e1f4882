/*
 * During the fire ability, fires fireballs from this object's position while the screen is held,
 * passing the current movement speed.
 */
using UnityEngine;
using System.Collections;

public class CriticalMassFireTrigger : MonoBehaviour {
	public ProjectileManager projectileManager;
	private bool isActive = false;
	
	void Start () {
		EventDispatcher<int>.AddReceiver(new EventListener<int>(AbilityChanged));
	}
	
    /// <summary>
    /// time grows only while the screen is held. At 0.03 s per frame it passes 0.1 on the fourth
    /// held frame, fires, and then resets.
    /// </summary>
    private IEnumerator ShootsFireballs() {
        float time = 0;
    
        while (isActive) {
			if (PlayerTouch.isDown) {
	            time += Time.deltaTime;
	            
	            if (time > 0.1f) {
	                // x is random between 0.6 and 1 and y is -1, so every shot points downward
	                // with a positive x.
	                Vector3 direction = new Vector3(Random.Range(0.6f, 1.0f), -1, 0);
                    projectileManager.FireFireball(transform.position, direction, MovementForceAdjust.currentSpeed);
	                time = 0;
	            }
	        }
	        
	        yield return null;
	    }
	}
	
	/// <summary>
    /// Changes ability. Data is the new Ability ID. 
    /// Context 23 = Set Ability, Context 24 = Remove Ability
    /// </summary>
    private void AbilityChanged(int newAbility, int context) {
        if (context == EventList.ABILITY_STARTED && newAbility == ChangeBlurgAbility.FIRE_ABILITY) {
			isActive = true;
			// The coroutine exits on the first frame after isActive turns false.
			StartCoroutine(ShootsFireballs());
        } else if ((context == EventList.ABILITY_ENDED && newAbility == ChangeBlurgAbility.FIRE_ABILITY) || context == EventList.CLEAR_ABILITIES) {
			isActive = false;
        } 
    }	
}
