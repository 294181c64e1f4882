using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LiveFeedDistance : MonoBehaviour {

	private UILabel metresLabel;


	// Use this for initialization
	void Start () 
	{
		metresLabel = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		PollMetres();
	}

	// Update the metres
	private void PollMetres()
	{
		// Distance is rounded up, so 12.1 scaled metres shows "13".
		metresLabel.text = Mathf.CeilToInt(RoundManager.metres * RoundManager.metresScale).ToString();
	}
}
