/*
 * Holds static counters for career, round and challenge statistics and persists the career and
 * challenge counters through GamePrefs. Start loads the saved values and records session-start
 * data, then subscribes to game and GUI events; gameplay code such as Crate increments the static
 * fields directly. At round over the counters are saved first and the round counters cleared
 * afterwards, then the session play count and best food are updated. Round start counts a
 * breakout, and upgrade and purchase events set one-time flags and upgrade counters in GamePrefs.
 */
using System;
using UnityEngine;

public class StatisticsManager : MonoBehaviour
{
	/// <summary>
	/// Preference keys. SaveStats and LoadStats write the same key strings as literals, so changing
	/// a constant here does not change what is stored.
	/// </summary>
	private const string SCIENTISTS_KILLED = "scientistsKilled";

	private const string BARRIERS_SMASHED = "barriersSmashed";

	private const string CHALLENGE_BARRIERS_SMASHED = "challengeBarriersSmashed";

	private const string MINES_DETONATED = "minesDetonated";

	private const string METRES_TRAVELED = "metresTraveled";

	private const string CAREER_DAMAGED = "careerDamaged";

	private const string CHALLENGE_SCIENTISTS_KILLED = "challengeScientistsKilled";

	private const string CHALLENGE_JETPACK_SCIENTISTS_KILLED = "challengeJetpackScientistsKilled";

	private const string CHALLENGE_MINES_DETONATED = "challengeMinesDetonated";

	private const string CHALLENGE_BREAKOUTS = "challengeBreakouts";

	private const string CAREER_BREAKOUTS = "careerBreakouts";

	private const string CAREER_CUPCAKES = "careerCupcakes";

	private const string CHALLENGE_AGENTS_KILLED = "challengeAgentsKilled";

	private const string CHALLENGE_FIRE_TRAVELLED = "challengeFireTravelled";

	private const string CHALLENGE_ICE_TRAVELLED = "challengeIceTravelled";

	private const string CHALLENGE_METEORITE_TRAVELLED = "challengeMeteoriteTravelled";

	private const string CHALLENGE_FIRE_KILLED = "challengeFireKilled";

	private const string CHALLENGE_ICE_KILLED = "challengeIceKilled";

	private const string CHALLENGE_METEORITE_KILLED = "challengeMeteoriteKilled";

	private const string CHALLENGE_MINES_JUMPED = "challengeMinesJumped";

	private const string CHALLENGE_TRAVELLED = "challengeTravelled";

	private const string LAST_SESSION_PLAYS = "lastSessionPlays";

	private const string TOTAL_PLAYS = "";

	private const string DAY_LAST_SESSION = "dayLastSession";

	private const string AVERAGE_DISTANCE = "averageDistance";

	private const string MAX_DISTANCE = "maxDistance";

	private const string AVERAGE_PLAY_TIME = "averageTime";

	private const string MAX_PLAY_TIME = "maxTime";

	private const string AVERAGE_SESSION_TIME = "averageSessionTime";

	private const string MAX_SESSION_TIME = "maxSessionTime";

	private const string DIED_TO_BARRIERS = "diedToBarriers";

	private const string DIED_TO_MINES = "diedToMines";

	private const string DIED_TO_AGENTS = "diedToAgents";

	private const string DIED_TO_JETPACK_AGENTS = "diedToJetpackAgents";

	private const string START_DAY = "startDay";

	private const string BEST_FOOD_KEY = "bestFood";

	public const string BEST_DISTANCE_KEY = "BestDistance";

	private const string LAST_UPGRADE_PLAYS = "LastUpgradePlays";

	private const string UPGRADE_COUNT = "Upgrade Count";

	private const string METRIC_CATEGORY_PLAYTHROUGH = "Playthrough";

	private const string METRIC_CATEGORY_RETENTION = "Retention";

	private const string METRIC_CATEGORY_UPGRADES = "Upgrades";

	private const string METRIC_CATEGORY_CURRENCY = "Currency";

	private const string METRIC_CATEGORY_PURCHASES = "Purchases";

	private const string METRIC_ACTION_VIEW_UPGRADE = "View Upgrade";

	private const string METRIC_ACTION_VIEW_IAP = "View IAP";

	private const string METRIC_ACTION_DISTANCE_V_UPGRADES = "Distance travelled with Upgrades ";

	private const string METRIC_ACTION_ROUND_FOOD = "Round Food";

	private const string METRIC_ACTION_UPGRADE_CHOSEN = "Upgrade Chosen";

	private const string METRIC_ACTION_DISTANCE = "Distance";

	private const string METRIC_ACTION_KILLED_BY = "Killed By";

	private const string METRIC_ACTION_PLAY_TIME = "Play Time";

	private const string METRIC_ACTION_SESSION_PLAYS = "Session Plays";

	private const string METRIC_ACTION_IAP_PURCHASED = "IAP Purchased";

	private const string METRIC_ACTION_IAP_PURCHASED_POPUP = "IAP Purchased Popup";

	private const string METRIC_ACTION_PLAYS_LAST_UPGRADE = "Plays Since Upgrade";

	private const string METRIC_ACTION_DAYS_SINCE = "Days Since Last Session";

	private const string METRIC_ACTION_DAY_1_PLAYS = "Day 1 Plays";

	private const string METRIC_ACTION_DAY_7_PLAYS = "Day 7 Plays";

	private const string METRIC_ACTION_DAY_14_PLAYS = "Day 14 Plays";

	private const string METRIC_ACTION_DAY_28_PLAYS = "Day 28 Plays";

	private const string METRIC_ACTION_DAY_1_MAX_DISTANCE = "Day 1 Max Distance";

	private const string METRIC_ACTION_DAY_7_MAX_DISTANCE = "Day 7 Max Distance";

	private const string METRIC_ACTION_DAY_14_MAX_DISTANCE = "Day 14 Max Distance";

	private const string METRIC_ACTION_DAY_28_MAX_DISTANCE = "Day 28 Max Distance";

	private const string METRIC_ACTION_DAY_1_MAX_FOOD = "Day 1 Max Food Collected";

	private const string METRIC_ACTION_DAY_7_MAX_FOOD = "Day 7 Max Food Collected";

	private const string METRIC_ACTION_DAY_14_MAX_FOOD = "Day 14 Max Food Collected";

	private const string METRIC_ACTION_DAY_28_MAX_FOOD = "Day 28 Max Food Collected";

	private const string METRIC_ACTION_DAY_1_CURRENT_FOOD = "Day 1 Current Food";

	private const string METRIC_ACTION_DAY_7_CURRENT_FOOD = "Day 7 Current Food";

	private const string METRIC_ACTION_DAY_14_CURRENT_FOOD = "Day 14 Current Food";

	private const string METRIC_ACTION_DAY_28_CURRENT_FOOD = "Day 28 Current Food";

	private const string METRIC_ACTION_FOOD_FIRST_UPGRADE = "Food First Upgrade";

	private const string METRIC_ACTION_PLAYS_FIRST_PURCHASE = "Plays First Purchase";

	private const string METRIC_ACTION_UPGRADES_FIRST_PURCHASE = "Upgrades First Purchase";

	private const string METRIC_ACTION_MAX_DISTANCE_FIRST_PURCHASE = "Max Distance First Purchase";

	private const string METRIC_ACTION_MAX_DISTANCE_FIRST_UPGRADE = "Max Distance First Upgrade";

	private const string METRIC_ACTION_MAX_UPGRADE_LVL_FIRST_PURCHASE = "Max Upgrade Level First Purchase";

	private const string METRIC_EMPTY = "";

	private const string METRIC_MINE = "Mine";

	private const string METRIC_BARRIER = "Barrier";

	private const string METRIC_AGENT = "Agent";

	private const string METRIC_JETPACK_AGENT = "JetpackAgent";

	/// <summary>
	/// Flag keys set to -1 the first time an upgrade or a purchase happens.
	/// </summary>
	private const string FIRST_UPGRADE_MADE = "firstUpgradeMade";

	private const string FIRST_PURCHASE_MADE = "firstPurchaseMade";

	public Transform blurg;

	public GUIInfoManager infoManager;

	/// <summary>
	/// Career totals carry across sessions through SaveStats and LoadStats; other classes increment
	/// these public statics directly.
	/// </summary>
	public static int careerScientistsKilled;

	public static int careerBarriersSmashed;

	public static int careerMinesDetonated;

	/// <summary>
	/// Career and challenge distances are floats stored with SetFloat, and the other persisted
	/// counters are ints.
	/// </summary>
	public static float careerMetresTraveled;

	public static int careerDamaged;

	public static int careerBreakouts;

	public static int careerCupcakes;

	/// <summary>
	/// Round counters are not persisted, and ClearRoundStats zeroes them at every round over.
	/// </summary>
	public static int roundBarriersSmashed;

	public static int roundDamaged;

	public static int roundMinesJumped;

	public static int roundShotsDodged;

	public static int roundMinesGoneUnder;

	public static float roundMetresNoDamage;

	public static float roundMetresNoScientist;

	public static int roundScientistsKilled;

	public static int roundJetpackScientistsKilled;

	public static int roundCupcakes;

	public static int roundMetresTravelled;

	public static int roundMuscleMatKilled;

	public static int roundJetpackFrozen;

	/// <summary>
	/// Challenge totals are saved and loaded alongside the career totals.
	/// </summary>
	public static int challengeBarriersSmashed;

	public static int challengeScientistsKilled;

	public static int challengeJetpackScientistsKilled;

	public static int challengeMinesDetonated;

	public static int challengeBreakouts;

	public static int challengeAgentsKilled;

	public static float challengeFireTravelled;

	public static float challengeIceTravelled;

	public static float challengeMeteoriteTravelled;

	public static int challengeFireKilled;

	public static int challengeIceKilled;

	public static int challengeMeteoriteKilled;

	public static int challengeMinesJumped;

	public static float challengeTravelled;

	private float timeStarted;

	private bool popupIAPPurchase;

	/// <summary>
	/// Type of the most recent hazard counted by Crate's statistics; it starts as Barrier.
	/// </summary>
	public static EnemyManager.EnemyType lastDamage = EnemyManager.EnemyType.Barrier;

	private void Start()
	{
		// Loading comes before the event subscriptions, so no event can increment a counter before
		// the saved values are read in.
		LoadStats();
		UpdateStartupMetrics();
		// Integer and Transform events come from EventDispatcher, and int and bool GUI events from
		// GUIEventDispatcher; each handler checks the context id itself.
		EventDispatcher<int>.AddReceiver(IntegerListener);
		EventDispatcher<Transform>.AddReceiver(TransformListener);
		GUIEventDispatcher<int>.AddReceiver(GUIIntegerListener);
		GUIEventDispatcher<bool>.AddReceiver(GUIBoolListener);
	}

	private void IntegerListener(int data, int context)
	{
		if (context == EventList.ROUND_OVER)
		{
			// Career and challenge totals are written each round, and the round counters are reset
			// afterwards.
			SaveStats();
			ClearRoundStats();
			UpdateRoundOverMetrics();
		}
		else if (context == EventList.BLURG_DAMAGED)
		{
			// Each damage event counts once for the round and once for the career, whatever amount
			// data carries.
			roundDamaged++;
			careerDamaged++;
		}
	}

	private void UpdateRoundOverMetrics()
	{
		// Counts rounds played this session; UpdateStartupMetrics sets it back to zero each time
		// Start runs.
		GamePrefs.SetInt("lastSessionPlays", GamePrefs.GetInt("lastSessionPlays") + 1);
		CheckBestFood();
	}

	private void UpdateStartupMetrics()
	{
		GamePrefs.SetInt("lastSessionPlays", 0);
		// -1 means no start day has been recorded, so only the first run writes it and later
		// sessions keep that day.
		int startDay = GamePrefs.GetInt("startDay", -1);
		// DayOfYear runs from 1 to 366, so the stored days carry no year.
		int dayOfYear = DateTime.Now.DayOfYear;
		GamePrefs.SetInt("dayLastSession", dayOfYear);
		if (startDay == -1)
		{
			GamePrefs.SetInt("startDay", dayOfYear);
		}
	}

	private void ClearRoundStats()
	{
		// Only round counters are cleared; career and challenge totals and lastDamage carry into
		// the next round.
		roundDamaged = 0;
		roundMinesJumped = 0;
		roundBarriersSmashed = 0;
		roundShotsDodged = 0;
		roundMinesGoneUnder = 0;
		roundMetresNoDamage = 0f;
		roundMetresNoScientist = 0f;
		roundScientistsKilled = 0;
		roundJetpackScientistsKilled = 0;
		roundCupcakes = 0;
		roundMetresTravelled = 0;
		roundMuscleMatKilled = 0;
		roundJetpackFrozen = 0;
	}

	public void SaveStats()
	{
		// Every career and challenge counter is written here, and round counters are not.
		GamePrefs.SetInt("scientistsKilled", careerScientistsKilled);
		GamePrefs.SetInt("minesDetonated", careerMinesDetonated);
		GamePrefs.SetInt("barriersSmashed", careerBarriersSmashed);
		GamePrefs.SetInt("challengeBarriersSmashed", challengeBarriersSmashed);
		GamePrefs.SetFloat("metresTraveled", careerMetresTraveled);
		GamePrefs.SetInt("careerDamaged", careerDamaged);
		GamePrefs.SetInt("challengeScientistsKilled", challengeScientistsKilled);
		GamePrefs.SetInt("challengeMinesDetonated", challengeMinesDetonated);
		GamePrefs.SetInt("challengeBreakouts", challengeBreakouts);
		GamePrefs.SetInt("careerBreakouts", careerBreakouts);
		GamePrefs.SetInt("challengeAgentsKilled", challengeAgentsKilled);
		GamePrefs.SetFloat("challengeFireTravelled", challengeFireTravelled);
		GamePrefs.SetFloat("challengeIceTravelled", challengeIceTravelled);
		GamePrefs.SetFloat("challengeMeteoriteTravelled", challengeMeteoriteTravelled);
		GamePrefs.SetInt("challengeFireKilled", challengeFireKilled);
		GamePrefs.SetInt("challengeIceKilled", challengeIceKilled);
		GamePrefs.SetInt("challengeMeteoriteKilled", challengeMeteoriteKilled);
		GamePrefs.SetInt("challengeMinesJumped", challengeMinesJumped);
		GamePrefs.SetInt("challengeJetpackScientistsKilled", challengeJetpackScientistsKilled);
		GamePrefs.SetFloat("challengeTravelled", challengeTravelled);
		GamePrefs.SetInt("careerCupcakes", careerCupcakes);
	}

	public void LoadStats()
	{
		// Mirrors SaveStats key for key; a key with no saved value gets whatever GamePrefs returns
		// by default.
		careerScientistsKilled = GamePrefs.GetInt("scientistsKilled");
		careerMinesDetonated = GamePrefs.GetInt("minesDetonated");
		careerBarriersSmashed = GamePrefs.GetInt("barriersSmashed");
		challengeBarriersSmashed = GamePrefs.GetInt("challengeBarriersSmashed");
		careerMetresTraveled = GamePrefs.GetFloat("metresTraveled");
		careerDamaged = GamePrefs.GetInt("careerDamaged");
		challengeScientistsKilled = GamePrefs.GetInt("challengeScientistsKilled");
		challengeMinesDetonated = GamePrefs.GetInt("challengeMinesDetonated");
		challengeBreakouts = GamePrefs.GetInt("challengeBreakouts");
		careerBreakouts = GamePrefs.GetInt("careerBreakouts");
		challengeAgentsKilled = GamePrefs.GetInt("challengeAgentsKilled");
		challengeFireTravelled = GamePrefs.GetFloat("challengeFireTravelled");
		challengeIceTravelled = GamePrefs.GetFloat("challengeIceTravelled");
		challengeMeteoriteTravelled = GamePrefs.GetFloat("challengeMeteoriteTravelled");
		challengeFireKilled = GamePrefs.GetInt("challengeFireKilled");
		challengeIceKilled = GamePrefs.GetInt("challengeIceKilled");
		challengeMeteoriteKilled = GamePrefs.GetInt("challengeMeteoriteKilled");
		challengeMinesJumped = GamePrefs.GetInt("challengeMinesJumped");
		challengeJetpackScientistsKilled = GamePrefs.GetInt("challengeJetpackScientistsKilled");
		challengeTravelled = GamePrefs.GetFloat("challengeTravelled");
		careerCupcakes = GamePrefs.GetInt("careerCupcakes");
	}

	private void TransformListener(Transform data, int context)
	{
		if (context == EventList.ROUND_START)
		{
			// Each round start counts one breakout in both the career and challenge totals and
			// stamps the unscaled start time.
			careerBreakouts++;
			challengeBreakouts++;
			timeStarted = Time.realtimeSinceStartup;
		}
	}

	private void CheckBestFood()
	{
		int bestFood = GamePrefs.GetInt("bestFood");
		// Keeps the highest currency total of any round, and an equal total leaves it unchanged:
		// best 120 and a round of 150 stores 150, while a round of 120 keeps 120.
		if (RoundManager.currencyCollected > bestFood)
		{
			GamePrefs.SetInt("bestFood", RoundManager.currencyCollected);
		}
	}

	private void GUIIntegerListener(int data, GUIEvent context)
	{
		if (context == GUIEvent.Ability_Upgraded)
		{
			// The flag is written only while it reads 0, so -1 means an upgrade has already been
			// made.
			if (GamePrefs.GetInt("firstUpgradeMade") == 0)
			{
				GamePrefs.SetInt("firstUpgradeMade", -1);
			}
			// Records the career breakout count at the latest upgrade, then adds one to the
			// running upgrade count for each upgrade event.
			GamePrefs.SetInt("LastUpgradePlays", careerBreakouts);
			int upgradeCount = GamePrefs.GetInt("Upgrade Count");
			upgradeCount++;
			GamePrefs.SetInt("Upgrade Count", upgradeCount);
		}
	}

	public void IAPPurchased(string name)
	{
		// Only the first purchase changes the flag; the purchased item's name does not affect it.
		if (GamePrefs.GetInt("firstPurchaseMade") == 0)
		{
			GamePrefs.SetInt("firstPurchaseMade", -1);
		}
	}

	private void GUIBoolListener(bool data, GUIEvent context)
	{
		// Both the IAP menu event and the purchase event clear popupIAPPurchase, and other
		// contexts leave it unchanged.
		if (context == GUIEvent.Menu_IAP)
		{
			popupIAPPurchase = false;
		}
		else if (context == GUIEvent.IAP_Purchase)
		{
			popupIAPPurchase = false;
		}
	}
}
