/*
 * Drives the game as a player would, through a host that runs one command script per session and
 * records what happens. Each "show" appends a snapshot to Shows, so a test indexes snapshots by
 * how many "show" commands came before. Printed(command, k) returns the lines printed by the k-th
 * run of that command, counting from zero. Run(data, 1, ...) starts a second session on an earlier
 * session's data folder, which is how the tests check that saved state carries over. Every test
 * ends with Check.Clean, so an exception in the output fails the test even when all of its state
 * assertions pass.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using static HostSession;

// Player-level tests of the jobs, through the host fed the commands a player types. Each session is
// its own process (static dispatchers); sessions are shared by the tests of one class via Lazy, and
// the classes run in parallel.

static class Check
{
	/// <summary>
	/// Searches the whole output for the text "Exception in", so an error at any point in the
	/// session fails the test, not only one near the asserted snapshots.
	/// </summary>
	public static void Clean(HostSession s)
	{
		Assert.DoesNotContain("Exception in", s.Output);
	}

	/// <summary>Repeats a group of commands.</summary>
	public static string[] Times(int n, params string[] group)
	{
		// Repeats the whole group n times, in order; for example Times(2, "tap", "run 2") gives
		// tap, run 2, tap, run 2.
		return Enumerable.Repeat(group, n).SelectMany(g => g).ToArray();
	}

	public static string[] Cmds(params object[] parts)
	{
		// A string[] part is spliced in element by element, and any other part is cast to string,
		// so a part that is neither throws InvalidCastException while the script is being built.
		return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();
	}
}

/// <summary>One ordinary round: breakout, run, slams, DebugEndRound, share, restart, Play Games, quit.</summary>
public class RoundJobs
{
	/// <summary>
	/// The numbered comments are the Shows indexes that the tests below read, so adding or removing
	/// a "show" here shifts every later index. The last "show" follows the quit, so the session
	/// ends with eight snapshots, and Job17 asserts that count.
	/// </summary>
	static readonly Lazy<HostSession> round = new Lazy<HostSession>(() => Run(Check.Cmds(
		"show",                                  // 0: lab
		"tap", "run 3", "show",                  // 1: broke out
		"run 2", "show",                         // 2: running
		Check.Times(5, "tap", "run 2"), "show",  // 3: slams, ~15 s of play
		"click DebugEndRound", "run 2", "show",  // 4: round over
		"click ShareButton",
		"click RestartButton", "run 4", "show",  // 5: back in the lab
		"click LeaderboardsButton", "click AchievementsButton", "click MoreGamesButton",
		"click BreakoutButton", "run 3", "show",  // 6: the button breaks out after a restart
		"click DebugEndRound", "run 3", "show",   // 7: second round over
		"click RestartButton", "run 4",
		"key Escape", "run 0.5", "answer Cancel", "answer OK",
		"show")));                               // never runs: the game has quit

	/// <summary>
	/// The first test to read S runs the whole script; every later test reads the same recorded
	/// session.
	/// </summary>
	static HostSession S { get { return round.Value; } }

	[Fact]
	public void Job01_TapBreaksOut()
	{
		// Snapshot 0 is taken before any input, and snapshot 1 is taken three seconds after the
		// first tap.
		string[] lab = S.Shows[0], b = S.Shows[1];
		Assert.Equal("lab", State(lab));
		Assert.Equal("lab", Music(lab));
		Assert.Contains("BreakoutButton", Buttons(lab));
		Assert.Equal("playing", State(b));
		Assert.Equal("round", Music(b));
		Assert.Contains("breakout", Sounds(b));
		Assert.DoesNotContain("BreakoutButton", Buttons(b));
		Assert.Null(Label(b, "LabMenu/LabTitle"));
		// the Breakout button launches as a tap does: base speed, staff smashed
		Assert.Equal(50, Speed(S.Shows[6]));
		Assert.True(RoundFood(S.Shows[6]) > 0);
		Check.Clean(S);
	}

	[Fact]
	public void Job02_DistanceAndTimeCountUp()
	{
		string[] a = S.Shows[1], b = S.Shows[2];
		Assert.Equal("playing", State(b));
		// The message argument prints both distances, so a failure shows how far the count moved.
		Assert.True(Distance(b) > Distance(a), Distance(a) + " -> " + Distance(b));
		Assert.True(Seconds(Label(b, "HUD/Time")) > Seconds(Label(a, "HUD/Time")));
		Assert.Equal(50, Speed(b));
		// The HUD distance label must be exactly the integer Distance, with no unit and no
		// formatting.
		Assert.Equal(Distance(a).ToString(), Label(a, "HUD/Distance"));
		Assert.Equal(Distance(b).ToString(), Label(b, "HUD/Distance"));
		Check.Clean(S);
	}

	[Fact]
	public void Job03_SmashingStaffGivesFood()
	{
		string[] b = S.Shows[3];
		Assert.Equal("playing", State(b));
		Assert.True(RoundFood(b) > 0);
		Assert.Equal(RoundFood(b).ToString(), Label(b, "HUD/Food"));
		Assert.Contains("slam", Sounds(b));
		// Either impact sound is accepted, and the message lists every sound heard if neither is
		// present.
		Assert.True(Sounds(b).Contains("hit") || Sounds(b).Contains("splat"), string.Join(", ", Sounds(b)));
		Check.Clean(S);
	}

	[Fact]
	public void Job07_RoundOverShowsResultsAndCredits()
	{
		string[] b = S.Shows[4];
		Assert.Equal("round over", State(b));
		int distance = Distance(b);
		// Distance must not drop between the last play snapshot and the round-over panel.
		Assert.True(distance >= Distance(S.Shows[3]));
		Assert.Equal("Distance " + distance + " m", Label(b, "GameOverPanel/DistanceResult"));
		Match time = Regex.Match(Label(b, "GameOverPanel/TimeResult"), @"^Time (\d\d:\d\d)$");
		Assert.True(time.Success, Label(b, "GameOverPanel/TimeResult"));
		// The panel's mm:ss time may be up to one second past the HUD time, and never earlier than
		// it.
		Assert.InRange(Seconds(time.Groups[1].Value) - Seconds(Label(b, "HUD/Time")), 0, 1);
		Assert.Matches(@"^Staff smashed [1-9]\d*\s*$", Label(b, "GameOverPanel/KillsResult"));
		Match food = Regex.Match(Label(b, "GameOverPanel/FoodResult"), @"^Food (\d+) eaten$");
		Assert.True(food.Success, Label(b, "GameOverPanel/FoodResult"));
		// ParseExact with the invariant culture throws if the stamp is not exactly yyyy/MM/dd
		// HH:mm. Allowing -1 to 5 minutes covers the stamp's truncation to the minute and a slow
		// run.
		DateTime stamp = DateTime.ParseExact(Label(b, "GameOverPanel/TimestampResult"), "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
		Assert.InRange((DateTime.Now - stamp).TotalMinutes, -1, 5);
		// On a fresh profile the first round's distance is also the best distance.
		Assert.Equal(distance, Best(b));
		// fresh profile: the balance is exactly the round's food
		int n = int.Parse(food.Groups[1].Value);
		Assert.True(n > 0);
		// Lines printed by the first DebugEndRound; these carry both the food credit and the
		// achievement calls.
		string[] printed = S.Printed("click DebugEndRound");
		Assert.Contains("[Unibill] Food +" + n + " = " + n, printed);
		Assert.Equal(n, Food(b));
		Assert.Contains("[Play Games] unlock achievement YOUR_ACHIEVEMENT_ID_0", printed);
		Check.Clean(S);
	}

	[Fact]
	public void Job07_TravelAchievementStepsByTheRoundsMetresOverTen()
	{
		int metres = Distance(S.Shows[4]);
		Assert.True(metres >= 20, metres.ToString());
		// The step count uses integer division; for example, 57 m gives 5. The check above of at
		// least 20 m makes sure at least 2 steps are expected.
		Assert.Contains("[Play Games] increment achievement YOUR_ACHIEVEMENT_ID_3 by " + metres / 10, S.Printed("click DebugEndRound"));
		Check.Clean(S);
	}

	[Fact]
	public void Job07_CareerDistanceSavedIsTheRoundsLengths()
	{
		int metres = Distance(S.Shows[4]) + Distance(S.Shows[7]);
		// Single throws if the key is missing or written twice; the number after "f:" is parsed
		// with the invariant culture.
		string saved = File.ReadAllLines(Path.Combine(S.Data, "prefs.txt")).Single(l => l.StartsWith("live_metresTraveled\t"));
		float units = float.Parse(saved.Substring(saved.IndexOf("f:") + 2), CultureInfo.InvariantCulture);
		// The saved value is in units of 0.2 m, so metres are multiplied by 5. For example, rounds
		// of 60 m and 70 m give 130 m, so the value must be 640 to 650. The 2 m slack allows each
		// round's metres to be shown rounded down.
		Assert.InRange(units, (metres - 2) * 5f, metres * 5f);   // two rounds, units at 0.2 m each
		Check.Clean(S);
	}

	[Fact]
	public void Job15_ShareSnapshot()
	{
		string[] b = S.Shows[4];
		Assert.Contains("ShareButton", Buttons(b));
		string png = Path.Combine(S.Data, "screenshot.png");
		// Exactly one share line must be printed, and it must end with the screenshot path in the
		// data folder.
		string share = Assert.Single(S.Printed("click ShareButton"), l => l.StartsWith("[Etcetera] share "));
		Assert.EndsWith(" with image " + png, share);
		Assert.Contains(" " + Distance(b) + " metres", share);
		Assert.True(File.Exists(png));
		Check.Clean(S);
	}

	[Fact]
	public void Job16_PlayGames()
	{
		Assert.Contains("LeaderboardsButton", Buttons(S.Shows[5]));
		string[] lb = S.Printed("click LeaderboardsButton");
		int signIn = Array.FindIndex(lb, l => l.StartsWith("[Play Games] sign-in"));
		int show = Array.IndexOf(lb, "[Play Games] show leaderboards");
		// Sign-in must appear before the leaderboard is shown; the message dumps all printed
		// lines.
		Assert.True(signIn >= 0 && show > signIn, string.Join("\n", lb));
		Assert.Contains("[Play Games] show achievements", S.Printed("click AchievementsButton"));
		Check.Clean(S);
	}

	[Fact]
	public void Job17_MoreGamesAndQuit()
	{
		// The More Games button must open an http or https URL with no whitespace in it.
		Assert.Contains(S.Printed("click MoreGamesButton"), l => Regex.IsMatch(l, @"^\[Application\] open URL https?://\S+$"));
		Assert.Contains(S.Printed("key Escape"), l => l.StartsWith("[Etcetera] alert "));
		// Answering Cancel prints exactly this one line and leaves the alert up, so the following
		// OK is what quits.
		Assert.Equal(new[] { "[Etcetera] the alert has no button Cancel; its buttons: OK" }, S.Printed("answer Cancel"));
		Assert.Contains("[Application] quit", S.Printed("answer OK"));
		// The last echoed command is "answer OK", so nothing after the quit ran, the final "show"
		// included.
		Assert.Equal("> answer OK", S.Output.Split('\n').Last(l => l.StartsWith("> ")));
		Assert.Equal(8, S.Shows.Count);
		Check.Clean(S);
	}
}

/// <summary>Running into hazards without abilities until caught, then the continue offer.</summary>
public class DeathJobs
{
	// clicks ContinueVideo after every show: only the click made while the offer is up can land
	static readonly Lazy<HostSession> continued = new Lazy<HostSession>(() =>
		Run(Check.Cmds("tap", "run 20", Check.Times(60, "run 0.5", "show", "click ContinueVideo"))));
	// lets the offer run out
	static readonly Lazy<HostSession> expired = new Lazy<HostSession>(() =>
		Run(Check.Cmds("tap", "run 20", Check.Times(60, "run 0.5", "show"))));

	/// <summary>
	/// FindIndex returns -1 when no snapshot matches.
	/// </summary>
	static int FirstDamage(HostSession s) { return s.Shows.FindIndex(b => Sounds(b).Contains("damaged")); }
	static int FirstOffer(HostSession s) { return s.Shows.FindIndex(b => Buttons(b).Contains("ContinueVideo")); }

	[Fact]
	public void Job05_HazardsDamage()
	{
		// Both death sessions run for 20 seconds, then take 60 snapshots half a second apart,
		// about 30 more seconds of play.
		HostSession s = continued.Value;
		int hit = FirstDamage(s);
		// Requiring a value above 0, not just at least 0, leaves a snapshot before the hit to
		// compare against.
		Assert.True(hit > 0);
		string[] before = s.Shows[hit - 1], after = s.Shows[hit];
		Assert.Equal(MaxHealth(before), Health(before));
		Assert.True(Health(after) < MaxHealth(after));
		Assert.True(Bar(after) < Bar(before), Bar(before) + " -> " + Bar(after));
		Assert.True(Distance(after) > 210);
		Check.Clean(s);
	}

	[Fact]
	public void Job06_ContinueOfferedAndTaken()
	{
		HostSession s = continued.Value;
		// The run has to reach the caught state first and show the continue offer only after it.
		int death = s.Shows.FindIndex(b => State(b) == "caught"), offer = FirstOffer(s);
		Assert.True(death >= 0 && offer > death);
		Assert.True(Distance(s.Shows[death]) >= 200);
		// Snapshots are 0.5 s apart; for example, an offer 8 snapshots after the death is 4.0 s,
		// inside 3.0 to 5.5.
		Assert.InRange((offer - death) * 0.5, 3.0, 5.5);
		string[] o = s.Shows[offer];
		Assert.StartsWith("Keep going?", Label(o, "ContinuePanel/ContinueTitle"));
		Assert.Contains("ContinueFood", Buttons(o));
		Assert.Contains("ContinueCancel", Buttons(o));
		// In this script, click i follows show i, so every click before the offer's snapshot must
		// have found nothing to click.
		for (int i = 0; i < offer; i++) Assert.Contains("nothing to click called ContinueVideo", s.Printed("click ContinueVideo", i));
		// Only the click right after the offer's snapshot plays the video, and that video must
		// finish.
		Assert.Contains(s.Printed("click ContinueVideo", offer), l => l.StartsWith("[Unity Ads] show video") && l.EndsWith("Finished"));
		// Snapshot offer + 1 is taken after that click, with health refilled and play resumed.
		string[] resumed = s.Shows[offer + 1];
		Assert.Equal("playing", State(resumed));
		Assert.Equal(MaxHealth(resumed), Health(resumed));
		Check.Clean(s);
	}

	[Fact]
	public void Job06_OfferLastsFourSecondsThenRoundOver()
	{
		HostSession s = expired.Value;
		int offer = FirstOffer(s);
		Assert.True(offer > 0);
		// Searching from the offer, this finds the first snapshot without the Continue button. If
		// there is none, it returns -1 and the range check below fails.
		int end = s.Shows.FindIndex(offer, b => !Buttons(b).Contains("ContinueVideo"));
		Assert.InRange((end - offer) * 0.5, 3.0, 4.5);
		// The round-over state is checked on the snapshot after the offer disappears, not on the
		// one where it first went.
		Assert.Equal("round over", State(s.Shows[end + 1]));
		Assert.Equal("Distance " + Distance(s.Shows[end + 1]) + " m", Label(s.Shows[end + 1], "GameOverPanel/DistanceResult"));
		Check.Clean(s);
	}
}

public class AbilityJobs
{
	[Fact]
	public void Job04_FlameHazmatKillGivesFireUntilItEnds()
	{
		// Flame Hazmats bought to the top level with food: a flame hazmat comes with every ability check.
		HostSession s = Run(Check.Cmds("click DebugAddFood", "click AbilitiesButton", "run 0.5", Check.Times(3, "click AbilityBuy", "run 0.5"),
			"click AbilityClose", "run 0.5", "tap", Check.Times(24, "run 1", "show"), "click PossessionButton", "run 0.5", "show"));
		int fire = s.Shows.FindIndex(b => Ability(b) == "fire");
		Assert.True(fire > 0);
		Assert.Equal("regular", Ability(s.Shows[fire - 1]));
		Assert.Contains("fire on", Sounds(s.Shows[fire]));
		int end = s.Shows.FindIndex(fire, b => Ability(b) != "fire");
		// Fire must end within the 24 play snapshots, before the Possession button is clicked.
		Assert.InRange(end, fire + 1, 23);
		Assert.Equal("regular", Ability(s.Shows[end]));
		Assert.Contains("fire off", Sounds(s.Shows[end]));
		Assert.Equal("possession", Ability(s.Shows[24]));
		Check.Clean(s);
	}
}

public class ChallengeJobs
{
	const string NoDamage = "Reach 300m without being damaged";

	[Fact]
	public void Job08_ChallengeCompletedRewardedAndReplaced()
	{
		// Snapshots: 0 paused after a head start, 1 after resuming as the challenge completes, 2
		// round over, 3 after ChallengeNext.
		HostSession s = Run("tap", "run 2", "click HeadStartButton", "run 6", "click PauseButton", "run 0.5", "show",
			"click ResumeButton", "run 3", "show",
			"click DebugEndRound", "run 3", "show",
			"click RestartButton", "click ChallengeNext", "run 2", "show");
		string[] pause = s.Shows[0], done = s.Shows[1], over = s.Shows[2], next = s.Shows[3];
		// the pause menu lists three challenges with their rewards
		string[] rows = Enumerable.Range(1, 3).Select(i => Label(pause, "PauseMenu/PauseChallenge" + i)).ToArray();
		Assert.All(rows, r => Assert.False(string.IsNullOrEmpty(r)));
		Assert.All(Enumerable.Range(1, 3), i => Assert.Matches(@"^\d+$", Label(pause, "PauseMenu/PauseReward" + i)));
		// The first challenge row's text before its first period must be "Kill 50 Staff".
		Assert.Equal("Kill 50 Staff", rows[0].Split('.')[0]);
		Match left = Regex.Match(rows.Single(r => r.StartsWith(NoDamage)), @"\. (\d+) to go$");
		Assert.True(left.Success);
		// The "to go" count must be within one metre of 300 minus the paused distance; for
		// example, 120 m allows 179 to 181.
		Assert.InRange(int.Parse(left.Groups[1].Value), 299 - Distance(pause), 301 - Distance(pause));
		// completed during play
		Assert.Equal(NoDamage, Label(done, "ChallengeComplete/CompleteText"));
		Assert.Equal(MaxHealth(done), Health(done));
		Assert.True(Distance(done) > 300);
		// round over: the panel shows the reward, which is credited after the round's food
		int row = Enumerable.Range(1, 3).Single(i => Label(over, "ChallengesPanel/RowText" + i) == NoDamage);
		int reward = int.Parse(Label(over, "ChallengesPanel/RowReward" + row));
		Assert.Equal("Reward: " + reward, Label(over, "ChallengesPanel/RewardText"));
		Assert.Contains("ChallengeNext", Buttons(over));
		// The RestartButton click finds nothing, so ChallengeNext is the click that moves on, and
		// the run after it feeds snapshot 3.
		Assert.Contains("nothing to click called RestartButton", s.Printed("click RestartButton"));   // under the grey block
		int food = int.Parse(Regex.Match(Label(over, "GameOverPanel/FoodResult"), @"\d+").Value);
		string[] credits = Regex.Matches(s.Output, @"\[Unibill\] Food \+\d+ = \d+").Select(m => m.Value).ToArray();
		// The whole output must hold exactly these two credits, in this order. For example, with
		// 40 food and a reward of 200: "+40 = 40", then "+200 = 240".
		Assert.Equal(new[] { "[Unibill] Food +" + food + " = " + food, "[Unibill] Food +" + reward + " = " + (food + reward) }, credits);
		Assert.Equal(food + reward, Food(over));
		// next: a new challenge takes the completed one's row, the others stay
		string newText = Label(next, "ChallengesPanel/RowText" + row);
		Assert.False(string.IsNullOrEmpty(newText));
		Assert.NotEqual(NoDamage, newText);
		// Every row other than the replaced one keeps its text from the round-over panel.
		foreach (int i in Enumerable.Range(1, 3).Where(i => i != row))
			Assert.Equal(Label(over, "ChallengesPanel/RowText" + i), Label(next, "ChallengesPanel/RowText" + i));
		Check.Clean(s);
	}
}

public class PauseJobs
{
	[Fact]
	public void Job12_PauseResumeEndRestart()
	{
		// pause in the breakout's slow motion
		HostSession s = Run("tap", "run 2", "click PauseButton", "run 0.5", "show", "run 1", "show",
			"click ResumeButton", "run 1", "show",
			"key Escape", "run 0.5", "show", "run 1", "show",
			"key Escape", "run 1", "show",
			"key Escape", "run 0.5", "click EndButton", "run 2", "show",
			"click PauseButton", "click RestartButton", "run 4", "show",
			"key Space", "run 3", "show");
		var b = s.Shows;
		Assert.Equal("playing, paused", State(b[0]));
		Assert.Equal("Paused", Label(b[0], "PauseMenu/PausedTitle"));
		Assert.Contains("ResumeButton", Buttons(b[0]));
		Assert.Contains("EndButton", Buttons(b[0]));
		// Distance must not change while the game is paused.
		Assert.Equal(Distance(b[0]), Distance(b[1]));
		Assert.Equal("playing", State(b[2]));
		Assert.True(Distance(b[2]) > Distance(b[1]));
		Assert.DoesNotContain("ResumeButton", Buttons(b[2]));
		Assert.Equal("playing, paused", State(b[3]));
		Assert.Equal(Distance(b[3]), Distance(b[4]));
		Assert.Equal("playing", State(b[5]));
		Assert.True(Distance(b[5]) > Distance(b[4]));
		Assert.StartsWith("round over", State(b[6]));
		Assert.Equal("Distance " + Distance(b[6]) + " m", Label(b[6], "GameOverPanel/DistanceResult"));
		Assert.Contains("RestartButton", Buttons(b[6]));
		// The second PauseButton click, index 1, comes while the round is over and finds nothing
		// to click, so RestartButton alone takes the game back to the lab.
		Assert.Contains("nothing to click called PauseButton", s.Printed("click PauseButton", 1));
		Assert.Equal("lab", State(b[7]));
		Assert.Equal(0, Distance(b[7]));
		Assert.Equal("lab", Music(b[7]));
		Assert.Contains("BreakoutButton", Buttons(b[7]));
		Assert.Equal("playing", State(b[8]));
		Assert.Equal("regular", Ability(b[8]));
		Assert.Equal(50, Speed(b[8]));
		Assert.True(Distance(b[8]) > 0);
		Assert.Equal("round", Music(b[8]));
		Check.Clean(s);
	}
}

/// <summary>Saved profile: upgrades, shop, doubler, settings; second starts reuse the data folder.</summary>
public class ProfileJobs
{
	[Fact]
	public void Job09_UpgradeBoughtAndKept()
	{
		// On a fresh profile DebugAddFood gives exactly 10000, so the balance after the 500
		// purchase must be 9500.
		HostSession s = Run("click DebugAddFood", "click UpgradesButton", "run 0.5", "show", "click PerkBuy", "run 0.5", "show");
		Assert.Equal("Health mk.0", Label(s.Shows[0], "PerksPage/PerkName"));
		int cost = int.Parse(Label(s.Shows[0], "PerksPage/PerkCost"));
		Assert.Equal(500, cost);
		Assert.Equal(10000, Food(s.Shows[0]));
		Assert.Contains("[Unibill] Food -" + cost + " = " + (10000 - cost), s.Printed("click PerkBuy"));
		Assert.Equal("Health mk.1", Label(s.Shows[1], "PerksPage/PerkName"));
		Assert.Equal("1500", Label(s.Shows[1], "PerksPage/PerkCost"));
		Assert.Equal(10000 - cost, Food(s.Shows[1]));
		Check.Clean(s);

		// The second start reads the first start's data folder, so the upgrade level and the lower
		// balance must both survive.
		HostSession again = Run(s.Data, 1, "run 0.5", "click UpgradesButton", "run 0.5", "show", "click PerkClose", "run 0.5", "tap", "run 3", "show");
		Assert.Equal("Health mk.1", Label(again.Shows[0], "PerksPage/PerkName"));
		Assert.Equal(10000 - cost, Food(again.Shows[0]));
		Assert.Equal("playing", State(again.Shows[1]));
		// Level mk.1 raises both maximum and current health to 150 at the start of a round.
		Assert.Equal(150, MaxHealth(again.Shows[1]));
		Assert.Equal(150, Health(again.Shows[1]));
		Check.Clean(again);
	}

	[Fact]
	public void Job10_FoodShop()
	{
		// Snapshots: 0 is the shop, 1 is after the failed snack purchase, 2 is after the upgrade
		// buy that has no food to pay with.
		HostSession s = Run("click ShopButton", "run 0.5", "show", "click BuySnack", "run 0.5", "show",
			"click ProgressClear", "click ShopClose", "run 0.5", "click UpgradesButton", "run 0.5", "click PerkBuy", "run 0.5", "show");
		string inventory = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "unibillInventory.json"));
		// Each match yields a product name and its price string, which must equal the shop label
		// ShopPage/Buy{name}Price.
		var products = Regex.Matches(inventory, "\"name\": \"(\\w+)\", \"price\": \"([^\"]+)\"");
		Assert.Equal(4, products.Count);
		foreach (Match p in products) Assert.Equal(p.Groups[2].Value, Label(s.Shows[0], "ShopPage/Buy" + p.Groups[1].Value + "Price"));
		Assert.Equal("Purchase Failed", Label(s.Shows[1], "ProgressDialog/ProgressText"));
		Assert.Equal(0, Food(s.Shows[1]));
		string[] b = s.Shows[2];
		// With 0 food, the buy opens the not-enough prompt and leaves both the perk level and the
		// balance unchanged.
		Assert.StartsWith("Not enough food", Label(b, "BuyMoreFood/NotEnoughText"));
		Assert.Contains("BuyMore1000", Buttons(b));
		Assert.Equal("Health mk.0", Label(b, "PerksPage/PerkName"));
		Assert.Equal(0, Food(b));
		Check.Clean(s);
	}

	[Fact]
	public void Job11_FoodDoublerCountsDownAcrossStarts()
	{
		HostSession s = Run("click DoublerButton", "run 0.5", "show", "click DoublerVideo", "run 2", "show");
		Assert.Equal("2x Food", Label(s.Shows[0], "LabMenu/DoublerTimer"));
		Assert.Contains("DoublerVideo", Buttons(s.Shows[0]));
		// The doubler starts only after the ad video reports that it finished.
		Assert.Contains(s.Printed("click DoublerVideo"), l => l.StartsWith("[Unity Ads] show video") && l.EndsWith("Finished"));
		Assert.Equal("Food doubled for the next hour!", Label(s.Shows[1], "DoublerDialog/DoublerText"));
		Seconds(Label(s.Shows[1], "LabMenu/DoublerTimer"));   // mm:ss, not "2x Food"
		Check.Clean(s);

		Thread.Sleep(1100);   // the countdown runs on the wall clock
		HostSession again = Run(s.Data, 1, "run 1", "show");
		string timer = Label(again.Shows[0], "LabMenu/DoublerTimer");
		Assert.NotEqual("2x Food", timer);
		// After the sleep and another second of play, the remaining time must be at most 3599 s
		// and at least 3400 s.
		Assert.InRange(Seconds(timer), 3400, 3599);
		Check.Clean(again);
	}

	[Fact]
	public void Job13_SoundMuteKept()
	{
		HostSession s = Run("click SettingsButton", "run 0.5", "show", "click SoundCheckbox", "run 0.5", "show");
		// The checkbox starts unchecked and is checked by the click; Job13 then treats the checked
		// box as muted.
		Assert.Contains("SoundCheckbox[ ]", Buttons(s.Shows[0]));
		Assert.Contains("SoundCheckbox[x]", Buttons(s.Shows[1]));
		Check.Clean(s);

		HostSession again = Run(s.Data, 1, "run 0.5", "click SettingsButton", "run 0.5", "show", "click SettingsClose", "run 0.5", "tap", "run 5", "show");
		Assert.Contains("SoundCheckbox[x]", Buttons(again.Shows[0]));
		Assert.Equal("playing", State(again.Shows[1]));
		Assert.True(Distance(again.Shows[1]) > 0);
		// With the mute carried into the second start, the round gives no sounds at all.
		Assert.Empty(Sounds(again.Shows[1]));   // unmuted, the same start gives slam, bounce, breakout
		Check.Clean(again);
	}
}

public class SystemJobs
{
	[Fact]
	public void Job14_RemindersScheduledAndCancelled()
	{
		// Snapshot 0 is taken after the notifications checkbox is clicked; the second background
		// and foreground pair follows it.
		HostSession s = Run("run 1", "background", "foreground", "click SettingsButton", "run 0.5", "click NotificationsCheckbox", "run 0.5", "show",
			"background", "foreground", "quit");
		int[] codes = { 1337, 1338, 1339, 1340 };
		// The first background must schedule exactly these four notifications, in this order,
		// ignoring any other printed lines.
		Assert.Equal(codes, s.Printed("background").Select(l => Regex.Match(l, @"^\[Etcetera\] notification (\d+) in \d+ s: ")).Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)));
		// The foreground must print only the four cancellations, in the same order.
		Assert.Equal(codes.Select(c => "[Etcetera] cancel notification " + c), s.Printed("foreground"));
		Assert.Contains("NotificationsCheckbox[x]", Buttons(s.Shows[0]));
		Assert.Contains("  (lab wall) IncidentCounter: 1", s.Shows[0]);   // no breakout on record counts as 26 h ago
		// After the checkbox click, the second background schedules no notification.
		Assert.DoesNotContain(s.Printed("background", 1), l => l.StartsWith("[Etcetera] notification"));
		Check.Clean(s);
	}

	[Fact]
	public void Job18_DebugButtons()
	{
		// Snapshots: 0 after adding food, 1 after the profile reset, 2 after food is added and the
		// prefs are cleared, 3 after the one-throw toggle, 4 at round over.
		HostSession s = Run("click DebugAddFood", "run 0.2", "show", "click DebugResetProfile", "run 0.2", "show",
			"click DebugAddFood", "click DebugClearPrefs", "run 0.1", "show", "click DebugOneThrow", "run 0.2", "show",
			"tap", "run 2", "click DebugEndRound", "run 2", "show");
		Assert.Contains("[Unibill] Food +10000 = 10000", s.Printed("click DebugAddFood"));
		Assert.Equal(10000, Food(s.Shows[0]));
		Assert.Equal("10000", Label(s.Shows[0], "LabMenu/FoodBalance"));
		Assert.Equal(0, Food(s.Shows[1]));
		Assert.Equal("0", Label(s.Shows[1], "LabMenu/FoodBalance"));
		Assert.Contains("[Unibill] Food +10000 = 10000", s.Printed("click DebugAddFood", 1));
		// Clearing the prefs right after the second credit leaves the balance at 0.
		Assert.Equal(0, Food(s.Shows[2]));
		Assert.Contains("DebugOneThrow", Buttons(s.Shows[2]));
		Assert.Equal("lab", State(s.Shows[3]));
		Assert.Equal("round over", State(s.Shows[4]));
		Assert.NotNull(Label(s.Shows[4], "GameOverPanel/DistanceResult"));
		Check.Clean(s);
	}
}
