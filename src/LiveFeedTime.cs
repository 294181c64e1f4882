using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LiveFeedTime : MonoBehaviour {

	private UILabel timeLabel;

	// Use this for initialization
	void Start () 
	{
		timeLabel = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		PollTime();
	}
	
	// Update the current time of the round
	private void PollTime()
	{
		// Whole seconds only; 125.7 becomes 125 and displays "02:05".
		int time = Mathf.FloorToInt((int)RoundManager.roundTimer);
		int minutes = Mathf.FloorToInt(time / 60);
		int seconds = time - minutes * 60;

		timeLabel.text = minutes.ToString("D2") + ":" + seconds.ToString("D2");
	}
}
