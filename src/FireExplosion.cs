/*
 * A growing fire blast. Explode places and shows it, Update widens its trigger and sprite for four
 * seconds, and any Burnable entering meanwhile is burned. While it is active, FixedUpdate keeps
 * its x on blurgRigid's x.
 */
using UnityEngine;

public class FireExplosion : MonoBehaviour {
	public Rigidbody rigidRef;
	public Transform explosionSprite;
	public bool hasExploded = false;
	public Rigidbody blurgRigid;
	private bool isActive = false;

	private SphereCollider fireCollider;
	private float fireColliderRadius;
	private float explodeTime = 0;
	private Vector3 explosionScale;
	
	void Start () {
		fireCollider = GetComponent<SphereCollider>();
        fireCollider.enabled = false;
        // The starting radius and sprite scale are kept so each Explode restarts from them.
        fireColliderRadius = fireCollider.radius;
		
		explosionScale = explosionSprite.localScale;
	}
	
	void Update () {
		if (isActive) {
			explodeTime += Time.deltaTime;
			if (hasExploded) {
				if (explodeTime < 4) {
					// Over four seconds the radius grows by about 240, and the sprite's x and y
					// scale each grow by about 200.
					fireCollider.radius += 60f * Time.deltaTime;
					
					Vector3 scale = explosionSprite.localScale;
					
					scale.x += 50f * Time.deltaTime;
					scale.y += 50f * Time.deltaTime;
					
					explosionSprite.localScale = scale;
				} else {
		            // Ending clears hasExploded, which PlayerControl's fire phase checks before
		            // calling Explode.
		            fireCollider.enabled = false;
					explosionSprite.gameObject.SetActive(false);
					
					hasExploded = false;
					isActive = false;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (hasExploded) {
			Burnable burnObj = other.GetComponent(typeof(Burnable)) as Burnable;
			if (burnObj != null) {
				burnObj.Burn(blurgRigid);
			}
		}
	}
	
	void FixedUpdate () {
		if (isActive) {
			Vector3 pos = transform.position;
			pos.x = blurgRigid.position.x;
			transform.position = pos;
		}
	}
	
	/// <summary>
	/// Stops at once without restoring radius or scale, which Explode restores.
	/// </summary>
	public void Reset () {
		fireCollider.enabled = false;
        explosionSprite.gameObject.SetActive(false);
		
		hasExploded = false;
		isActive = false;
	}
	
	public void Explode (Vector3 position) {
		transform.position = position;
		explodeTime = 0;
		hasExploded = true;
		isActive = true;
		fireCollider.enabled = true;
		fireCollider.radius = fireColliderRadius;
		explosionSprite.localScale = explosionScale;
        explosionSprite.gameObject.SetActive(true);
	}
}
