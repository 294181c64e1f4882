/*
 * Shows the boost panel when a round starts and plays it back once the blurg's x position, scaled
 * by RoundManager.metresScale, reaches 50.
 */
using UnityEngine;

public class BoostManager : MonoBehaviour
{
	public TweenPosition panelTween;
	public Transform blurg;

	private bool displayed;

	void Start()
	{
		EventDispatcher<Transform>.AddReceiver (new EventListener<Transform> (TransformListener));
	}

	void TransformListener(Transform data, int context)
	{
		if (context == EventList.ROUND_START)
		{
			panelTween.Play(true);
			displayed = true;
		}
	}

	void Update()
	{
		if (displayed)
		{
			if (blurg.position.x * RoundManager.metresScale >= 50f)
			{
				panelTween.Play(false);
				displayed = false;
			}
		}
	}
}
