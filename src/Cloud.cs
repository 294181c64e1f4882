/*
 * Gives a placed cloud a random sprite from spriteNames and a random z depth from availableLayers.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
	public bool cloudActive = false;
	public int[] availableLayers;
	public string[] spriteNames;
	tk2dSprite sprite;


	void OnStart () {
		sprite = GetComponent<tk2dSprite> ();
	}

	public void CloudPlaced (){
		// Fetches the sprite here if it is still null, so placement works before OnStart.
		if (sprite == null)
			sprite = GetComponent<tk2dSprite> ();
		sprite.SetSprite (spriteNames [Random.Range(0,spriteNames.Length)]);
		Vector3 pos = transform.position;
		pos.z = availableLayers [Random.Range (0, availableLayers.Length)];
		transform.position = pos;
	}
}
