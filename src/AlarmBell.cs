/*
 * Drives a bell's alarm from Transform events: a blurg pickup plays the child particle system and
 * resumes the animator, and a release pauses both again.
 */
using UnityEngine;

public class AlarmBell : MonoBehaviour
{
	ParticleSystem alarmParticleSystem;
	Animator animator;
	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<Animator> ();
		// Playback mode holds the animation still until a pickup calls StopPlayback.
		animator.StartPlayback ();
		alarmParticleSystem = GetComponentInChildren<ParticleSystem> ();
		EventDispatcher<Transform>.AddReceiver (TransformListener);
	}

	public void TransformListener (Transform target, int context)
	{
		if (context == EventList.BLURG_PICKED_UP) {
			alarmParticleSystem.Play ();
			animator.StopPlayback ();

		} 
		else if (context == EventList.BLURG_RELEASED) {
			animator.StartPlayback ();
			alarmParticleSystem.Stop ();
		}
	}
}
