// Stand-in for Unibill (in-app purchases), not Unibill: there is no store here, so every purchase is
// answered unpaid (failed) unless a test's own call sets Unibiller.paid. The product list is read from
// unibillInventory.json, which ships with the game code. Virtual-currency balances are real: kept in
// PlayerPrefs, and a debit larger than the balance is refused.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Unibill;

namespace Unibill
{
	public enum UnibillState { SUCCESS, CRITICAL_ERROR }

	public class PurchasableItem
	{
		public string Id { get; private set; }
		public string name { get; private set; }
		public string localizedPriceString { get; private set; }
		/// <summary>The food a purchase of this pack credits.</summary>
		public int food { get; private set; }

		public PurchasableItem(string id, string name, string localizedPriceString, int food)
		{
			Id = id;
			this.name = name;
			this.localizedPriceString = localizedPriceString;
			this.food = food;
		}
	}

	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem { get; private set; }

		public PurchaseEvent(PurchasableItem item)
		{
			PurchasedItem = item;
		}
	}

	public class PurchaseFailedEvent
	{
		public PurchasableItem PurchasedItem { get; private set; }

		public PurchaseFailedEvent(PurchasableItem item)
		{
			PurchasedItem = item;
		}
	}
}

public static class Unibiller
{
	const string FoodCurrency = "Food";
	const string BalanceKey = "unibill.currency.";

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseDeferred;

	/// <summary>Set only by a test's own call: purchases then go through.</summary>
	internal static bool paid;

	static List<PurchasableItem> items = new List<PurchasableItem>();

	/// <summary>Reads the product list and reports ready (CRITICAL_ERROR when the list cannot be read).</summary>
	public static void Initialise()
	{
		string path = Path.Combine(AppContext.BaseDirectory, "unibillInventory.json");
		UnibillState state = UnibillState.SUCCESS;
		try
		{
			items = ReadInventory(File.ReadAllText(path));
			Console.WriteLine("[Unibill] ready with " + items.Count + " products");
		}
		catch (Exception e)
		{
			items = new List<PurchasableItem>();
			state = UnibillState.CRITICAL_ERROR;
			Console.WriteLine("[Unibill] cannot read " + path + ": " + e.Message);
		}
		if (onBillerReady != null)
		{
			onBillerReady(state);
		}
	}

	static List<PurchasableItem> ReadInventory(string json)
	{
		List<PurchasableItem> list = new List<PurchasableItem>();
		using (JsonDocument doc = JsonDocument.Parse(json))
		{
			foreach (JsonElement e in doc.RootElement.EnumerateArray())
			{
				list.Add(new PurchasableItem(e.GetProperty("id").GetString(), e.GetProperty("name").GetString(),
					e.GetProperty("price").GetString(), e.GetProperty("food").GetInt32()));
			}
		}
		return list;
	}

	/// <summary>The product with that id, or null when there is none.</summary>
	public static PurchasableItem GetPurchasableItemById(string id)
	{
		return items.Find(i => i.Id == id);
	}

	public static void initiatePurchase(string purchasableId, string developerPayload)
	{
		PurchasableItem item = GetPurchasableItemById(purchasableId);
		if (item == null || !paid)
		{
			Console.WriteLine("[Unibill] purchase of " + purchasableId + " failed: " + (item == null ? "unknown product" : "not paid"));
			if (onPurchaseFailed != null)
			{
				onPurchaseFailed(new PurchaseFailedEvent(item));
			}
			return;
		}
		Console.WriteLine("[Unibill] purchased " + item.name + " (" + item.food + " food)");
		CreditBalance(FoodCurrency, item.food);
		if (onPurchaseCompleteEvent != null)
		{
			onPurchaseCompleteEvent(new PurchaseEvent(item));
		}
	}

	public static void CreditBalance(string currencyIdentifier, decimal amount)
	{
		decimal balance = GetCurrencyBalance(currencyIdentifier) + amount;
		SetBalance(currencyIdentifier, balance);
		Console.WriteLine("[Unibill] " + currencyIdentifier + " +" + amount + " = " + balance);
	}

	/// <summary>Takes amount off the balance; refused (false, balance kept) when it is short.</summary>
	public static bool DebitBalance(string currencyIdentifier, decimal amount)
	{
		decimal balance = GetCurrencyBalance(currencyIdentifier);
		if (amount > balance)
		{
			Console.WriteLine("[Unibill] " + currencyIdentifier + " -" + amount + " refused: balance " + balance);
			return false;
		}
		SetBalance(currencyIdentifier, balance - amount);
		Console.WriteLine("[Unibill] " + currencyIdentifier + " -" + amount + " = " + (balance - amount));
		return true;
	}

	public static decimal GetCurrencyBalance(string currencyIdentifier)
	{
		decimal balance;
		string text = PlayerPrefs.GetString(BalanceKey + currencyIdentifier, "0");
		return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out balance) ? balance : 0m;
	}

	static void SetBalance(string currencyIdentifier, decimal balance)
	{
		PlayerPrefs.SetString(BalanceKey + currencyIdentifier, balance.ToString(CultureInfo.InvariantCulture));
	}
}
