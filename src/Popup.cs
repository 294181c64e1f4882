/*
 * Slides a panel in and out with its TweenPosition in response to GUI events that carry
 * GameObject, int or bool data. Each event is matched against showEvents and hideEvents. The
 * static popupActive follows the latest show or hide from any popup.
 */
using UnityEngine;

public class Popup : MonoBehaviour {
	public bool startHidden = true;
	public static bool popupActive = false;
	public GUIEvent[] showEvents;
	public GUIEvent[] hideEvents;
	
	private bool displayed;
	private TweenPosition tweener;
	
	// Use this for initialization
	void Start () {
		tweener = GetComponent<TweenPosition>();
		if(tweener == null)
		{
			throw new UnityException("Class needs type of UITweener attached");
		}
		if(!startHidden)
		{
			tweener.from = transform.localPosition;
		}
		else
		{
			// When the panel starts hidden, its scene position becomes the shown end and the tween
			// plays backward to its from position; otherwise playing forward hides it.
			tweener.to = transform.localPosition;
			tweener.Play(false);
		}
		
		displayed = startHidden ? false : true;
		GUIEventDispatcher<GameObject>.AddReceiver(new GUIEventListener<GameObject>(GUIFrameListener));
		GUIEventDispatcher<int>.AddReceiver(new GUIEventListener<int>(GUIIntegerListener));
		GUIEventDispatcher<bool>.AddReceiver(new GUIEventListener<bool>(GUIBoolListener));
	}
	
	private void GUIFrameListener(GameObject data, GUIEvent buttonEvent)
	{
		ShowHide(buttonEvent);
	}

	private void GUIIntegerListener(int data, GUIEvent buttonEvent)
	{
		ShowHide(buttonEvent);
	}

	private void GUIBoolListener(bool data, GUIEvent buttonEvent)
	{
		ShowHide(buttonEvent);
	}
	
	private void ShowHide(GUIEvent buttonEvent)
	{
		// An event listed in both arrays toggles the popup, because each check also requires the
		// opposite displayed state.
		for(int i = 0; i < showEvents.Length; i++)
		{
			if(buttonEvent == showEvents[i] && displayed == false)
			{
				displayed = true;
				popupActive = true;
				
				if(startHidden)
					tweener.Play(true);
				else
					tweener.Play(false);
				
				return;
			}
		}
		
		for(int i = 0; i < hideEvents.Length; i++)
		{
			if(buttonEvent == hideEvents[i] && displayed == true)
			{
				if(startHidden)
					tweener.Play(false);
				else
					tweener.Play(true);
				
				displayed = false;
				popupActive = false;
				return;
			}
		}
	}
}
