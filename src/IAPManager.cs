/*
 * Sets up in-app purchasing through Unibill and links it to the GUI event system. Start subscribes
 * to the GUI and billing events, then initialises Unibill. A successful ready callback fills the
 * price labels and allows purchases. A GUI IAP_Purchase event carries the product id, shows a
 * progress display and starts the purchase, and the billing callbacks report the outcome back as
 * progress events.
 */
using UnityEngine;
using Unibill;

public class IAPManager : MonoBehaviour {

	public StatisticsManager statisticsManager;
	public bool freePurchases;
	public string adUnitId;
	public UILabel[] snackLabels;
	public UILabel[] picnicLabels;
	public UILabel[] buffetLabels;
	public UILabel[] feastLabels;

	private bool initialised = false;

	private const string PURCHASE_MADE = "hasPurchasedSomething";

	private void Start(){
		GUIEventDispatcher<string>.AddReceiver(GUIStringListener);
		GUIEventDispatcher<bool>.AddReceiver(GUIBoolListener);
		Unibiller.onBillerReady += BillingInitialised;
		Unibiller.onPurchaseCompleteEvent += PurchaseComplete;
		Unibiller.onPurchaseFailed += PurchaseFailed;
		Unibiller.onPurchaseDeferred += PurchaseDeferred;
		Unibiller.Initialise();
	}

	private void SetupAllCostLabels(){
		// Each product's localized price string goes to every label in its array, so one product
		// can show its price in several places.
		SetupCostLables(snackLabels, Unibiller.GetPurchasableItemById("com.velnono.breakoutblurg.snack").localizedPriceString);		
		SetupCostLables(picnicLabels, Unibiller.GetPurchasableItemById("com.velnono.breakoutblurg.picnic").localizedPriceString );		
		SetupCostLables(buffetLabels, Unibiller.GetPurchasableItemById("com.velnono.breakoutblurg.buffet").localizedPriceString);		
		SetupCostLables(feastLabels, Unibiller.GetPurchasableItemById("com.velnono.breakoutblurg.feast").localizedPriceString);		
	}

	private void SetupCostLables(UILabel[] labels, string cost){
		foreach(UILabel label in labels){
			label.text = cost;
		}
	}

	private void PurchaseDeferred(PurchasableItem item){
		GUIEventDispatcher<string>.Post("Purchase Deferred", GUIEvent.ProgressFailed);
	}
	private void PurchaseCancelled(PurchasableItem item){
		GUIEventDispatcher<string>.Post("Purchase Cancelled", GUIEvent.ProgressFailed);
	}

	private void PurchaseComplete(PurchaseEvent purchaseEvent){
		statisticsManager.IAPPurchased(purchaseEvent.PurchasedItem.name);
		// Records in GamePrefs that at least one purchase has gone through.
		GamePrefs.SetInt(PURCHASE_MADE, 1);
		GUIEventDispatcher<string>.Post("Purchase Complete", GUIEvent.ProgressSuccess);

		// The 0 payloads carry no amount; the two contexts tell currency receivers that a purchase
		// finished.
		GUIEventDispatcher<int>.Post(0, GUIEvent.MainCurrency_IAPBought);
		GUIEventDispatcher<int>.Post(0, GUIEvent.PremiumCurrency_IAPBought);
	}
	private void PurchaseFailed(PurchaseFailedEvent failedEvent){
		GUIEventDispatcher<string>.Post("Purchase Failed", GUIEvent.ProgressFailed);
	}

	private void BillingInitialised(UnibillState unibillState){
		// Any other state leaves initialised false, so every later purchase request fails at once
		// and the labels keep their text.
		if(unibillState == UnibillState.SUCCESS){
			initialised = true;
			SetupAllCostLabels();
		}
	}

	private void GUIStringListener(string data, GUIEvent context){
		if(context == GUIEvent.IAP_Purchase){
			GUIEventDispatcher<string>.Post("Purchasing...",GUIEvent.DisplayProgress);
			GUIEventDispatcher<bool>.Post(false,GUIEvent.DisplayProgress);
			Debug.Log("Data: "+data);
			if(initialised){
				Unibiller.initiatePurchase(data, string.Empty);
			}else{
				GUIEventDispatcher<string>.Post("Purchase Failed", GUIEvent.ProgressFailed);
			}
		}
	}

	private void GUIBoolListener(bool data, GUIEvent context){
		if(context == GUIEvent.Reset_Round){
		}
	}
}
