// ChallengeManager: slot assignment and reload, per-round and cumulative progress, the -2 success and
// -1 failed markers, completion saved under "challenge"+id, progress only while a round is played, and
// the ability kill counters kept across starts (StatisticsManager).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection(InProcess.Collection)]
public class RulesChallenges : InProcess
{
	Transform blurg;
	ChallengeTracking tracking;

	/// <summary>The manager with what its Update and round start touch; Start has run when it returns.</summary>
	ChallengeManager Manager()
	{
		blurg = Obj("Blurg").transform;
		GameObject hud = Obj("ChallengeTracking");
		tracking = hud.AddComponent<ChallengeTracking>();
		tracking.challengeLabels = new UILabel[3];
		tracking.challengeIcons = new UISprite[3];
		tracking.ticks = new GameObject[3];
		tracking.crosses = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			tracking.challengeLabels[i] = Child(hud.transform, "Label" + i).AddComponent<UILabel>();
			tracking.challengeIcons[i] = Child(hud.transform, "Icon" + i).AddComponent<UISprite>();
			tracking.ticks[i] = Child(hud.transform, "Tick" + i);
			tracking.crosses[i] = Child(hud.transform, "Cross" + i);
		}
		// Only its list of floating mines is read (mine challenges); it never starts.
		EnemyManager enemies = Obj("EnemyManager", false).AddComponent<EnemyManager>();
		enemies.activeFloatingMines = new List<Crate>();
		ChallengeManager manager = Woken<ChallengeManager>("ChallengeManager", m =>
		{
			m.blurg = blurg;
			m.enemyManager = enemies;
			m.challengeTracking = tracking;
		});
		Frames(1);
		return manager;
	}

	static int[] Ids(ChallengeManager manager) { return manager.GetChallengeList().Select(c => c.id).ToArray(); }

	static int Saved(string key) { return PlayerPrefs.GetInt("live_" + key, -99); }

	[Fact]
	public void FreshProfileGetsTheThreeLowestIdsSavedInTheSlots()
	{
		List<KeyValuePair<ChallengeContainer[], int>> lists = Listen<ChallengeContainer[]>();
		ChallengeManager manager = Manager();

		Assert.Equal(new[] { 0, 1, 2 }, Ids(manager));
		ChallengeContainer[] list = manager.GetChallengeList();
		Assert.Equal(new[] { 0, 1, 2 }, new[] { Saved("challengeSlot1"), Saved("challengeSlot2"), Saved("challengeSlot3") });
		// The list is announced (context 16) for the lab's challenge panel.
		Assert.Contains(lists, e => e.Value == 16 && e.Key == list);
		AssertNoEngineErrors();
	}

	[Fact]
	public void SavedSlotsAreReloadedAndEmptyOrCompletedSlotsRefilled()
	{
		PlayerPrefs.SetInt("live_challenge0", 1);
		PlayerPrefs.SetInt("live_challenge1", 1);
		PlayerPrefs.SetInt("live_challengeSlot1", 7);
		PlayerPrefs.SetInt("live_challengeSlot2", -1);
		PlayerPrefs.SetInt("live_challengeSlot3", 0);
		ChallengeManager manager = Manager();

		// Slot 1 keeps its open challenge; slot 2 (empty) and slot 3 (holding the completed 0) take
		// the lowest open ids not already in a slot. Completed 0 and 1 are never handed out again.
		Assert.Equal(new[] { 7, 2, 3 }, Ids(manager));
		Assert.Equal("Smash 5 barriers in a round", manager.GetChallengeList()[0].text);
		Assert.Equal("Break out of the lab 5 times", manager.GetChallengeList()[2].text);
		Assert.Equal(new[] { 7, 2, 3 }, new[] { Saved("challengeSlot1"), Saved("challengeSlot2"), Saved("challengeSlot3") });
		Assert.False(ChallengeManager.challenges[0]);
		Assert.False(ChallengeManager.challenges[1]);
		Assert.True(ChallengeManager.challenges[2]);
		AssertNoEngineErrors();
	}

	[Fact]
	public void PerRoundKillsCompleteWithSuccessMarkerDamageFailsNoDamageRunAndSlotIsRefilled()
	{
		for (int i = 0; i < ChallengeManager.ROUND_KILL_50_STAFF; i++) PlayerPrefs.SetInt("live_challenge" + i, 1);
		List<KeyValuePair<ChallengeContainer, int>> completed = Listen<ChallengeContainer>();
		ChallengeManager manager = Manager();
		ChallengeContainer[] list = manager.GetChallengeList();
		Assert.Equal(new[] { ChallengeManager.ROUND_KILL_50_STAFF, ChallengeManager.KILL_20_STAFF_ICE, ChallengeManager.METRES_600_NO_DAMAGE }, Ids(manager));
		Assert.Equal(new[] { 75, 100, 100 }, list.Select(c => c.reward).ToArray());

		// Not playing yet: nothing is checked.
		StatisticsManager.roundScientistsKilled = 60;
		Frames(2);
		Assert.True(ChallengeManager.challenges[ChallengeManager.ROUND_KILL_50_STAFF]);
		Assert.Empty(completed);

		blurg.position = new Vector3(100f, 0f, 0f);
		StatisticsManager.roundScientistsKilled = 49;
		EventDispatcher<Transform>.Post(blurg, EventList.ROUND_START);
		Frames(1);
		Assert.Equal(1f, list[0].remaining);
		Assert.Equal(580f, list[2].remaining, 3);
		Assert.True(ChallengeManager.challenges[ChallengeManager.ROUND_KILL_50_STAFF]);

		StatisticsManager.roundScientistsKilled = 50;
		Frames(2);
		Assert.Equal(-2f, list[0].remaining);
		Assert.False(ChallengeManager.challenges[ChallengeManager.ROUND_KILL_50_STAFF]);
		Assert.Equal(1, Saved("challenge" + ChallengeManager.ROUND_KILL_50_STAFF));
		KeyValuePair<ChallengeContainer, int> done = Assert.Single(completed);
		Assert.Same(list[0], done.Key);
		Assert.Equal(15, done.Value);
		Assert.True(tracking.ticks[0].activeSelf);

		// Damage in the round: the no-damage challenge shows failed and cannot complete this round.
		StatisticsManager.roundDamaged = 1;
		Frames(1);
		Assert.Equal(-1f, list[2].remaining);
		blurg.position = new Vector3(5000f, 0f, 0f);
		Frames(2);
		Assert.Equal(-1f, list[2].remaining);
		Assert.True(ChallengeManager.challenges[ChallengeManager.METRES_600_NO_DAMAGE]);
		Assert.True(tracking.crosses[2].activeSelf);
		Assert.Single(completed);

		// Round over: per-round kinds read 0 and nothing is checked any more.
		EventDispatcher<int>.Post(0, EventList.ROUND_OVER);
		Assert.Equal(0f, list[2].remaining);
		StatisticsManager.roundDamaged = 0;
		Frames(2);
		Assert.Equal(0f, list[2].remaining);
		Assert.True(ChallengeManager.challenges[ChallengeManager.METRES_600_NO_DAMAGE]);

		// The completed slot takes the lowest open id not in a slot; the others keep theirs.
		manager.AssignNewChallenges();
		Assert.Equal(new[] { ChallengeManager.USE_METEORITE_ABILITY, ChallengeManager.KILL_20_STAFF_ICE, ChallengeManager.METRES_600_NO_DAMAGE }, Ids(manager));
		Assert.Equal("Use the meteorite ability", list[0].text);
		Assert.Equal(ChallengeManager.USE_METEORITE_ABILITY, Saved("challengeSlot1"));
		AssertNoEngineErrors();
	}

	[Fact]
	public void CumulativeKillsCarryAcrossRoundsAndCompletionResetsTheCounter()
	{
		ChallengeManager manager = Manager();
		ChallengeContainer[] list = manager.GetChallengeList();
		Assert.Equal(new[] { 0, 1, 2 }, Ids(manager));

		EventDispatcher<Transform>.Post(blurg, EventList.ROUND_START);
		StatisticsManager.challengeScientistsKilled = 30;
		Frames(1);
		Assert.Equal(20f, list[0].remaining);
		Assert.Equal(300f, list[1].remaining);

		// Round over: the cumulative count stays, the per-round no-damage one reads 0.
		EventDispatcher<int>.Post(0, EventList.ROUND_OVER);
		Assert.Equal(20f, list[0].remaining);
		Assert.Equal(0f, list[1].remaining);

		EventDispatcher<Transform>.Post(blurg, EventList.ROUND_START);
		StatisticsManager.challengeScientistsKilled = 50;
		Frames(1);
		Assert.Equal(-2f, list[0].remaining);
		Assert.Equal(0, StatisticsManager.challengeScientistsKilled);
		Assert.False(ChallengeManager.challenges[0]);
		Assert.Equal(1, Saved("challenge0"));

		// The refill clears the counter of the new cumulative challenge (break out 5 times).
		StatisticsManager.challengeBreakouts = 4;
		manager.AssignNewChallenges();
		Assert.Equal(new[] { 3, 1, 2 }, Ids(manager));
		Assert.Equal(0, StatisticsManager.challengeBreakouts);
		Assert.Equal(5f, list[0].remaining);
		AssertNoEngineErrors();
	}

	[Fact]
	public void AbilityKillCountersAreSavedAtRoundEndAndLoadedOnTheNextStart()
	{
		Woken<StatisticsManager>("StatisticsManager", s => { });
		Frames(1);
		StatisticsManager.challengeFireKilled = 3;
		StatisticsManager.challengeIceKilled = 10;
		StatisticsManager.challengeMeteoriteKilled = 7;
		EventDispatcher<int>.Post(0, 5);
		StatisticsManager.challengeFireKilled = StatisticsManager.challengeIceKilled = StatisticsManager.challengeMeteoriteKilled = 0;

		Woken<StatisticsManager>("StatisticsManager-2", s => { });
		Frames(1);
		Assert.Equal(new[] { 3, 10, 7 }, new[] { StatisticsManager.challengeFireKilled, StatisticsManager.challengeIceKilled, StatisticsManager.challengeMeteoriteKilled });
		AssertNoEngineErrors();
	}
}
