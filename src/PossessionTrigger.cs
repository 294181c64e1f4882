/*
 * Catches the first collider found in its trigger volume while the possession ability is armed,
 * and reports it as the possession target. ABILITY_STARTED with POSSESSION_ABILITY arms it and
 * enables the collider, and ABILITY_ENDED for the same ability disarms it. The first OnTriggerStay
 * while armed stores the other transform, which Update posts as ENEMY_POSSESSED.
 */
using UnityEngine;

public class PossessionTrigger : MonoBehaviour
{
	public Transform possessedTarget;
	private bool isActive = false;
	private bool fireEventFlag = false;
	private Transform enemy;
	
	Collider possesionCollider;
	
	// Use this for initialization
	void Start ()
	{
		possesionCollider = GetComponent<Collider>();
		EventDispatcher<int>.AddReceiver(AbilityChanged);
		possesionCollider.enabled = false;
	}
	
	void OnTriggerStay(Collider other)
	{
		if(isActive)
		{
			// Disarming at once takes a single collider even when several overlap. No component
			// check happens here; PossessionManager ignores targets without AIBehaviour.
			isActive = false;
			possesionCollider.enabled = false;
			possessedTarget = other.transform;
			enemy = other.transform;
			// The ENEMY_POSSESSED post is deferred to Update instead of being dispatched from inside
			// the physics callback.
			fireEventFlag = true;
		}
	}
	
	void Update()
	{
		if(fireEventFlag)
		{
			EventDispatcher<Transform>.Post(enemy, EventList.ENEMY_POSSESSED);
			fireEventFlag = false;
		}
	}
	
	private void AbilityChanged(int ability, int context)
	{
		if(context == EventList.ABILITY_STARTED && ability == ChangeBlurgAbility.POSSESSION_ABILITY)
		{
			isActive = true;
			possesionCollider.enabled = true;
		}
		else if(context == EventList.ABILITY_ENDED && ability == ChangeBlurgAbility.POSSESSION_ABILITY)
		{
			isActive = false;
			possesionCollider.enabled = false;
		}
	}
}
