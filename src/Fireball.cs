/*
 * A reusable projectile. Fire places and aims it, and it expires after aliveTime seconds or on
 * hitting a Burnable not already on fire. Expiry parks it at (-1000, -1000) instead of destroying
 * it.
 */
using UnityEngine;

public class Fireball : MonoBehaviour {
	private float baseSpeed = 30f;
	private float speed;
	
	public float aliveTime = 5;
	public bool isActive = false;
	private Vector3 velocity = Vector3.zero;
	
	private Transform target;
	private Transform transformCache;
	
	private float targetSpeed;
	private Vector3 direction;
	
	float time = 0;

    void Start() {
        transformCache = transform;
    }

	public void Fire(Vector3 position, Vector3 direction, float blurgSpeed) {
        // Fire can run before Start, so the transform is cached here too.
        if (transformCache == null) {
            transformCache = transform;
        }
	    
		speed = blurgSpeed + baseSpeed;
		
		transformCache.position = position;
		isActive = true;
				
		this.direction = direction;
		
		float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		transformCache.eulerAngles = new Vector3(0, 0, angle);
		
		// Only x gets the player's speed: direction (0.8, -1, 0) with blurgSpeed 20 gives speed 50
		// and velocity (40, -30, 0).
		velocity = new Vector3(direction.x * speed, direction.y * baseSpeed, 0);
		rigidbody.velocity = velocity;
		time = 0;
	}
	
	void Update () {
		if (isActive) {
			time += Time.deltaTime;
			if (time > aliveTime) {
				isActive = false;
				MoveOffscreen();
				time = 0;
			}
		}
	}
	
	void OnTriggerEnter (Collider other) {
		if (isActive) {
			Burnable burnObj = other.GetComponent(typeof(Burnable)) as Burnable;
			// Each hit counts toward the fire-kill challenge statistic and passes the fireball's
			// velocity to Burn.
			if (burnObj != null && !burnObj.OnFire()) {
				StatisticsManager.challengeFireKilled++;
				burnObj.Burn(velocity);
				isActive = false;
				MoveOffscreen();
			}
		}
	}
	
	private void MoveOffscreen () {
		Vector3 pos = transformCache.position;
		pos.x = -1000;
		pos.y = -1000;
		transformCache.position = pos;
	}
}
