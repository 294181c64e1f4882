using UnityEngine;

public class OnClickAction : MonoBehaviour {

    // Make sure the OnClick Message is sent by the UIButton component

	public GUIEvent broadcastEvent;
	/// <summary>
	/// When set, clicks are ignored while a round is playing.
	/// </summary>
	public bool disableWhenPlaying;

	/// <summary>
	/// Defaults to sending the bool; each enabled type is posted in turn under the same event.
	/// </summary>
	public bool sendBoolData = true;
	public bool boolData;

	public bool sendIntData;
	public int intData;

	public bool sendFloatData;
	public float floatData;

	public bool sendStringData;
	public string stringData = "none";



	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnClick()
	{
		if (RoundManager.IsPlaying() && disableWhenPlaying)
			return;

		// Several flags may be set, so one click can post up to four events.
		if (sendBoolData)
			GUIEventDispatcher<bool>.Post(boolData, broadcastEvent);

		if (sendIntData)
			GUIEventDispatcher<int>.Post(intData, broadcastEvent);

		if (sendFloatData)
			GUIEventDispatcher<float>.Post(floatData, broadcastEvent);

		if (sendStringData)		
			GUIEventDispatcher<string>.Post(stringData, broadcastEvent);
	}
}
