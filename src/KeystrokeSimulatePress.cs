using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class KeystrokeSimulatePress : MonoBehaviour {
	
	/// <summary>
	/// Button that receives the simulated OnClick and OnPress messages.
	/// </summary>
	private UIButton button;
	
	//controls when a key is pressed to avoid over calling the OnPress event.
	private static bool isKeyDown;
	//allows you to get around the problem of pressing the down key, then opening a menu and having that menu continue to receive OnPress events.
	public static bool regSingleKeys;

	public KeyCode keyDown;
	public bool sendClickMessage;
	public bool sendPressMessage;
	
	
	void Start () 
	{
		button = GetComponent<UIButton>();
		// Static, so shared by every instance; each Start resets it.
		isKeyDown = false;
		regSingleKeys = true;
	}
	
	void Update () 
	{
		CheckKeyDown();
	}
	
	private void CheckKeyDown()
	{
		if(!sendClickMessage && !sendPressMessage)
		{
			Debug.LogError("You haven't set wether the simulation is click or press. Please select one or the other.");
		}
		
		if(button == null)
		{
			Debug.LogError("No Button assigned you goose.");
		}
		else
		{
			// Click fires once on the frame the key goes down.
			if(Input.GetKeyDown(keyDown) && sendClickMessage && button != null)
			{
				button.SendMessage("OnClick");
			}
			// Key-up is tested first so a release always sends OnPress(false) and clears
			// isKeyDown.
			if(Input.GetKeyUp(keyDown) && sendPressMessage)
			{
				#region Key up
				isKeyDown = false;
				if(button != null)
				{
					button.SendMessage("OnPress", false);
				}
				#endregion
			}
			else if(Input.GetKey(keyDown) && sendPressMessage && !isKeyDown && regSingleKeys)
			{
				#region Key down
				// Set before sending so a held key sends OnPress(true) only once.
				isKeyDown = true;
				if(button != null)
				{
					button.SendMessage("OnPress", true);
				}
				#endregion
			}
		}
	}
}
