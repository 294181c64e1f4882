/*
 * Turns on shadow casting for this object's renderer once, at Start, and changes nothing
 * afterwards.
 */
using UnityEngine;

public class CastShadows : MonoBehaviour
{
	void Start()
	{
		renderer.castShadows = true;	
	}   
}
