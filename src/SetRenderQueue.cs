/*
 * Gives this object's renderer, or else its particle system's renderer, a private copy of its
 * material that uses renderQueue, so other users of the shared material keep their queue;
 * OnDestroy frees that copy.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour
{
	public int renderQueue = 3000;
	
	Material mMat;

	void Start ()
	{
		Renderer ren = renderer;
		
		if (ren == null)
		{
			ParticleSystem ps = GetComponent<ParticleSystem>();
			if (ps != null) ren = ps.renderer;
		}

		if (ren != null)
		{
			mMat = new Material(ren.sharedMaterial);
			mMat.renderQueue = renderQueue;
			ren.material = mMat;
		}
	}
	
	void OnDestroy ()
	{
		if (mMat != null) Destroy(mMat);
	}
}
