/*
 * Forwards a DeathFinished message, such as one sent by an animation event on this child, to the
 * parent's AIBehaviour. Without a parent or that component, it does nothing.
 */
using UnityEngine;

public class DeathFinishedEvent : MonoBehaviour 
{
	private AIBehaviour aiBehaviour;

	// Use this for initialization
	void Start () 
	{
		if(transform.parent != null)
		{
			this.aiBehaviour = transform.parent.GetComponent<AIBehaviour>();
		}
	}
	
	void DeathFinished()
	{
		if(aiBehaviour != null)
		{
			this.aiBehaviour.DeathAnimationFinished();
		}
	}
}
