/*
 * A thin wrapper over one Animator. Each Play method fires the trigger named by its constant,
 * except PlayLaughing, which jumps straight to a clip by state name. A trigger stays set until the
 * Animator consumes it, so a trigger fired while its transition cannot run will wait and fire
 * later.
 */
using UnityEngine;

public class BlurgAnimation : MonoBehaviour
{
	private const string IDLE_FLYING = "IdleFlying";
	private const string SLAM = "Slam";
	private const string IMPACT = "Impact";
	private const string TAKE_DAMAGE = "Take Damage";
	private const string METEOR = "Meteor";
	private const string ICE_BLOCK = "Iceblock";
	private const string LAUGHING = "Laughing";
	
	public Animator animator;
	
	public void PlayLaughing()
	{	
		// Clearing any pending TAKE_DAMAGE trigger stops it from pulling the Animator out of the
		// laughing clip right after the clip starts.
		animator.ResetTrigger(TAKE_DAMAGE);
		animator.Play("Clip-Blurg-Laughing");
	}
	
	public void PlayIdleFlying()
	{
		animator.SetTrigger(IDLE_FLYING);
	}
	
	public void PlaySlam()
	{
		animator.SetTrigger(SLAM);	
	}	
	
	public void PlayImpact()
	{
		animator.SetTrigger(IMPACT);	
	}
	
	public void PlayIceblock()
	{
		animator.SetTrigger(ICE_BLOCK);
	}
	
	public void PlayDamage()
	{
		animator.SetTrigger(TAKE_DAMAGE);	
	}
	
	public void PlayMeteorite()
	{
		animator.SetTrigger(METEOR);	
	}
}
