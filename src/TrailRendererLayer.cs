/*
 * Applies the sorting layer and order to this object's TrailRenderer once in Start, if it has one.
 */
using UnityEngine;


public class TrailRendererLayer : MonoBehaviour
{
	public string sortingLayerName;
	public int orderInLayer;
	
	void Start () {
		TrailRenderer trailRenderer = GetComponent<TrailRenderer>();
		if(trailRenderer != null) {
			trailRenderer.sortingLayerName = sortingLayerName;
			trailRenderer.sortingOrder = orderInLayer;
		}
	}
}
