/*
 * Turns a trigger collider into a barrier that a rigidbody either smashes or bounces off,
 * depending on its speed when it enters. OnTriggerEnter decides the outcome and stores it, and
 * Update posts it on the next frame through EventDispatcher as a Barrier/Transform pair, so the
 * trigger callback never dispatches anything itself. A slow hit makes the collider solid and shows
 * a random crack sprite, while a fast hit plays the smash particles and hides the glass and
 * cracks. Round-over and pick-up events call Reset, which re-arms the trigger and restores the
 * threshold captured in Start.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class BreakableBarrier : MonoBehaviour
{
	/// <summary>
	/// World units subtracted from the hitter's x when placing the smash particles: a hit at x = 40
	/// plays the burst at x = 38.
	/// </summary>
	private const int SMASH_BUFFER = 2;

	/// <summary>
	/// Bounds of the local x for a shown crack; ShowCrack picks a random value between this and
	/// MAX_CRACK_X.
	/// </summary>
	private const float MIN_CRACK_X = -6f;

	private const float MAX_CRACK_X = -5f;

	public Barrier barrier;

	/// <summary>
	/// A body whose speed (the full velocity magnitude) is above this smashes the barrier; an equal
	/// or lower speed counts as a bounce.
	/// </summary>
	public float velocityThreshold = 15f;

	public bool barrierEnabled = true;

	public SpriteRenderer glass;

	/// <summary>
	/// Event id that Update will post next; -1 when nothing is pending.
	/// </summary>
	private int delayEvent = -1;

	/// <summary>
	/// Set on a qualifying entry so that the next Update posts pair with delayEvent, then cleared.
	/// </summary>
	private bool delayTrigger;

	private KeyValuePair<Barrier, Transform> pair;

	private ParticleSystem barrierParticleSystem;

	/// <summary>
	/// Replaces the threshold after a pick-up when this is the starting barrier.
	/// </summary>
	private float startingVelocityThreshold = 2f;

	/// <summary>
	/// Inspector threshold, captured in Start and restored by Reset.
	/// </summary>
	private float originalVelocityThreshold;

	/// <summary>
	/// Cracks currently shown; unusedCracks is the hidden pool they are drawn from and returned to.
	/// </summary>
	private List<SpriteRenderer> usedCracks;

	private List<SpriteRenderer> unusedCracks;

	private void Start()
	{
		usedCracks = new List<SpriteRenderer>();
		unusedCracks = new List<SpriteRenderer>();
		// Every child SpriteRenderer except one on this object itself joins the crack pool; both
		// lists must exist before ShowCrack or ResetCracks runs.
		foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
		{
			if (!spriteRenderer.transform.Equals(transform))
			{
				unusedCracks.Add(spriteRenderer);
			}
		}
		barrierParticleSystem = GetComponentInChildren<ParticleSystem>();
		EventDispatcher<Transform>.AddReceiver(PlayerPickedUp);
		EventDispatcher<int>.AddReceiver(IntegerListener);
		originalVelocityThreshold = velocityThreshold;
	}

	public void OnTriggerEnter(Collider other)
	{
		// Only reacts while the collider is still a trigger, so once a bounce makes it solid, no
		// further entries are handled until Reset.
		if (collider.isTrigger && other.rigidbody != null && barrierEnabled)
		{
			delayTrigger = true;
			pair = new KeyValuePair<Barrier, Transform>(barrier, other.transform);
			// With a threshold of 15, a body at speed 16 smashes the barrier and a body at speed
			// 15 bounces.
			if (other.rigidbody.velocity.magnitude > velocityThreshold)
			{
				delayEvent = EventList.BARRIER_BROKEN;
				if (barrierParticleSystem != null)
				{
					// The particles go just behind the hitter on x but keep their own z.
					Vector3 position = other.transform.position;
					position.x -= SMASH_BUFFER;
					position.z = barrierParticleSystem.transform.position.z;
					barrierParticleSystem.transform.position = position;
					barrierParticleSystem.Play();
					ResetCracks();
					if (glass != null)
					{
						glass.color = Color.clear;
					}
				}
			}
			else
			{
				delayEvent = EventList.BARRIER_NOT_BROKEN;
				// A solid collider lets physics stop the body instead of letting it pass through.
				collider.isTrigger = false;
				ShowCrack(other.transform.position);
			}
		}
	}

	private void Update()
	{
		// A pending result is held rather than dropped while barrierEnabled is false.
		if (delayTrigger && barrierEnabled)
		{
			EventDispatcher<KeyValuePair<Barrier, Transform>>.Post(pair, delayEvent);
			delayTrigger = false;
			delayEvent = -1;
		}
	}

	public void Reset()
	{
		collider.isTrigger = true;
		barrierEnabled = true;
		velocityThreshold = originalVelocityThreshold;
		if (barrierParticleSystem != null)
		{
			barrierParticleSystem.Stop();
		}
	}

	public void PlayerPickedUp(Transform data, int context)
	{
		if (context == EventList.BLURG_PICKED_UP)
		{
			Reset();
			// This is applied after Reset, which would otherwise overwrite it with the original
			// threshold.
			if (barrier == Barrier.Starting)
			{
				velocityThreshold = startingVelocityThreshold;
			}
		}
	}

	public void IntegerListener(int data, int context)
	{
		if (context == EventList.ROUND_OVER)
		{
			if (glass != null)
			{
				glass.color = Color.white;
			}
			Reset();
		}
	}

	private void ShowCrack(Vector3 position)
	{
		if (unusedCracks.Count > 0)
		{
			// Integer Random.Range excludes the upper bound, so the index is always valid; once
			// the pool is empty, further bounces add no crack.
			int index = Random.Range(0, unusedCracks.Count);
			SpriteRenderer crack = unusedCracks[index];
			unusedCracks.RemoveAt(index);
			crack.color = Color.white;
			// Y is matched to the hit point in world space, then x is set in local space to a
			// random value in [-6, -5].
			Vector3 crackPosition = crack.transform.position;
			crackPosition.y = position.y;
			crack.transform.position = crackPosition;
			crackPosition = crack.transform.localPosition;
			crackPosition.x = Random.Range(MIN_CRACK_X, MAX_CRACK_X);
			crack.transform.localPosition = crackPosition;
			usedCracks.Add(crack);
		}
	}

	private void ResetCracks()
	{
		// Hides every shown crack and returns it to the pool so later bounces can reuse it.
		foreach (SpriteRenderer usedCrack in usedCracks)
		{
			usedCrack.color = Color.clear;
			unusedCracks.Add(usedCrack);
		}
		usedCracks.Clear();
	}
}
