using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LiveFeedMatter : MonoBehaviour {

	private UILabel currencyLabel;
	/// <summary>
	/// Starts at 0, matching the "0" label text, so no update runs until the currency changes.
	/// </summary>
	private int lastCurrency;

	// Use this for initialization
	void Start () 
	{
		currencyLabel = GetComponent<UILabel>();
		currencyLabel.text = "0";
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Text is rebuilt only on change, avoiding a string allocation each frame.
		if(RoundManager.currencyCollected != lastCurrency)
		{
			currencyLabel.text = RoundManager.currencyCollected.ToString();
			lastCurrency = RoundManager.currencyCollected;
		}
	}
}
