/*
 * Runs a progress dialog from string GUI events, and the event data becomes the label text.
 * DisplayProgress shows the panel with a spinner. ProgressSuccess and ProgressFailed swap the
 * spinner for a result icon and show the clear object. ClearProgress slides the panel away and
 * deactivates it 0.3 seconds later.
 */
using UnityEngine;

public class ProgressDialog : MonoBehaviour 
{
	public TweenPosition panelTween;
	public UILabel label;
	public UISprite spinner;
	public GameObject clear;
	public UISprite failedSprite;
	public UISprite successSprite;
	public GameObject graySquare;

	// Use this for initialization
	void Start () {
		// The receiver is registered before the object is hidden, because the handlers are what
		// switch it back on.
		GUIEventDispatcher<string>.AddReceiver(new GUIEventListener<string>(GUIStringListener));
		
		gameObject.SetActive(false);
	}
	
	private void Timeout() 
	{
		// Timeout reuses the failure layout with a fixed message.
		gameObject.SetActive(true);
		spinner.gameObject.SetActive(false);
		label.text = "Timed out";
		failedSprite.gameObject.SetActive(true);
		
		clear.SetActive(true);
	}
	
	private void GUIStringListener(string data, GUIEvent context)
	{
		if(context == GUIEvent.DisplayProgress)
		{
			// Each branch reactivates the object first because it may have been hidden by
			// DelayHide; a hide still pending from a ClearProgress is cancelled.
			CancelInvoke("DelayHide");
			gameObject.SetActive(true);
			spinner.gameObject.SetActive(true);
			panelTween.Play(true);
			graySquare.SetActive(true);
			
			label.text = data;
			failedSprite.gameObject.SetActive(false);
			successSprite.gameObject.SetActive(false);
			
			clear.SetActive(false);
		}
		else if(context == GUIEvent.ProgressSuccess)
		{
			gameObject.SetActive(true);
			spinner.gameObject.SetActive(false);
			label.text = data;
			successSprite.gameObject.SetActive(true);
			
			clear.SetActive(true);
		}
		else if(context == GUIEvent.ProgressFailed)
		{
			gameObject.SetActive(true);
			spinner.gameObject.SetActive(false);
			label.text = data;
			failedSprite.gameObject.SetActive(true);
			
			clear.SetActive(true);
		}
		else if(context == GUIEvent.ClearProgress)
		{
			panelTween.Play(false);
			spinner.gameObject.SetActive(false);
			graySquare.SetActive(false);
			
			clear.SetActive(false);
			
			// Deactivation is deferred by 0.3 s, so the reverse slide starts on an active object.
			Invoke("DelayHide", 0.3f);
		}
	}
	
	private void DelayHide()
	{
		gameObject.SetActive(false);
	}
}
