// Food: upgrades bought with it (BlurgUpgradeData, UpgradeButton, PlayerProfile), the paid continue
// (ContinueButton), the food doubler's hour (FoodDoublerManager) and food packs bought in the shop
// (IAPManager with the Unibill stand-in).
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection(InProcess.Collection)]
public class RulesEconomy : InProcess
{
	static int Saved(string key) { return PlayerPrefs.GetInt("live_" + key, -99); }

	[Fact]
	public void UpgradeChargesTheLevelPriceSavesLevelAndValuesAndIsRefusedWhenFoodIsShort()
	{
		BlurgUpgradeData data = Woken<BlurgUpgradeData>("Upgrade-Health", d =>
		{
			d.upgradeKey = PlayerProfile.UpgradeKey.Health;
			d.dataIndex = 3;
			d.dataUpgradeCost = new[] { 100, 250 };
			d.attributes = new[]
			{
				new UpgradableAttribute { integer = true, key = PlayerProfile.UpgradeKey.Health, integerUpgradeValues = new[] { 100, 120, 150 } },
				new UpgradableAttribute { integer = false, key = PlayerProfile.UpgradeKey.RecoveryRate, upgradeValues = new[] { 5f, 6.5f, 8f } }
			};
		});
		UpgradeButton button = data.gameObject.AddComponent<UpgradeButton>();
		button.upgradeData = data;
		Frames(1);
		List<KeyValuePair<int, GUIEvent>> ints = ListenGui<int>();
		List<KeyValuePair<bool, GUIEvent>> bools = ListenGui<bool>();
		PlayerProfile.AddMainCurrency(300);
		Assert.Equal(0, data.dataCurrentLevel);
		Assert.Equal(100, data.GetCurrentUpgradeNowCost());

		button.SendMessage("OnClick");
		Assert.Equal(200, PlayerProfile.GetMainCurrency());
		Assert.Equal(1, data.dataCurrentLevel);
		Assert.Equal(1, Saved("Level_Health"));
		Assert.Equal(120, Saved("Health"));
		PlayerProfile.UpdateAttributes();
		Assert.Equal(120, PlayerProfile.health);
		Assert.Equal(6.5f, PlayerProfile.recoveryRate);
		Assert.Contains(new KeyValuePair<int, GUIEvent>(100, GUIEvent.MainCurrency_Spent), ints);
		Assert.Contains(new KeyValuePair<int, GUIEvent>(3, GUIEvent.Ability_Upgraded), ints);
		Assert.Equal(250, data.GetCurrentUpgradeNowCost());

		// 200 food for a 250 upgrade: refused, nothing changes.
		ints.Clear();
		button.SendMessage("OnClick");
		Assert.Equal(200, PlayerProfile.GetMainCurrency());
		Assert.Equal(1, data.dataCurrentLevel);
		Assert.Equal(1, Saved("Level_Health"));
		Assert.Equal(120, Saved("Health"));
		Assert.Contains(new KeyValuePair<int, GUIEvent>(250, GUIEvent.NotEnoughMainCurrency), ints);
		Assert.Contains(new KeyValuePair<bool, GUIEvent>(false, GUIEvent.NotEnoughMainCurrency), bools);
		Assert.DoesNotContain(ints, e => e.Value == GUIEvent.Ability_Upgraded || e.Value == GUIEvent.MainCurrency_Spent);
		Assert.False(PlayerProfile.UseMainCurrency(201));
		Assert.Equal(200, PlayerProfile.GetMainCurrency());

		PlayerProfile.AddMainCurrency(50);
		button.SendMessage("OnClick");
		Assert.Equal(0, PlayerProfile.GetMainCurrency());
		Assert.Equal(2, data.dataCurrentLevel);
		Assert.True(data.IsMax());
		Assert.Equal(0, data.GetCurrentUpgradeNowCost());
		PlayerProfile.UpdateAttributes();
		Assert.Equal(150, PlayerProfile.health);
		Assert.Equal(8f, PlayerProfile.recoveryRate);

		// The saved level wins over the inspector's when the upgrade loads again.
		BlurgUpgradeData reloaded = Woken<BlurgUpgradeData>("Upgrade-Health-2", d =>
		{
			d.upgradeKey = PlayerProfile.UpgradeKey.Health;
			d.dataUpgradeCost = new[] { 100, 250 };
		});
		Frames(1);
		Assert.Equal(2, reloaded.dataCurrentLevel);
		Assert.True(reloaded.IsMax());
		AssertNoEngineErrors();
	}

	ContinueButton Continue()
	{
		return Woken<ContinueButton>("FoodContinue", c =>
		{
			c.filledSprite = Child(c.transform, "Fill").AddComponent<UIFilledSprite>();
			c.foodLabel = Child(c.transform, "Food").AddComponent<UILabel>();
			c.videoCollider = Child(c.transform, "Video").AddComponent<BoxCollider>();
			c.foodCollider = c.gameObject.AddComponent<BoxCollider>();
		});
	}

	[Theory]
	[InlineData(300, 250, 0, 50)]
	[InlineData(700, 250, 200, 250)]
	public void ContinuePays500FromBalanceThenFromTheRoundsFood(int balance, int collected, int balanceAfter, int collectedAfter)
	{
		ContinueButton button = Continue();
		Frames(1);
		List<KeyValuePair<bool, GUIEvent>> bools = ListenGui<bool>();
		PlayerProfile.AddMainCurrency(balance);
		RoundManager.currencyCollected = collected;
		GUIEventDispatcher<bool>.Post(true, GUIEvent.ShowContinue);
		Assert.Equal((balance + collected).ToString(), button.foodLabel.text);

		button.SendMessage("OnClick");
		Assert.Equal(balanceAfter, PlayerProfile.GetMainCurrency());
		Assert.Equal(collectedAfter, RoundManager.currencyCollected);
		Assert.Single(bools, e => e.Value == GUIEvent.EndContine);
		Assert.Contains(new KeyValuePair<bool, GUIEvent>(true, GUIEvent.EndContine), bools);
		Assert.False(button.foodCollider.enabled);
		Assert.False(button.videoCollider.enabled);

		// The offer is over: a second click pays nothing more.
		button.SendMessage("OnClick");
		Assert.Equal(balanceAfter, PlayerProfile.GetMainCurrency());
		Assert.Equal(collectedAfter, RoundManager.currencyCollected);
		Assert.Single(bools, e => e.Value == GUIEvent.EndContine);
		AssertNoEngineErrors();
	}

	[Fact]
	public void ContinueRunsOutAfterFourSecondsAndWhenShortAsksForFoodAndWaits()
	{
		ContinueButton button = Continue();
		Frames(1);
		List<KeyValuePair<bool, GUIEvent>> bools = ListenGui<bool>();
		List<KeyValuePair<int, GUIEvent>> ints = ListenGui<int>();
		PlayerProfile.AddMainCurrency(300);
		RoundManager.currencyCollected = 100;

		GUIEventDispatcher<bool>.Post(true, GUIEvent.ShowContinue);
		Run(1f);
		Assert.InRange(button.filledSprite.fillAmount, 0.74f, 0.76f);
		Run(2.9f);
		Assert.DoesNotContain(bools, e => e.Value == GUIEvent.EndContine);
		Run(0.2f);
		Assert.Equal(new[] { false }, bools.Where(e => e.Value == GUIEvent.EndContine).Select(e => e.Key).ToArray());
		Assert.False(button.foodCollider.enabled);

		// 300 + 100 is short of 500: the buy prompt opens, nothing is paid and the countdown stops.
		bools.Clear();
		GUIEventDispatcher<bool>.Post(true, GUIEvent.ShowContinue);
		button.SendMessage("OnClick");
		Assert.Equal(300, PlayerProfile.GetMainCurrency());
		Assert.Equal(100, RoundManager.currencyCollected);
		Assert.Contains(new KeyValuePair<int, GUIEvent>(500, GUIEvent.NotEnoughMainCurrency), ints);
		Assert.Contains(new KeyValuePair<bool, GUIEvent>(false, GUIEvent.NotEnoughMainCurrency), bools);
		Run(5f);
		Assert.DoesNotContain(bools, e => e.Value == GUIEvent.EndContine);

		// Food bought from the prompt: the 500 is taken and the continue granted.
		PlayerProfile.AddMainCurrency(1000);
		GUIEventDispatcher<int>.Post(0, GUIEvent.MainCurrency_IAPBought);
		Assert.Equal(800, PlayerProfile.GetMainCurrency());
		Assert.Equal(new[] { true }, bools.Where(e => e.Value == GUIEvent.EndContine).Select(e => e.Key).ToArray());
		AssertNoEngineErrors();
	}

	[Theory]
	[InlineData(30, true)]
	[InlineData(61, false)]
	public void DoublerLastsOneHourFromTheSavedMinute(int minutesAgo, bool active)
	{
		PlayerPrefs.SetInt("lastDoublerTime", FoodDoublerManager.CurrentTimeMinutes() - minutesAgo);
		FoodDoublerManager doubler = Woken<FoodDoublerManager>("FoodDoubler", d => d.doublerTimer = Child(d.transform, "Timer").AddComponent<UILabel>());
		Assert.Equal(active, FoodDoublerManager.doublerActive);
		Frames(1);
		if (active)
		{
			Match shown = Regex.Match(doubler.doublerTimer.text, @"^(\d\d):(\d\d)$");
			Assert.True(shown.Success, doubler.doublerTimer.text);
			int secondsLeft = int.Parse(shown.Groups[1].Value) * 60 + int.Parse(shown.Groups[2].Value);
			Assert.InRange(secondsLeft, (60 - minutesAgo) * 60 - 61, (60 - minutesAgo) * 60);
		}
		else
		{
			Assert.Equal("2x Food", doubler.doublerTimer.text);
		}
		AssertNoEngineErrors();
	}

	[Fact]
	public void DoublerJustWonShowsTheWholeHour()
	{
		FoodDoublerManager doubler = Woken<FoodDoublerManager>("FoodDoubler", d =>
		{
			d.doublerTimer = Child(d.transform, "Timer").AddComponent<UILabel>();
			d.dialogLabel = Child(d.transform, "Dialog").AddComponent<UILabel>();
			d.closeSprite = Child(d.transform, "Close").AddComponent<UISprite>();
			d.videoButton = Child(d.transform, "Video");
		});
		doubler.VideoResult(true);
		Frames(1);
		// The wall clock may pass into the next second between the two.
		Assert.Contains(doubler.doublerTimer.text, new[] { "60:00", "59:59" });
		AssertNoEngineErrors();
	}

	[Fact]
	public void PackPurchaseFailsWhileUnpaidAndCreditsTheFoodWhenPaid()
	{
		StatisticsManager statistics = Obj("StatisticsManager", false).AddComponent<StatisticsManager>();
		IAPManager iap = Woken<IAPManager>("IAPManager", i =>
		{
			i.statisticsManager = statistics;
			i.snackLabels = new[] { Child(i.transform, "SnackPrice").AddComponent<UILabel>() };
			i.picnicLabels = new UILabel[0];
			i.buffetLabels = new UILabel[0];
			i.feastLabels = new UILabel[0];
		});
		Frames(1);
		Assert.Equal("$0.99", iap.snackLabels[0].text);
		List<KeyValuePair<string, GUIEvent>> progress = ListenGui<string>();
		List<KeyValuePair<int, GUIEvent>> ints = ListenGui<int>();
		const string snack = "com.velnono.breakoutblurg.snack";

		GUIEventDispatcher<string>.Post(snack, GUIEvent.IAP_Purchase);
		Assert.Equal(new[] { "Purchasing...:DisplayProgress", "Purchase Failed:ProgressFailed" },
			progress.Where(e => e.Value != GUIEvent.IAP_Purchase).Select(e => e.Key + ":" + e.Value).ToArray());
		Assert.Equal(0, PlayerProfile.GetMainCurrency());
		Assert.Equal(-99, Saved("hasPurchasedSomething"));

		progress.Clear();
		Unibiller.paid = true;
		try
		{
			GUIEventDispatcher<string>.Post(snack, GUIEvent.IAP_Purchase);
		}
		finally
		{
			Unibiller.paid = false;
		}
		Assert.Equal(new[] { "Purchasing...:DisplayProgress", "Purchase Complete:ProgressSuccess" },
			progress.Where(e => e.Value != GUIEvent.IAP_Purchase).Select(e => e.Key + ":" + e.Value).ToArray());
		Assert.Equal(1000, PlayerProfile.GetMainCurrency());
		Assert.Equal(1, Saved("hasPurchasedSomething"));
		Assert.Contains(new KeyValuePair<int, GUIEvent>(0, GUIEvent.MainCurrency_IAPBought), ints);
		AssertNoEngineErrors();
	}
}
