/*
 * Turns on shadow receiving for this object's renderer once, at Start, and changes nothing
 * afterwards.
 */
using UnityEngine;

public class ReceiveShadows : MonoBehaviour
{
	void Start()
	{
		renderer.receiveShadows = true;	
	}
}
