/*
 * Applies sortingLayerName and orderInLayer to the TextMesh's renderer in Start and, in edit mode
 * too, whenever forceUpdate is ticked.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextMeshRendererLayer : MonoBehaviour {
	public string sortingLayerName;
	public int orderInLayer;
	public bool forceUpdate;
	
	// Use this for initialization
	void Start () {
		UpdateSortingLayer();
	}
	
	// Update is called once per frame
	void Update () {
		if(forceUpdate){
			// The flag is cleared first, so each tick applies the layer once.
			forceUpdate = false;
			UpdateSortingLayer();
		}
	}
	
	private void UpdateSortingLayer() {
		TextMesh textMesh = GetComponent<TextMesh>();
		if(textMesh != null) {
			textMesh.renderer.sortingLayerName = sortingLayerName;
			textMesh.renderer.sortingOrder = orderInLayer;
		}		
	}
}
