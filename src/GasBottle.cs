/*
 * A burnable object that, once lit, waits until the burning body passes its x plus buffer or until
 * delayTime elapses, and then starts its explosion. The controller's start callback hides the
 * bottle and stops the fire, and Reset restores the colour so it can burn again.
 */
using System.Collections;
using UnityEngine;

public class GasBottle : TerrainObject, Burnable
{
	public FireController explosionController;

	private Transform blurg;

	public float horizontalForce = 50f;

	public float verticalForce = 10f;

	public float buffer = 5f;

	public float explosionTime = 1f;

	public float delayTime = 0.2f;

	private bool exploded;

	private SpriteRenderer spriteRenderer;

	private Color originalColor;

	private void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer)
		{
			originalColor = spriteRenderer.color;
		}
		explosionController.Init();
		explosionController.fireStartedCallback += ExplosionFinished;
	}

	public void Burn(Rigidbody burningBody)
	{
		// exploded makes repeated burns do nothing until Reset.
		if (!exploded)
		{
			exploded = true;
			blurg = burningBody.transform;
			StartCoroutine(ExplodeOnPassOrTime());
		}
	}

	public void Burn(Vector3 velocity)
	{
	}

	private IEnumerator ExplodeOnPassOrTime()
	{
		float xPos = blurg.position.x;
		float time = 0f;
		// Bottle at x = 100, buffer 5, delayTime 0.2: the fire starts once the body reaches x =
		// 105 or after about 0.2 s, whichever comes first.
		while (xPos < transform.position.x + buffer && time < delayTime)
		{
			time += Time.deltaTime;
			xPos = blurg.position.x;
			yield return new WaitForFixedUpdate();
		}
		explosionController.StartFire();
		yield return null;
	}

	public override void Reset()
	{
		if (spriteRenderer)
		{
			spriteRenderer.color = originalColor;
		}
		StopAllCoroutines();
		exploded = false;
	}

	private void ExplosionFinished()
	{
		if (spriteRenderer)
		{
			spriteRenderer.color = Color.clear;
		}
		explosionController.StopFire();
	}

	public bool OnFire()
	{
		return exploded;
	}
}
