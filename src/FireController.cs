/*
 * Grows and shrinks a set of child fire sprites. Init records each child Animator's scale and
 * collapses it to zero. StartFire and StopFire then set a target scale array and a duration, and
 * Update lerps every animator toward that target until the first one arrives. At that point it
 * calls the stored callback once. Init must run before StartFire, which reads the animators array
 * without a null check.
 */
using UnityEngine;

public class FireController : MonoBehaviour
{
	public delegate void FireCallback();

	public FireCallback fireStartedCallback;
	public FireCallback fireStoppedCallback;
	public ParticleSystem fireParticles;
	public float fireSpreadTime = 1;
	public float fireClearTime = 1;
    
    private Animator[] animators;
    private Vector3[] originalScales;
    /// <summary>
    /// Every entry stays Vector3.zero; this array is the shrink target used by StopFire.
    /// </summary>
    private Vector3[] zeros;
    private Vector3[] target;

    /// <summary>
    /// progress grows by rate times deltaTime each frame, where rate is 1 divided by the duration.
    /// </summary>
    private float progress = 0;
    private float rate = 0;

    private bool isActive = false;
    private FireCallback fireCallback = null;

	public void Init () 
	{
        animators = GetComponentsInChildren<Animator>();
        originalScales = new Vector3[animators.Length];
        if (!fireParticles)
            fireParticles = GetComponentInChildren<ParticleSystem>();
		if(fireParticles)
			fireParticles.Stop();

        zeros = new Vector3[animators.Length];
        for(int i = 0; i < animators.Length; i++) 
        {
            Animator a = animators[i];
            zeros[i] = Vector3.zero;
            originalScales[i] = a.transform.localScale;
            // The fires start invisible; StartFire grows them back to the scales recorded here.
            a.transform.localScale = Vector3.zero;
            a.StopPlayback();
        }
	}

	public void StartFire () 
	{
		foreach(Animator a in animators)
			a.StopPlayback();

		if(fireParticles)
		{
			fireParticles.Play();
		}

        ScaleFires(originalScales, fireSpreadTime, fireStartedCallback);
	}

    public void StopFire() 
    {
		if(fireParticles)
		{
			fireParticles.Stop();
		}

		// The shrink only starts when the object is active in the hierarchy, since an inactive
		// object gets no Update to finish it and fire fireStoppedCallback.
		if(gameObject.activeInHierarchy)
		{
			ScaleFires(zeros, fireClearTime, fireStoppedCallback);
		}

		if(animators != null)
		{
			foreach(Animator a in animators)
			{
				a.StartPlayback();
			}
		}
    }

    private void Update()
    {
        if (isActive)
        {
			if(animators != null && animators.Length > 0)
			{
            	// Whether the run is finished is judged by the first animator alone.
            	if (animators[0].transform.localScale != target[0])
            	{
                	progress += Time.deltaTime * rate;
                	for (int j = 0; j < animators.Length; j++)
                	{
                    	Vector3 scale = animators[j].transform.localScale;
                    	// Lerping from the current scale with a growing t eases out. With
                    	// spreadTime 1 at 60 fps, t goes about 0.017, 0.033 and so on, and reaches
                    	// 1 after roughly a second. At that point the scale equals the target, and
                    	// the next frame ends the run.
                    	animators[j].transform.localScale = Vector3.Lerp(scale, target[j], progress);
                	}
            	}
            	else
            	{
                	isActive = false;
                	if (fireCallback != null)
                	{
                    	fireCallback();
                	}
            	}
			}
        }
    }

    private void ScaleFires(Vector3[] target, float spreadTime, FireCallback fireCallback)
    {
        this.isActive = true;
        this.progress = 0;
        // A spreadTime of zero makes rate infinite, and Lerp clamps t to 1, so the first Update
        // snaps straight to the target. A new call while a run is in progress replaces the target
        // and callback, so the earlier callback is never called.
        this.rate = 1 / spreadTime;
        this.target = target;
        this.fireCallback = fireCallback;
    }
}
