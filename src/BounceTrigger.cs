/*
 * Bumps living enemies that enter its sphere trigger while the player has health left. Each bump
 * plays a hit sound and shows a splash at the trigger's position.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class BounceTrigger : MonoBehaviour {
    public SoundManager soundManager;
    public bool changeSpeed = true;
    
    Rigidbody blurgRigid;
    SphereCollider sphereCollider;
   
    void Start() {
        blurgRigid = transform.parent.rigidbody;
        sphereCollider = (SphereCollider)collider;
        // Stays off until PlayerControl calls UpdateCollider(true) at launch or continue.
        sphereCollider.enabled = false;
    }

	void OnTriggerEnter(Collider other) {
		if (PlayerControl.health > 0)
        {
            AIBehaviour enemy = other.GetComponent(typeof(AIBehaviour)) as AIBehaviour;
            if (enemy != null && enemy.alive) {
                // The splash and the hit both use this trigger's position, not the enemy's.
                Vector3 bouncePosition = transform.position;

                soundManager.PlayHit();
                enemy.Hit(0, bouncePosition, true, WoolHitType.Bump);
                HitSplashManager.activeInstance.Deploy(bouncePosition);
            }
        }
    }
    
    public void UpdateCollider(bool enabled) {
        sphereCollider.enabled = enabled;
    }
}
