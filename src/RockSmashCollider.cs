/*
 * A trigger sphere whose radius RockSmash switches between impact and rolling sizes. Any entering
 * collider with AIBehaviour is hit with smashSpeed at a point smashOffset below its position.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class RockSmashCollider : MonoBehaviour
{	
	SphereCollider sphereCollider;
	public float smashSpeed = 50;
	public float smashOffset = 1;
	
	void Start()
	{
		// Fetched in Start, so SetSize needs Start to have run first.
		sphereCollider = GetComponent<SphereCollider>();	
	}
	
	void OnTriggerEnter(Collider other)
	{	
		AIBehaviour aiBehav = other.GetComponent<AIBehaviour>();
		if(aiBehav != null)
		{
			Vector3 smashPos = other.transform.position;
			smashPos.y -= smashOffset;
            aiBehav.Hit(smashSpeed, smashPos, true, 0);
		}
	}
	
	public void SetSize(float radius)
	{
		sphereCollider.radius = radius;
	}
}
