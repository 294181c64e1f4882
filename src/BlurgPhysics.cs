/*
 * Swaps the player's collider material, drag, mass, gravity value and physics layer to match the
 * active ability. It listens on the integer event channel while enabled. Each ABILITY_STARTED
 * event selects one material and one property set by ability id. NO_ABILITY_ACTIVE or
 * CLEAR_ABILITIES restores the no-wool set.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class BlurgPhysics : MonoBehaviour {

	/// <summary>
	/// Materials and property sets below come in pairs: WoolChanged reads one of each for the same
	/// ability.
	/// </summary>
	public PhysicMaterial startingMaterial;
	public PhysicMaterial noWoolMaterial;
	public PhysicMaterial fleeceMaterial;
	
	public PhysicMaterial steelMaterial;
	public PhysicMaterial bubbleMaterial;
	public PhysicMaterial electricityMaterial;
	public PhysicMaterial possessionMaterial;
	public PhysicMaterial fireMaterial;

	public WoolPhysicsProperties startingProperties;
	public WoolPhysicsProperties noWoolProperties;
	public WoolPhysicsProperties fleeceProperties;

	public WoolPhysicsProperties steelProperties;
	public WoolPhysicsProperties bubbleProperties;
	public WoolPhysicsProperties electricityProperties;
	public WoolPhysicsProperties possessionProperties;
	public WoolPhysicsProperties fireProperties;

	/// <summary>
	/// Only the y component is written, taken from the chosen property set.
	/// </summary>
	private Vector3 gravity = new Vector3(0, -9.81f, 0);
        
    void OnStart() {
		collider.material = noWoolMaterial;
        rigidbody.drag = noWoolProperties.drag;
        rigidbody.mass = noWoolProperties.mass;
        gravity.y = noWoolProperties.gravity;
        gameObject.layer = noWoolProperties.physicsLayer;
    }

	private void OnEnable() {
        // OnDisable passes a new delegate for the same method on the same instance, and in C# such
        // delegates compare equal.
        EventDispatcher<int>.AddReceiver(new EventListener<int>(WoolChanged));
    }

    private void OnDisable() {
        EventDispatcher<int>.RemoveReceiver(new EventListener<int>(WoolChanged));
    }

    /// <summary>
    /// Changes the physics to match the new wool type.
    /// Context 23 = Set Ability
    /// </summary>
    private void WoolChanged(int newWoolType, int context) {
        if (context == EventList.ABILITY_STARTED) {
			PhysicMaterial newMaterial;
			WoolPhysicsProperties properties;
			
			switch (newWoolType) {
			case ChangeBlurgAbility.STARTING:
				newMaterial = startingMaterial;
				properties = startingProperties;
				break;
			case ChangeBlurgAbility.ROCK_SMASH:
				newMaterial = steelMaterial;
				properties = steelProperties;
				break;
			case ChangeBlurgAbility.FLOAT:
				newMaterial = bubbleMaterial;
				properties = bubbleProperties;
				break;
			case ChangeBlurgAbility.ELECTRICITY_ABILITY:
				newMaterial = electricityMaterial;
				properties = electricityProperties;
				break;
			case ChangeBlurgAbility.POSSESSION_ABILITY:
				newMaterial = possessionMaterial;
				properties = possessionProperties;
				break;
			case ChangeBlurgAbility.FIRE_ABILITY:
				newMaterial = fireMaterial;
				properties = fireProperties;
				break;
			// Any id without a case here, including unknown ones, falls back to the no-wool pair.
			default:
				newMaterial = noWoolMaterial;
				properties = noWoolProperties;
				break;
			}
			
			// Applies the chosen pair, and the layer change moves the object into that ability's
			// physics layer.
			collider.material = newMaterial;
	        rigidbody.drag = properties.drag;
	        rigidbody.mass = properties.mass;
	        gravity.y = properties.gravity;
	        gameObject.layer = properties.physicsLayer;
        } else if (context == EventList.NO_ABILITY_ACTIVE || context == EventList.CLEAR_ABILITIES) {
			collider.material = noWoolMaterial;
	        rigidbody.drag = noWoolProperties.drag;
	        rigidbody.mass = noWoolProperties.mass;
	        gravity.y = noWoolProperties.gravity;
		}
    }
}
