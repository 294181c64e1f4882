// Food: pickups sent to the counter for a reward (MatterSmash), upgrades bought with it
// (BlurgUpgradeData, UpgradeButton, PlayerProfile), the paid continue
// (ContinueButton), the food doubler's hour (FoodDoublerManager) and its double pay for staff
// (AIBehaviour), and food packs bought in the shop (IAPManager with the Unibill stand-in).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test in this collection uses static engine state (PlayerProfile, RoundManager, the
/// dispatchers), and xUnit runs the tests of one collection one after another.
/// </summary>
[Collection(InProcess.Collection)]
public class RulesEconomy : InProcess
{
	/// <summary>
	/// -99 is returned when the key is absent, so a missing key cannot be mistaken for a saved 0 or
	/// 1.
	/// </summary>
	static int Saved(string key) { return PlayerPrefs.GetInt("live_" + key, -99); }

	[Fact]
	public void ARewardAsLargeAsTheFreePickupsSendsThemAll()
	{
		// MatterSmash spawns its pickups from this registered prefab, which carries MatterSeek.
		EngineHost.RegisterPrefab("Food/Cupcake", Prefab("Cupcake", g => g.AddComponent<MatterSeek>()));
		Transform blurg = Obj("Blurg").transform;
		MatterSmash matter = Woken<MatterSmash>("MatterSmash", m =>
		{
			m.foodTypes = new[] { "Food/Cupcake" };
			m.blurg = blurg;
		});
		// One frame lets the woken MatterSmash set up its pool before the kill event arrives.
		Frames(1);
		// A reward of 100 moves every free piece into activeMatter: none stay inactive and 100 are
		// active.
		EventDispatcher<float>.Post(100f, EventList.ENEMY_KILLED);
		Assert.Empty(Get<List<MatterSeek>>(matter, "inActiveMatter"));
		Assert.Equal(100, Get<List<MatterSeek>>(matter, "activeMatter").Count);
		AssertNoEngineErrors();
	}

	[Fact]
	public void UpgradeSetsFloatAttributesAndStopsAtTheLastLevel()
	{
		BlurgUpgradeData data = Woken<BlurgUpgradeData>("Upgrade-Health", d =>
		{
			d.upgradeKey = PlayerProfile.UpgradeKey.Health;
			d.dataIndex = 3;
			// The two costs add to 350, the balance credited below, so both clicks can be paid
			// for.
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
		PlayerProfile.AddMainCurrency(350);

		button.SendMessage("OnClick");
		// UpdateAttributes copies the bought level into PlayerProfile; after one click, level 1
		// gives a recovery rate of 6.5.
		PlayerProfile.UpdateAttributes();
		Assert.Equal(6.5f, PlayerProfile.recoveryRate);

		button.SendMessage("OnClick");
		Assert.Equal(2, data.dataCurrentLevel);
		Assert.True(data.IsMax());
		// Level 2 is the last of the three values, so IsMax is true and the next cost reads 0.
		Assert.Equal(0, data.GetCurrentUpgradeNowCost());
		PlayerProfile.UpdateAttributes();
		Assert.Equal(8f, PlayerProfile.recoveryRate);
		AssertNoEngineErrors();
	}

	ContinueButton Continue()
	{
		return Woken<ContinueButton>("FoodContinue", c =>
		{
			// Each field gets its own child object, so the test can read the label and the
			// colliders separately.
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
		// The label shows balance plus round food together, for example 300 + 250 = "550".
		Assert.Equal((balance + collected).ToString(), button.foodLabel.text);

		button.SendMessage("OnClick");
		Assert.Equal(balanceAfter, PlayerProfile.GetMainCurrency());
		Assert.Equal(collectedAfter, RoundManager.currencyCollected);
		Assert.Single(bools, e => e.Value == GUIEvent.EndContine);
		Assert.Contains(new KeyValuePair<bool, GUIEvent>(true, GUIEvent.EndContine), bools);
		// Both colliders are turned off once the offer is paid, which is why the second click
		// below pays nothing.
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
	public void ContinueWhenShortAsksForFoodAndWaits()
	{
		ContinueButton button = Continue();
		Frames(1);
		List<KeyValuePair<bool, GUIEvent>> bools = ListenGui<bool>();
		List<KeyValuePair<int, GUIEvent>> ints = ListenGui<int>();
		PlayerProfile.AddMainCurrency(300);
		RoundManager.currencyCollected = 100;

		// 300 + 100 is short of 500: the buy prompt opens, nothing is paid and the countdown stops.
		GUIEventDispatcher<bool>.Post(true, GUIEvent.ShowContinue);
		button.SendMessage("OnClick");
		Assert.Equal(300, PlayerProfile.GetMainCurrency());
		Assert.Equal(100, RoundManager.currencyCollected);
		Assert.Contains(new KeyValuePair<int, GUIEvent>(500, GUIEvent.NotEnoughMainCurrency), ints);
		Assert.Contains(new KeyValuePair<bool, GUIEvent>(false, GUIEvent.NotEnoughMainCurrency), bools);
		// Five seconds pass with no end event, so the offer has not timed out while the prompt is
		// open.
		Run(5f);
		Assert.DoesNotContain(bools, e => e.Value == GUIEvent.EndContine);

		// Food bought from the prompt: the 500 is taken and the continue granted.
		PlayerProfile.AddMainCurrency(1000);
		GUIEventDispatcher<int>.Post(0, GUIEvent.MainCurrency_IAPBought);
		// The purchase event spends from 300 + 1000: 1300 - 500 = 800.
		Assert.Equal(800, PlayerProfile.GetMainCurrency());
		// Exactly one end event is posted, and it carries true, granting the continue.
		Assert.Equal(new[] { true }, bools.Where(e => e.Value == GUIEvent.EndContine).Select(e => e.Key).ToArray());
		AssertNoEngineErrors();
	}

	[Fact]
	public void DoublerIsOverOneHourAfterTheSavedMinute()
	{
		// Saving a minute 61 minutes in the past puts the saved doubler start more than an hour
		// back.
		PlayerPrefs.SetInt("lastDoublerTime", FoodDoublerManager.CurrentTimeMinutes() - 61);
		FoodDoublerManager doubler = Woken<FoodDoublerManager>("FoodDoubler", d => d.doublerTimer = Child(d.transform, "Timer").AddComponent<UILabel>());
		Assert.False(FoodDoublerManager.doublerActive);
		Frames(1);
		// After one frame the expired doubler shows the idle text instead of a countdown.
		Assert.Equal("2x Food", doubler.doublerTimer.text);
		AssertNoEngineErrors();
	}

	[Fact]
	public void DoubledRoundPaysTwiceTheStaffValueAndLeavesTheValueAlone()
	{
		GameObject g = Obj("Staff");
		AIBehaviour staff = g.AddComponent<AIBehaviour>();
		// A kinematic body keeps physics from moving the staff between Deploy, Hit and Freeze.
		staff.rigidbody.isKinematic = true;
		List<KeyValuePair<float, int>> floats = Listen<float>();
		RoundManager.roundDoubleFood = true;
		staff.Deploy(Vector3.zero, 0f, null);
		staff.Hit(0f, Vector3.zero, true, 0);
		staff.Freeze();
		// Two posts of 2 are expected under this event value, each twice the staff's value of 1.
		Assert.Equal(new[] { 2f, 2f }, floats.Where(e => e.Value == 18).Select(e => e.Key).ToArray());
		// Doubling changes only what is paid; the staff's own currencyValue stays 1.
		Assert.Equal(1, staff.currencyValue);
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
		// A finished video starts the doubler's hour, and the next frame draws the full countdown.
		doubler.VideoResult(true);
		Frames(1);
		// The wall clock may pass into the next second between the two.
		Assert.Contains(doubler.doublerTimer.text, new[] { "60:00", "59:59" });
		AssertNoEngineErrors();
	}

	[Fact]
	public void PaidPackPurchaseIsReportedRememberedAndAnnounced()
	{
		StatisticsManager statistics = Obj("StatisticsManager", false).AddComponent<StatisticsManager>();
		Woken<IAPManager>("IAPManager", i =>
		{
			i.statisticsManager = statistics;
			// Empty label arrays leave the manager no price labels to fill.
			i.snackLabels = new UILabel[0];
			i.picnicLabels = new UILabel[0];
			i.buffetLabels = new UILabel[0];
			i.feastLabels = new UILabel[0];
		});
		Frames(1);
		List<KeyValuePair<string, GUIEvent>> progress = ListenGui<string>();
		List<KeyValuePair<int, GUIEvent>> ints = ListenGui<int>();

		Unibiller.paid = true;
		try
		{
			GUIEventDispatcher<string>.Post("com.velnono.breakoutblurg.snack", GUIEvent.IAP_Purchase);
		}
		finally
		{
			// The finally block resets the paid flag even if posting throws, so later tests start
			// unpaid.
			Unibiller.paid = false;
		}
		// The string events other than the purchase request itself must be exactly these two, in
		// this order.
		Assert.Equal(new[] { "Purchasing...:DisplayProgress", "Purchase Complete:ProgressSuccess" },
			progress.Where(e => e.Value != GUIEvent.IAP_Purchase).Select(e => e.Key + ":" + e.Value).ToArray());
		Assert.Equal(1, Saved("hasPurchasedSomething"));
		// A bought pack posts MainCurrency_IAPBought with 0, the same event that
		// ContinueWhenShortAsksForFoodAndWaits posts itself.
		Assert.Contains(new KeyValuePair<int, GUIEvent>(0, GUIEvent.MainCurrency_IAPBought), ints);
		AssertNoEngineErrors();
	}
}
