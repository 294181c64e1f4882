using UnityEngine;

public class OnClickIntAction : MonoBehaviour {

    // Make sure the OnClick Message is sent by the UIButton component

	public int broadcastEvent;

	/// <summary>
	/// Same as OnClickAction but posts through EventDispatcher with a plain int context and no play
	/// check.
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
		// Each enabled data type posts separately under broadcastEvent.
		if (sendBoolData)
			EventDispatcher<bool>.Post(boolData, broadcastEvent);

		if (sendIntData)
			EventDispatcher<int>.Post(intData, broadcastEvent);

		if (sendFloatData)
			EventDispatcher<float>.Post(floatData, broadcastEvent);

		if (sendStringData)		
			EventDispatcher<string>.Post(stringData, broadcastEvent);
	}
}
