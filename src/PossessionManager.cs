/*
 * Swaps control between the player and a possessed enemy. BLURG_PICKED_UP records the player and
 * its ChangeBlurgAbility. On ENEMY_POSSESSED, if the target has AIBehaviour, it is possessed, the
 * player's velocity is saved and the player is hidden. Starting POSSESSION_ABILITY restarts a 10 s
 * timer, and POSSESSION_VACATE puts the player back above the host with a combined velocity.
 * Reactivating the player and posting ENEMY_VACATED wait for the next Update through postOnUpdate.
 */
using System.Collections;
using UnityEngine;

public class PossessionManager : MonoBehaviour
{
	public Transform possessedTransform;
	
	private Transform player;
	private ChangeBlurgAbility blurgAbility;
	private AIBehaviour possessionTarget;
	private Vector3 savedVelocity;
	/// <summary>
	/// This flag defers the ENEMY_VACATED post and the reactivation to the next Update.
	/// </summary>
	private bool postOnUpdate;
	
	private string ABILITY_TIMER_METHOD = "AbilityTimer";
	public int heightBuffer = 3;
	
	// Use this for initialization
	void Start ()
	{
		EventDispatcher<Transform>.AddReceiver(TransformListener);
		EventDispatcher<int>.AddReceiver(IntegerListener);
	}
	
	void Update()
	{
		if(postOnUpdate)
		{
			player.gameObject.SetActive(true);
			EventDispatcher<Transform>.Post(player, EventList.ENEMY_VACATED);
			postOnUpdate = false;
		}
	}
	
	public void TransformListener(Transform target, int context)
	{
		if(context == EventList.BLURG_PICKED_UP)
		{
			player = target;
			blurgAbility = target.GetComponentInChildren<ChangeBlurgAbility>();
		}
		else if(context == EventList.ENEMY_POSSESSED)
		{
			possessionTarget = target.GetComponent<AIBehaviour>();
			
			if(possessionTarget != null)
			{
				possessedTransform = target;
				possessionTarget.Possess();
				// Saved before the player is deactivated, because it is added into the exit
				// velocity on vacate.
				savedVelocity = player.rigidbody.velocity;
				player.gameObject.SetActive(false);
			}
		}
	}
	
	private void IntegerListener(int newAbility, int context)
	{
		if(context == EventList.ABILITY_STARTED)
		{
			switch(newAbility)
			{
				case ChangeBlurgAbility.POSSESSION_ABILITY:
					// Stopping by name first keeps a single timer, so a repeated start restarts
					// the 10 s count.
					StopCoroutine(ABILITY_TIMER_METHOD);
					StartCoroutine(ABILITY_TIMER_METHOD);
					break;
				case ChangeBlurgAbility.POSSESSION_VACATE:
					possessionTarget.Vacate();
					Vector3 spawnPosition = possessedTransform.position;
					spawnPosition.y += heightBuffer;
					// heightBuffer (3) places the player above the host's position.
					player.position = spawnPosition;
					
					Vector3 currentVelocity = possessedTransform.rigidbody.velocity;
					// Both vertical parts are made non-negative before adding. A host moving at
					// (5, -3) and a saved (20, -8) give an exit velocity of (25, 11).
					currentVelocity.y = Mathf.Abs(currentVelocity.y);
					
					savedVelocity.y = Mathf.Abs(savedVelocity.y);
					currentVelocity += savedVelocity;
					player.rigidbody.velocity = currentVelocity;
					
					// Called directly, so this player's trail tint resets at once, before the
					// deferred reactivation in Update.
					blurgAbility.AbilityChanged(ChangeBlurgAbility.POSSESSION_ABILITY, EventList.ABILITY_ENDED);
					postOnUpdate = true;
					StopCoroutine(ABILITY_TIMER_METHOD);
					break;
			}
		}
	}

	/// <summary>
	/// Ends the possession after 10 s, as PlayerControl ends meteorite and ice: the host is
	/// vacated, then the ability is over.
	/// </summary>
	private IEnumerator AbilityTimer()
	{
		yield return new WaitForSeconds(10f);
		// Vacating is posted only while a host is still held; ABILITY_ENDED for possession is
		// posted either way.
		if(possessionTarget != null)
		{
			EventDispatcher<int>.Post(ChangeBlurgAbility.POSSESSION_VACATE, EventList.ABILITY_STARTED);
			possessionTarget = null;
		}
		EventDispatcher<int>.Post(ChangeBlurgAbility.POSSESSION_ABILITY, EventList.ABILITY_ENDED);
	}
}
