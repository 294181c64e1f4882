using UnityEngine;

// Displays the main and premium currency amounts
public class ShowCurrencies : MonoBehaviour {

    public UILabel mainCurrency;
    public UILabel premiumCurrency;

	// Use this for initialization
	void Start () 
	{
		Init();

		// Registered after Init so labels show values before any change event arrives.
		GUIEventDispatcher<int>.AddReceiver(new GUIEventListener<int>(OnCurrencyChanges));
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	// Method to Initialize all labels. 
	private void Init()
	{
		mainCurrency.text = PlayerProfile.GetMainCurrency().ToString();
		premiumCurrency.text = PlayerProfile.GetPremiumCurrency().ToString();
	}

	// Callback Method that get called when a Currency changed. 
	private void OnCurrencyChanges(int data, GUIEvent context)
	{
		// Lab refreshes both labels, since it matches both conditions.
		if(context == GUIEvent.MainCurrency_IAPBought || context == GUIEvent.MainCurrency_Awarded
		   || context == GUIEvent.MainCurrency_Spent || context == GUIEvent.Lab)
		{
			mainCurrency.text = PlayerProfile.GetMainCurrency().ToString();
		}
		
		if(context == GUIEvent.PremiumCurrency_IAPBought || context == GUIEvent.PremiumCurrency_Awarded
		   || context == GUIEvent.PremiumCurrency_Spent || context == GUIEvent.Lab)
		{
			premiumCurrency.text = PlayerProfile.GetPremiumCurrency().ToString();
		}
	}
}
