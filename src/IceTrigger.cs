/*
 * Bumps living enemies that touch it during the ice block ability, with a splash and hit sound at
 * the trigger's position.
 */
using UnityEngine;

public class IceTrigger : MonoBehaviour {
    public SoundManager soundManager;
    public Rigidbody blurgRigid;
    private bool isActive = false;
    
    private Collider iceCollider;
    
    void Start () {
        iceCollider = GetComponent<Collider>();
        // Disabled until an ice block start, and starts of other abilities leave it as it is.
        iceCollider.enabled = false;
		EventDispatcher<int>.AddReceiver(new EventListener<int>(AbilityChanged));
	}
	
	void OnTriggerEnter(Collider other) {
		// isActive and the collider's enabled state are switched together in AbilityChanged.
		if (isActive) {
			AIBehaviour enemy = other.GetComponent(typeof(AIBehaviour)) as AIBehaviour;
            if (enemy != null && enemy.alive) {
                Vector3 bouncePosition = transform.position;
                HitSplashManager.activeInstance.Deploy(bouncePosition);
                soundManager.PlayHit();
				enemy.Hit(0, bouncePosition, true, WoolHitType.Bump);
			}
		}
	}
	
	private void AbilityChanged(int newAbility, int context) {
		if (context == EventList.ABILITY_STARTED) {
	        if (newAbility == ChangeBlurgAbility.ICE_BLOCK_ABILITY) {
	            StopAllCoroutines();
            	isActive = true;
                iceCollider.enabled = true;
            }
       	} else if ((context == EventList.ABILITY_ENDED && newAbility == ChangeBlurgAbility.ICE_BLOCK_ABILITY) || context == EventList.CLEAR_ABILITIES) {
        	StopAllCoroutines();
			isActive = false;
        	iceCollider.enabled = false;
        }
    }
}
