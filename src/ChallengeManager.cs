/*
 * Tracks a rotating set of three gameplay challenges and reports achievements to Google Play Games
 * through Prime31.PlayGameServices. Start builds label, icon and reward tables indexed by
 * challenge id. It then loads the completion flags and the three saved slot ids from GamePrefs,
 * and fills empty or finished slots with the lowest open ids. While a round runs, Update sends
 * each open slot to a checker. The checker reads shared StatisticsManager counters or the player's
 * x position, writes a remaining value into the slot's container, and calls CompleteChallenge once
 * the target is met. Round start and round over events switch tracking on and off, GUI events
 * refresh the displayed list, and GameOver runs the achievement checks.
 */
using UnityEngine;

public class ChallengeManager : MonoBehaviour
{
	/// <summary>
	/// Challenge ids are used as indexes into text, icons, cashRewards and challenges, and as
	/// suffixes of saved keys. Each value must therefore stay in 0 to CHALLENGE_COUNT - 1 and must
	/// keep its number once saved data exists. SetupCash also picks rewards by comparing ids
	/// against some of these constants, so renumbering changes rewards.
	/// </summary>
	public const int KILL_50_STAFF = 0;
	public const int METRES_300_NO_DAMAGE = 1;
	public const int ROUND_GO_UNDER_5_MINES = 2;
	public const int BREAK_OUT_5_TIMES = 3;
	public const int USE_FIRE_ABILITY = 4;
	public const int TRAVEL_500 = 5;
	public const int NO_SCIENTISTS_100 = 6;
	public const int ROUND_SMASH_5_BARRIERS = 7;
	public const int ROUND_DODGE_5_SHOTS = 8;
	public const int REACH_500_METRES = 9;
	public const int TRAVEL_500_FIRE = 10;
	public const int KILL_10_AGENTS = 11;
	public const int ROUND_JUMP_5_MINES = 12;
	public const int USE_ICE_ABILITY = 13;
	public const int ROUND_KILL_20_JETPACK_STAFF = 14;
	public const int FINISH_300_400 = 15;
	public const int KILL_100_STAFF = 16;
	public const int TRAVEL_1000 = 17;
	public const int REACH_1000_METRES = 18;
	public const int ROUND_KILL_50_STAFF = 19;
	public const int KILL_20_STAFF_ICE = 20;
	public const int METRES_600_NO_DAMAGE = 21;
	public const int USE_METEORITE_ABILITY = 22;
	public const int ROUND_DODGE_10_SHOTS = 23;
	public const int KILL_100_JETPACK_STAFF = 24;
	public const int ROUND_GO_UNDER_10_MINES = 25;
	public const int SMASH_10_BARRIERS = 26;
	public const int TRAVEL_500_ICE = 27;
	public const int ROUND_JUMP_10_MINES = 28;
	public const int KILL_250_STAFF = 29;
	public const int KILL_20_STAFF_METEORITE = 30;
	public const int BREAK_OUT_10_TIMES = 31;
	public const int TRAVEL_2500 = 32;
	public const int KILL_20_AGENTS = 33;
	public const int REACH_2000_METRES = 34;
	public const int ROUND_KILL_100_STAFF = 35;
	public const int FINISH_1000_1100 = 36;
	public const int TRAVEL_500_METEORITE = 37;
	public const int ROUND_KILL_50_JETPACK_STAFF = 38;
	public const int METRES_1000_NO_DAMAGE = 39;
	public const int KILL_20_STAFF_FIRE = 40;
	public const int TRAVEL_1000_FIRE = 41;
	public const int KILL_250_JETPACK_STAFF = 42;
	public const int ROUND_DODGE_20_SHOTS = 43;
	public const int JUMP_50_MINES = 44;
	public const int ROUND_GO_UNDER_20_MINES = 45;
	public const int TRAVEL_1000_ICE = 46;
	public const int TRAVEL_5000 = 47;
	public const int KILL_500_STAFF = 48;
	public const int KILL_50_STAFF_ICE = 49;
	public const int REACH_3000_METRES = 50;
	public const int BREAK_OUT_20_TIMES = 51;
	public const int KILL_50_AGENTS = 52;
	public const int FINISH_2000_2100 = 53;
	public const int TRAVEL_1000_METEORITE = 54;
	public const int KILL_50_STAFF_FIRE = 55;
	public const int SMASH_50_BARRIERS = 56;
	public const int KILL_500_JETPACK_STAFF = 57;
	public const int TRAVEL_10000 = 58;
	/// <summary>
	/// Size of every per-challenge table; it must stay one more than the largest id above.
	/// </summary>
	public const int CHALLENGE_COUNT = 59;

	#region Achievements
	/// <summary>
	/// Indexed by the achievement constants below, so its eleven entries must keep the order
	/// FIRST_BREAKOUT to FULLY_UPGRADE_PERKS.
	/// </summary>
	private string[] achievementGPGIds = new string[11] {
		"YOUR_ACHIEVEMENT_ID_0",
		"YOUR_ACHIEVEMENT_ID_1",
		"YOUR_ACHIEVEMENT_ID_2",
		"YOUR_ACHIEVEMENT_ID_3",
		"YOUR_ACHIEVEMENT_ID_4",
		"YOUR_ACHIEVEMENT_ID_5",
		"YOUR_ACHIEVEMENT_ID_6",
		"YOUR_ACHIEVEMENT_ID_7",
		"YOUR_ACHIEVEMENT_ID_8",
		"YOUR_ACHIEVEMENT_ID_9",
		"YOUR_ACHIEVEMENT_ID_10"
	};

	public const int FIRST_BREAKOUT = 0;
	public const int KILL_10000_STAFF = 1;
	public const int EAT_500_CUPCAKES = 2;
	public const int TRAVEL_100000_METRES = 3;
	public const int KILL_A_MUSCLE_MAT = 4;
	public const int BREAKOUT_100_TIMES = 5;
	public const int KILL_AN_AGENT = 6;
	public const int FREEZE_A_JETPACK = 7;
	public const int LAND_ON_1337_METRES = 8;
	public const int FULLY_UPGRADE_ABILITIES = 9;
	public const int FULLY_UPGRADE_PERKS = 10;

	/// <summary>
	/// Number of slots tracked at once; CHALLENGE_SLOTS holds one saved key per slot, so the two
	/// must change together.
	/// </summary>
	public const int ACTIVE_CHALLENGE_COUNT = 3;
	#endregion

	/// <summary>
	/// Negative sentinels that can't collide with ids or real counts. FAILED marks an empty slot id
	/// and also a failed remaining value. SUCCESS marks remaining after completion.
	/// </summary>
	public const int CHALLENGE_CONTAINER_FAILED = -1;
	public const int CHALLENGE_CONTAINER_SUCCESS = -2;

	/// <summary>
	/// Prefix of each completion flag key; id 7 is saved under challenge7, where 1 means done.
	/// </summary>
	private const string CHALLENGE_KEY = "challenge";
	/// <summary>
	/// Set to 1 once the player has more than one career breakout; after that, Start attempts
	/// silent sign-in on every launch.
	/// </summary>
	private const string ACH_INIT_KEY = "achInit";
	/// <summary>
	/// Assigned in Awake, so the last instance to wake is the one reached through this field.
	/// </summary>
	public static ChallengeManager activeInstance;

	/// <summary>
	/// The player's transform. Its x position, in world units, is the distance every metre-based
	/// checker reads.
	/// </summary>
	public Transform blurg;
	public EnemyManager enemyManager;
	public ChallengeTracking challengeTracking;
	public GUIInfoManager infoManager;

	/// <summary>
	/// The active slots. Slot i saves and reloads its id under CHALLENGE_SLOTS[i], so the order of
	/// the two arrays must match.
	/// </summary>
	private ChallengeContainer[] challengeList = new ChallengeContainer[ACTIVE_CHALLENGE_COUNT];
	private string[] CHALLENGE_SLOTS = {"challengeSlot1", "challengeSlot2", "challengeSlot3"};
	private string[] text;
	private string[] icons;
	private int[] cashRewards;
	/// <summary>
	/// True only between a ROUND_START and the next ROUND_OVER; Update does nothing while it is
	/// false.
	/// </summary>
	private bool playing = false;

	private void Awake()
	{
		activeInstance = this;
	}

	private void Start()
	{
		EventDispatcher<Transform>.AddReceiver(GameStart);
		EventDispatcher<int>.AddReceiver(RoundOver);
		GUIEventDispatcher<int>.AddReceiver(RoundManagerGUIEvent);
		GUIEventDispatcher<bool>.AddReceiver(GUIBoolEvent);

		// The three tables must exist before the slot loop below indexes them with saved ids.
		SetupText();
		SetupCash();
		SetupIcons();

		//initial load
		for(int i = 0; i < CHALLENGE_COUNT; ++i)
		{
			// challenges[i] is true while challenge i is still open, that is while its saved flag
			// is 0 or missing.
			challenges[i] = GetStatus(CHALLENGE_KEY + i);
		}

		for(int i = 0; i < challengeList.Length; ++i)
		{
			challengeList[i] = new ChallengeContainer();
			// A missing key gives FAILED. On a first launch all three slots start empty, and
			// AssignNewChallenges fills them with ids 0, 1 and 2.
			challengeList[i].id = GamePrefs.GetInt(CHALLENGE_SLOTS[i], CHALLENGE_CONTAINER_FAILED);

			if(challengeList[i].id != CHALLENGE_CONTAINER_FAILED)
			{
				challengeList[i].icon = icons[challengeList[i].id];
				challengeList[i].text = text[challengeList[i].id];
				challengeList[i].reward = cashRewards[challengeList[i].id];
			}
		}

		// Runs after flags and slots are loaded, because it chooses which slots to replace from
		// both. It also posts the list for display.
		AssignNewChallenges();
		StartupAchievementInit();
	}

	private void CheckAchievementInit()
	{
		// Acts only until the flag is first set; after that, sign-in attempts happen in
		// StartupAchievementInit at launch.
		if(PlayerPrefs.GetInt(ACH_INIT_KEY, 0) == 0)
		{
			// Needs at least two career breakouts before the first silent sign-in attempt is made
			// and remembered.
			if(StatisticsManager.careerBreakouts > 1)
			{
				PlayerPrefs.SetInt(ACH_INIT_KEY, 1);
				Prime31.PlayGameServices.attemptSilentAuthentication();
			}
		}
	}

	/// <summary>
	/// Called at the end of a game. The sign-in check runs first, then every achievement check
	/// reports from the finished round's statistics.
	/// </summary>
	public void GameOver()
	{
		CheckAchievementInit();
		CheckAchievements();
	}

	private void StartupAchievementInit()
	{
		if(PlayerPrefs.GetInt(ACH_INIT_KEY, 0) == 1)
		{
			Prime31.PlayGameServices.attemptSilentAuthentication();
		}
	}

	public static bool iosSocialLogin = false;
	
	/// <summary>
	/// Keeps the sign-in result in a static flag that other code can read.
	/// </summary>
	private void SocialLoginResult(bool result)
	{
		iosSocialLogin = result;
	}

	/// <summary>
	/// Refreshes icon, text and remaining for each filled slot, then posts the whole array. reward
	/// is not refreshed here; Start and AssignNewChallenges set it.
	/// </summary>
	private void UpdateChallengeList()
	{
		//we need to do this here so it is available after loading
		for(int i = 0; i < challengeList.Length; ++i)
		{
			ChallengeContainer container = challengeList[i];

			if(container.id != CHALLENGE_CONTAINER_FAILED)
			{
				container.icon = icons[container.id];
				container.text = text[container.id];
				SetupRemaining(container);
			}
		}

		// Receivers of the challenge list test for the same context, EventList.STARTING_AREA.
		EventDispatcher<ChallengeContainer[]>.Post(challengeList, EventList.STARTING_AREA);
	}

	/// <summary>
	/// Labels indexed by challenge id, in any order. A new id needs an entry here, in SetupIcons,
	/// within SetupCash's ranges and in the Update switch.
	/// </summary>
	private void SetupText()
	{
		text = new string[CHALLENGE_COUNT];
		text[KILL_50_STAFF] = "Kill 50 Staff";
		text[KILL_100_STAFF] = "Kill 100 Staff";
		text[KILL_250_STAFF] = "Kill 250 Staff";
		text[KILL_500_STAFF] = "Kill 500 Staff";
		text[KILL_100_JETPACK_STAFF] = "Kill 100 Jetpack Staff";
		text[KILL_250_JETPACK_STAFF] = "Kill 250 Jetpack Staff";
		text[KILL_500_JETPACK_STAFF] = "Kill 500 Jetpack Staff";
		text[METRES_300_NO_DAMAGE] = "Reach 300m without being damaged";
		text[METRES_600_NO_DAMAGE] = "Reach 600m without being damaged";
		text[METRES_1000_NO_DAMAGE] = "Reach 1000m without being damaged";
		text[ROUND_JUMP_10_MINES] = "Jump 10 mines in a round";
		text[ROUND_JUMP_5_MINES] = "Jump 5 mines in a round";
		text[JUMP_50_MINES] = "Jump 50 mines";
		text[ROUND_SMASH_5_BARRIERS] = "Smash 5 barriers in a round";
		text[ROUND_KILL_20_JETPACK_STAFF] = "Kill 20 Jetpack Staff in a round";
		text[ROUND_KILL_50_JETPACK_STAFF] = "Kill 50 Jetpack Staff in a round";
		text[SMASH_10_BARRIERS] = "Smash 10 barriers";
		text[SMASH_50_BARRIERS] = "Smash 50 barriers";
		text[ROUND_GO_UNDER_10_MINES] = "Go under 10 mines in a round";
		text[ROUND_GO_UNDER_5_MINES] = "Go under 5 mines in a round";
		text[ROUND_GO_UNDER_20_MINES] = "Go under 20 mines in a round";
		text[ROUND_DODGE_5_SHOTS] = "Dodge 5 agent shot in a round";
		text[ROUND_DODGE_10_SHOTS] = "Dodge 10 agent shot in a round";
		text[ROUND_DODGE_20_SHOTS] = "Dodge 20 agent shot in a round";
		text[NO_SCIENTISTS_100] = "Travel 100m without killing a scientist";
		text[BREAK_OUT_5_TIMES] = "Break out of the lab 5 times";
		text[BREAK_OUT_10_TIMES] = "Break out of the lab 10 times";
		text[BREAK_OUT_20_TIMES] = "Break out of the lab 20 times";
		text[KILL_10_AGENTS] = "Kill 10 agents";
		text[KILL_20_AGENTS] = "Kill 20 agents";
		text[KILL_50_AGENTS] = "Kill 50 agents";
		text[REACH_1000_METRES] = "Reach 1000m";
		text[REACH_500_METRES] = "Reach 500m";
		text[USE_FIRE_ABILITY] = "Use the flame ability";
		text[USE_ICE_ABILITY] = "Use the ice ability";
		text[USE_METEORITE_ABILITY] = "Use the meteorite ability";
		text[TRAVEL_500_FIRE] = "Travel 500m using Fire";
		text[TRAVEL_1000_FIRE] = "Travel 1000m using Fire";
		text[TRAVEL_500_ICE] = "Travel 500m using Ice";
		text[TRAVEL_1000_ICE] = "Travel 1000m using Ice";
		text[TRAVEL_500_METEORITE] = "Travel 500m using Meteorite";
		text[TRAVEL_1000_METEORITE] = "Travel 1000m using Meteorite";
		text[FINISH_300_400] = "Finish between 300m and 400m";
		text[FINISH_1000_1100] = "Finish between 1000m and 1100m";
		text[FINISH_2000_2100] = "Finish between 2000m and 2100m";
		text[KILL_20_STAFF_FIRE] = "Kill 20 staff using fire";
		text[KILL_50_STAFF_FIRE] = "Kill 50 staff using fire";
		text[KILL_20_STAFF_ICE] = "Kill 20 staff using ice";
		text[KILL_50_STAFF_ICE] = "Kill 50 staff using ice";
		text[KILL_20_STAFF_METEORITE] = "Kill 20 staff using meteorite";
		text[ROUND_KILL_50_STAFF] = "Kill 50 staff in a round";
		text[ROUND_KILL_100_STAFF] = "Kill 100 staff in a round";
		text[REACH_2000_METRES] = "Reach 2000m";
		text[REACH_3000_METRES] = "Reach 3000m";
		text[TRAVEL_500] = "Travel 500m";
		text[TRAVEL_1000] = "Travel 1000m";
		text[TRAVEL_2500] = "Travel 2500m";
		text[TRAVEL_5000] = "Travel 5000m";
		text[TRAVEL_10000] = "Travel 10000m";
	}

	/// <summary>
	/// Rewards come in bands of ten ids, with bounds taken from the constants 20, 30, 40 and 50.
	/// Ids 0-9 pay 50, 10-19 pay 75, 20-29 pay 100, 30-39 pay 200, 40-49 pay 350 and 50-58 pay 500.
	/// For example, ROUND_GO_UNDER_10_MINES (25) pays 100.
	/// </summary>
	private void SetupCash()
	{
		cashRewards = new int[CHALLENGE_COUNT];
		for(int i = 0; i < CHALLENGE_COUNT; ++i)
		{
			if(i < 10)
			{
				cashRewards[i] = 50;
			}
			else if(i < KILL_20_STAFF_ICE)
			{
				cashRewards[i] = 75;
			}
			else if(i < KILL_20_STAFF_METEORITE)
			{
				cashRewards[i] = 100;
			}
			else if(i < KILL_20_STAFF_FIRE)
			{
				cashRewards[i] = 200;
			}
			else if(i < REACH_3000_METRES)
			{
				cashRewards[i] = 350;
			}
			else
			{
				cashRewards[i] = 500;
			}
		}
	}

	/// <summary>
	/// Sprite names indexed by id; ids of one theme share a sprite.
	/// </summary>
	private void SetupIcons()
	{
		icons = new string[CHALLENGE_COUNT];
		icons[KILL_50_STAFF] = "GUI2-Mini-Skull";
		icons[KILL_100_STAFF] = "GUI2-Mini-Skull";
		icons[KILL_250_STAFF] = "GUI2-Mini-Skull";
		icons[KILL_500_STAFF] = "GUI2-Mini-Skull";
		icons[KILL_100_JETPACK_STAFF] = "GUI2-Mini-Jetpack";
		icons[KILL_250_JETPACK_STAFF] = "GUI2-Mini-Jetpack";
		icons[KILL_500_JETPACK_STAFF] = "GUI2-Mini-Jetpack";
		icons[METRES_300_NO_DAMAGE] = "GUI-Mini-BlurgSpeed";
		icons[METRES_600_NO_DAMAGE] = "GUI-Mini-BlurgSpeed";
		icons[METRES_1000_NO_DAMAGE] = "GUI-Mini-BlurgSpeed";
		icons[ROUND_JUMP_10_MINES] = "GUI2-Mini-Mine";
		icons[ROUND_JUMP_5_MINES] = "GUI2-Mini-Mine";
		icons[JUMP_50_MINES] = "GUI2-Mini-Mine";
		icons[ROUND_SMASH_5_BARRIERS] = "GUI2-Mini-Gate";
		icons[ROUND_KILL_20_JETPACK_STAFF] = "GUI2-Mini-Jetpack";
		icons[ROUND_KILL_50_JETPACK_STAFF] = "GUI2-Mini-Jetpack";
		icons[SMASH_10_BARRIERS] = "GUI2-Mini-Gate";
		icons[SMASH_50_BARRIERS] = "GUI2-Mini-Gate";
		icons[ROUND_GO_UNDER_10_MINES] = "GUI2-Mini-Mine";
		icons[ROUND_GO_UNDER_5_MINES] = "GUI2-Mini-Mine";
		icons[ROUND_GO_UNDER_20_MINES] = "GUI2-Mini-Mine";
		icons[ROUND_DODGE_5_SHOTS] = "GUI2-Mini-Laser";
		icons[ROUND_DODGE_10_SHOTS] = "GUI2-Mini-Laser";
		icons[ROUND_DODGE_20_SHOTS] = "GUI2-Mini-Laser";
		icons[NO_SCIENTISTS_100] = "GUI2-Mini-Scientist";
		icons[BREAK_OUT_5_TIMES] = "GUI2-Mini-Glass";
		icons[BREAK_OUT_10_TIMES] = "GUI2-Mini-Glass";
		icons[BREAK_OUT_20_TIMES] = "GUI2-Mini-Glass";
		icons[KILL_10_AGENTS] = "GUI2-Mini-Agent";
		icons[KILL_20_AGENTS] = "GUI2-Mini-Agent";
		icons[KILL_50_AGENTS] = "GUI2-Mini-Agent";
		icons[REACH_1000_METRES] = "GUI2-Mini-Flag";
		icons[REACH_500_METRES] = "GUI2-Mini-Flag";
		icons[USE_FIRE_ABILITY] = "GUI2-Mini-Flame";
		icons[USE_ICE_ABILITY] = "GUI2-Mini-IceBlock";
		icons[USE_METEORITE_ABILITY] = "GUI2-Mini-Meteor";
		icons[TRAVEL_500_FIRE] = "GUI2-Mini-Flame";
		icons[TRAVEL_1000_FIRE] = "GUI2-Mini-Flame";
		icons[TRAVEL_500_ICE] = "GUI2-Mini-IceBlock";
		icons[TRAVEL_1000_ICE] = "GUI2-Mini-IceBlock";
		icons[TRAVEL_500_METEORITE] = "GUI2-Mini-Meteor";
		icons[TRAVEL_1000_METEORITE] = "GUI2-Mini-Meteor";
		icons[TRAVEL_1000] = "GUI-Mini-BlurgSpeed";
		icons[TRAVEL_500] = "GUI-Mini-BlurgSpeed";
		icons[TRAVEL_2500] = "GUI-Mini-BlurgSpeed";
		icons[TRAVEL_5000] = "GUI-Mini-BlurgSpeed";
		icons[TRAVEL_10000] = "GUI-Mini-BlurgSpeed";
		icons[FINISH_300_400] = "GUI2-Mini-Flag";
		icons[FINISH_1000_1100] = "GUI2-Mini-Flag";
		icons[FINISH_2000_2100] = "GUI2-Mini-Flag";
		icons[KILL_20_STAFF_FIRE] = "GUI2-Mini-Flame";
		icons[KILL_50_STAFF_FIRE] = "GUI2-Mini-Flame";
		icons[KILL_20_STAFF_ICE] = "GUI2-Mini-IceBlock";
		icons[KILL_50_STAFF_ICE] = "GUI2-Mini-IceBlock";
		icons[KILL_20_STAFF_METEORITE] = "GUI2-Mini-Meteor";
		icons[ROUND_KILL_50_STAFF] = "GUI2-Mini-Skull";
		icons[ROUND_KILL_100_STAFF] = "GUI2-Mini-Skull";
		icons[REACH_2000_METRES] = "GUI2-Mini-Flag";
		icons[REACH_3000_METRES] = "GUI2-Mini-Flag";
	}

	/// <summary>
	/// Static open flags indexed by id, where true means still open. Start loads them, and
	/// CompleteChallenge is the only method here that clears one.
	/// </summary>
	public static bool[] challenges = new bool[CHALLENGE_COUNT];

	/// <summary>
	/// Clears the flag in memory and saves 1 under the id's key, so the challenge stays done across
	/// launches. The slot keeps its id until AssignNewChallenges sees the cleared flag and replaces
	/// it.
	/// </summary>
	private void CompleteChallenge(int id)
	{
		challenges[id] = false;
		GamePrefs.SetInt(CHALLENGE_KEY + id, 1);
		
		for(int i = 0; i < challengeList.Length; ++i)
		{
			if(challengeList[i].id == id)
			{
				// EventList.UPDATE_CHALLENGE marks "a slot's challenge was completed". It is posted
				// once for each slot holding this id.
				EventDispatcher<ChallengeContainer>.Post(challengeList[i], EventList.UPDATE_CHALLENGE);
			}
		}
	}

	/// <summary>
	/// Linear scan of the slots, used so the same id is never given to two slots.
	/// </summary>
	private bool AlreadyAssigned(int id)
	{
		for(int i = 0; i < challengeList.Length; ++i)
		{
			if(challengeList[i].id == id)
			{
				return true;
			}
		}
	
		return false;
	}

	/// <summary>
	/// Replaces empty or finished slots and leaves open ones alone, so progress on an unfinished
	/// challenge survives. Each replaced slot's id is saved, and the list is posted at the end.
	/// When every challenge is done, the slots stay FAILED.
	/// </summary>
	public void AssignNewChallenges()
	{
		for(int i = 0; i < challengeList.Length; ++i)
		{
			// A slot is refilled when it is empty or when the flag of its challenge has been
			// cleared.
			if(challengeList[i].id == CHALLENGE_CONTAINER_FAILED || !challenges[challengeList[i].id])
			{
				// Cleared first so that AlreadyAssigned no longer sees this slot's old id, and so
				// the slot stays empty when no open id is left.
				challengeList[i].id = CHALLENGE_CONTAINER_FAILED;

				// Takes the lowest open id not held by another slot. Example: with ids 0 to 4 done
				// and the other slots holding 6 and 7, this slot gets 5.
				for(int j = 0; j < challenges.Length; ++j)
				{
					if(challenges[j] && !AlreadyAssigned(j))
					{
						challengeList[i].id = j;
						challengeList[i].icon = icons[j];
						challengeList[i].text = text[j];
						challengeList[i].reward = cashRewards[j];

						// Zeroes the cross-round counter this id reads, so progress starts from
						// nothing.
						SetupChallenge(challengeList[i]);

						break;
					}
				}
				
				// Saved even when no id was found, so an empty slot reloads as FAILED.
				GamePrefs.SetInt(CHALLENGE_SLOTS[i], challengeList[i].id);
			}				
		}

		UpdateChallengeList();
	}

	/// <summary>
	/// remaining is the target minus the shared counter; with 50 as target and 38 kills it is 12.
	/// On completion the counter is zeroed. Every KILL_n_STAFF id reads this same counter, so a
	/// second slot of that kind also restarts from zero.
	/// </summary>
	private void KillStaff(ChallengeContainer container, int staff)
	{
		container.remaining = staff - StatisticsManager.challengeScientistsKilled;

		if(StatisticsManager.challengeScientistsKilled >= staff)
		{
			CompleteChallenge(container.id);
			
			StatisticsManager.challengeScientistsKilled = 0;
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
		}
	}

	/// <summary>
	/// Same pattern as KillStaff, using the jetpack staff counter shared by the
	/// KILL_n_JETPACK_STAFF ids.
	/// </summary>
	private void KillJetpackStaff(ChallengeContainer container, int staff)
	{
		container.remaining = staff - StatisticsManager.challengeJetpackScientistsKilled;

		if(StatisticsManager.challengeJetpackScientistsKilled >= staff)
		{
			CompleteChallenge(container.id);

			StatisticsManager.challengeJetpackScientistsKilled = 0;
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
		}
	}

	/// <summary>
	/// Reads the per-round counter and leaves it untouched on completion.
	/// </summary>
	private void RoundKillStaff(ChallengeContainer container, int staff)
	{
		container.remaining = staff - StatisticsManager.roundScientistsKilled;

		if(StatisticsManager.roundScientistsKilled >= staff)
		{
			CompleteChallenge(container.id);
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
		}
	}

	/// <summary>
	/// Per-round jetpack kills; the counter is left untouched on completion.
	/// </summary>
	private void RoundKillJetpackStaff(ChallengeContainer container, int staff)
	{
		container.remaining = staff - StatisticsManager.roundJetpackScientistsKilled;

		if(StatisticsManager.roundJetpackScientistsKilled >= staff)
		{
			CompleteChallenge(container.id);
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
		}
	}

	/// <summary>
	/// Progress is tracked only while roundDamaged is 0. World x times RoundManager.metresScale
	/// gives metres, while the completion test divides the target by the scale instead. Once
	/// roundDamaged is above 0, remaining is FAILED and the challenge can't complete.
	/// </summary>
	private void MetresNoDamage(ChallengeContainer container, int metres)
	{
		if(StatisticsManager.roundDamaged == 0)
		{
			container.remaining = metres - blurg.position.x * RoundManager.metresScale;

			// Example: with a scale of 2, 300m is reached once x is above 150.
			if(blurg.position.x > metres / RoundManager.metresScale)
			{
				CompleteChallenge(container.id);
				container.remaining = CHALLENGE_CONTAINER_SUCCESS;
			}
		}
		
		if(StatisticsManager.roundDamaged > 0)
		{
			container.remaining = CHALLENGE_CONTAINER_FAILED;
		}
	}

	/// <summary>
	/// remaining is computed before this frame's mines are counted, so it shows the count as of the
	/// previous frame.
	/// </summary>
	private void RoundJumpMines(ChallengeContainer container, int mines)
	{
		container.remaining = mines - StatisticsManager.roundMinesJumped;
		
		for(int i = 0; i < enemyManager.activeFloatingMines.Count; ++i)
		{
			Crate crate = enemyManager.activeFloatingMines[i];
			
			// jumped marks a mine as counted, so each mine adds at most once; broken mines never
			// count.
			if(!crate.jumped && !crate.broken)
			{
				Transform mine = crate.transform;
				
				// A jump counts when the player is above the mine and strictly between 5 and 20
				// units past it. A mine the player goes from 4 to 21 units past between two frames
				// is never inside that window and is not counted.
				if(blurg.position.x > mine.position.x)
				{
					if(blurg.position.y > mine.position.y)
					{
						float distance = blurg.position.x - mine.position.x;
						
						if(distance > 5f && distance < 20f)
						{
							//hits
							++StatisticsManager.roundMinesJumped;
							crate.jumped = true;
							
							if(StatisticsManager.roundMinesJumped >= mines)
							{
								CompleteChallenge(container.id);
								container.remaining = CHALLENGE_CONTAINER_SUCCESS;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same test as RoundJumpMines, but it counts into the cross-round counter, which is zeroed on
	/// completion.
	/// </summary>
	private void JumpMines(ChallengeContainer container, int mines)
	{
		container.remaining = mines - StatisticsManager.challengeMinesJumped;
		
		for(int i = 0; i < enemyManager.activeFloatingMines.Count; ++i)
		{
			Crate crate = enemyManager.activeFloatingMines[i];
			
			if(!crate.jumped && !crate.broken)
			{
				Transform mine = crate.transform;
				
				if(blurg.position.x > mine.position.x)
				{
					if(blurg.position.y > mine.position.y)
					{
						float distance = blurg.position.x - mine.position.x;
						
						if(distance > 5f && distance < 20f)
						{
							//hits
							++StatisticsManager.challengeMinesJumped;
							crate.jumped = true;
							
							if(StatisticsManager.challengeMinesJumped >= mines)
							{
								CompleteChallenge(container.id);
								container.remaining = CHALLENGE_CONTAINER_SUCCESS;
								
								StatisticsManager.challengeMinesJumped = 0;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Shares the goneUnder flag and counter with the other per-round mine checks but not with
	/// jumps. A mine counts when the player is below it, strictly 5 to 20 units past it, and under
	/// 30 units away in a straight line.
	/// </summary>
	private void RoundGoUnderMines(ChallengeContainer container, int mines)
	{
		container.remaining = mines - StatisticsManager.roundMinesGoneUnder;
		
		for(int i = 0; i < enemyManager.activeFloatingMines.Count; ++i)
		{
			Crate crate = enemyManager.activeFloatingMines[i];
			
			if(!crate.goneUnder && !crate.broken)
			{
				Transform mine = crate.transform;
				
				if(blurg.position.x > mine.position.x)
				{
					if(blurg.position.y < mine.position.y)
					{
						float distance = blurg.position.x - mine.position.x;
						// Example: 10 units past and 25 below is about 26.9 units, which counts;
						// 35 below is about 36.4, which does not.
						float straightLineDistance = Vector2.Distance(blurg.position, mine.position);
						
						if(distance > 5f && distance < 20f && straightLineDistance < 30f)
						{
							//hits
							++StatisticsManager.roundMinesGoneUnder;
							crate.goneUnder = true;
							
							if(StatisticsManager.roundMinesGoneUnder >= mines)
							{
								CompleteChallenge(container.id);
								container.remaining = CHALLENGE_CONTAINER_SUCCESS;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each live agent shot counts once, when the player's x gets more than 5 units ahead of the
	/// shot; dodged stops it from counting again. Example: a shot at x 40 counts once the player
	/// passes x 45.
	/// </summary>
	private void RoundDodgeShots(ChallengeContainer container, int shots)
	{
		container.remaining = shots - StatisticsManager.roundShotsDodged;

		for(int i = 0; i < enemyManager.projectileManager.activeAgentShots.Count; ++i)
		{
			Projectile projectile = enemyManager.projectileManager.activeAgentShots[i];

			if(projectile.isActive && !projectile.dodged)
			{
				Transform bullet = projectile.transform;
				
				//we use > 5f to prevent false dodges
				
				if(blurg.position.x > (bullet.position.x + 5f))
				{
					//dodged
					++StatisticsManager.roundShotsDodged;
					projectile.dodged = true;

					if(StatisticsManager.roundShotsDodged >= shots)
					{
						CompleteChallenge(container.id);
						container.remaining = CHALLENGE_CONTAINER_SUCCESS;
					}
				}
			}
		}
	}

	/// <summary>
	/// Per-round barrier count; the counter is not reset here.
	/// </summary>
	private void RoundSmashBarriers(ChallengeContainer container, int barriers)
	{
		container.remaining = barriers - StatisticsManager.roundBarriersSmashed;

		if(StatisticsManager.roundBarriersSmashed >= barriers)
		{
			CompleteChallenge(container.id);
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
		}
	}

	/// <summary>
	/// Cross-round barrier count, zeroed on completion and by SetupChallenge when one of its ids is
	/// assigned.
	/// </summary>
	private void SmashBarriers(ChallengeContainer container, int barriers)
	{
		container.remaining = barriers - StatisticsManager.challengeBarriersSmashed;
		
		if(StatisticsManager.challengeBarriersSmashed >= barriers)
		{
			CompleteChallenge(container.id);
			
			StatisticsManager.challengeBarriersSmashed = 0;
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
		}
	}
	
	/// <summary>
	/// Adds the player's x movement since the previous frame to roundMetresNoScientist. The total
	/// is zeroed if the career kill total rose since that frame, so only distance after the latest
	/// kill counts. Example: lastX 40 and x 42 add 2 units, but a kill in that same frame drops the
	/// total to 0.
	/// </summary>
	private void NoScientists(ChallengeContainer container, int metres)
	{
		StatisticsManager.roundMetresNoScientist += blurg.position.x - lastX;

		if(StatisticsManager.careerScientistsKilled > lastScientistsKilled)
		{
			StatisticsManager.roundMetresNoScientist = 0f;
		}

		container.remaining = metres - StatisticsManager.roundMetresNoScientist * RoundManager.metresScale;
		
		// Compared in world units, with the metre target divided by the scale.
		if(StatisticsManager.roundMetresNoScientist >= metres / RoundManager.metresScale)
		{
			CompleteChallenge(container.id);
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
		}
	}

	/// <summary>
	/// Reads the breakout counter that SetupChallenge zeroes. On completion remaining is set to 0,
	/// not SUCCESS.
	/// </summary>
	private void Breakout(ChallengeContainer container, int breakoutTimes)
	{
		container.remaining = breakoutTimes - StatisticsManager.challengeBreakouts;

		if(StatisticsManager.challengeBreakouts >= breakoutTimes)
		{
			CompleteChallenge(container.id);
			container.remaining = 0f;
		}
	}

	/// <summary>
	/// The agent counter is not zeroed on completion.
	/// </summary>
	private void KillAgents(ChallengeContainer container, int agents)
	{
		container.remaining = agents - StatisticsManager.challengeAgentsKilled;
		
		if(StatisticsManager.challengeAgentsKilled >= agents)
		{
			CompleteChallenge(container.id);
						
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
		}
	}

	/// <summary>
	/// Uses the current x, so remaining is the gap in metres from the player's present position to
	/// the target.
	/// </summary>
	private void ReachMetres(ChallengeContainer container, float metres)
	{
		container.remaining = metres - blurg.position.x * RoundManager.metresScale;

		if(blurg.position.x > metres / RoundManager.metresScale)
		{
			CompleteChallenge(container.id);
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
		}
	}

	/// <summary>
	/// Completes on the first tracked frame in which fire is the current ability. remaining keeps
	/// the 0 that SetupRemaining gave it.
	/// </summary>
	private void UseFireAbility(ChallengeContainer container)
	{
		if(PlayerControl.currentAbility == ChangeBlurgAbility.FIRE_ABILITY)
		{
			CompleteChallenge(container.id);
		}
	}

	private void UseIceAbility(ChallengeContainer container)
	{
		if(PlayerControl.currentAbility == ChangeBlurgAbility.ICE_BLOCK_ABILITY)
		{
			CompleteChallenge(container.id);
		}
	}

	private void UseMeteoriteAbility(ChallengeContainer container)
	{
		if(PlayerControl.currentAbility == ChangeBlurgAbility.ROCK_SMASH)
		{
			CompleteChallenge(container.id);
		}
	}

	/// <summary>
	/// remaining is computed from the stored total before this frame's movement is added. Only
	/// movement made while fire is the current ability counts. The total carries across rounds
	/// until SetupChallenge zeroes it.
	/// </summary>
	private void TravelFire(ChallengeContainer container, float metres)
	{
		container.remaining = metres - StatisticsManager.challengeFireTravelled * RoundManager.metresScale;

		if(PlayerControl.currentAbility == ChangeBlurgAbility.FIRE_ABILITY)
		{
			StatisticsManager.challengeFireTravelled += blurg.position.x - lastX;

			if(StatisticsManager.challengeFireTravelled >= metres / RoundManager.metresScale)
			{
				container.remaining = CHALLENGE_CONTAINER_SUCCESS;
				CompleteChallenge(container.id);
			}
		}
	}

	private void TravelIce(ChallengeContainer container, float metres)
	{
		container.remaining = metres - StatisticsManager.challengeIceTravelled * RoundManager.metresScale;
		
		if(PlayerControl.currentAbility == ChangeBlurgAbility.ICE_BLOCK_ABILITY)
		{
			StatisticsManager.challengeIceTravelled += blurg.position.x - lastX;
			
			if(StatisticsManager.challengeIceTravelled >= metres / RoundManager.metresScale)
			{
				container.remaining = CHALLENGE_CONTAINER_SUCCESS;
				CompleteChallenge(container.id);
			}
		}
	}

	private void TravelMeteorite(ChallengeContainer container, float metres)
	{
		container.remaining = metres - StatisticsManager.challengeMeteoriteTravelled * RoundManager.metresScale;
		
		if(PlayerControl.currentAbility == ChangeBlurgAbility.ROCK_SMASH)
		{
			StatisticsManager.challengeMeteoriteTravelled += blurg.position.x - lastX;
			
			if(StatisticsManager.challengeMeteoriteTravelled >= metres / RoundManager.metresScale)
			{
				container.remaining = CHALLENGE_CONTAINER_SUCCESS;
				CompleteChallenge(container.id);
			}
		}
	}

	/// <summary>
	/// Adds every frame's x movement whatever the ability. Example: with a scale of 2 and a 500m
	/// target, the total must reach 250 units.
	/// </summary>
	private void Travel(ChallengeContainer container, float metres)
	{
		container.remaining = metres - StatisticsManager.challengeTravelled * RoundManager.metresScale;
		
		StatisticsManager.challengeTravelled += blurg.position.x - lastX;

		if(StatisticsManager.challengeTravelled >= metres / RoundManager.metresScale)
		{
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
			CompleteChallenge(container.id);
		}
	}

	/// <summary>
	/// currentDistance is in metres. Before the window, remaining is the metres still to go. Past
	/// the end it shows FAILED, and inside the window remaining keeps its last value.
	/// </summary>
	private void FinishXandX(ChallengeContainer container, float start, float end)
	{
		float currentDistance = blurg.position.x * RoundManager.metresScale;

		if(currentDistance <= start)
		{
			container.remaining = start - currentDistance;
		}
		else if(currentDistance > end)
		{
			if(container.remaining != CHALLENGE_CONTAINER_FAILED)
			{
				container.remaining = CHALLENGE_CONTAINER_FAILED;
			}
		}

		// Completion needs the speed to be exactly zero while the player is inside the window,
		// both ends included. Example: for 300 to 400, stopping at 350 completes and stopping at
		// 410 does not.
		if(MovementForceAdjust.currentSpeed == 0.0f)
		{
			if(blurg.position.x * RoundManager.metresScale >= start)
			{
				if(blurg.position.x * RoundManager.metresScale <= end)
				{
					CompleteChallenge(container.id);
					container.remaining = CHALLENGE_CONTAINER_SUCCESS;
				}
			}
		}
	}

	/// <summary>
	/// Adds the career kills made since the previous frame, but only on frames where fire is the
	/// current ability. Example: 120 kills last frame and 123 now add 3.
	/// </summary>
	private void KillStaffFire(ChallengeContainer container, int kills)
	{
		if(PlayerControl.currentAbility == ChangeBlurgAbility.FIRE_ABILITY)
		{
			if(lastScientistsKilled != StatisticsManager.careerScientistsKilled)
			{
				StatisticsManager.challengeFireKilled += StatisticsManager.careerScientistsKilled - lastScientistsKilled;
			}
		}

		container.remaining = kills - StatisticsManager.challengeFireKilled;
		
		if(StatisticsManager.challengeFireKilled >= kills)
		{
			CompleteChallenge(container.id);
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
		}
	}

	/// <summary>
	/// Same as KillStaffFire, counted while the ice ability is current.
	/// </summary>
	private void KillStaffIce(ChallengeContainer container, int kills)
	{
		if(PlayerControl.currentAbility == ChangeBlurgAbility.ICE_BLOCK_ABILITY)
		{
			if(lastScientistsKilled != StatisticsManager.careerScientistsKilled)
			{
				StatisticsManager.challengeIceKilled += StatisticsManager.careerScientistsKilled - lastScientistsKilled;
			}
		}

		container.remaining = kills - StatisticsManager.challengeIceKilled;
		
		if(StatisticsManager.challengeIceKilled >= kills)
		{
			CompleteChallenge(container.id);
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
		}
	}

	/// <summary>
	/// Same as KillStaffFire, counted while the rock smash ability is current.
	/// </summary>
	private void KillStaffMeteorite(ChallengeContainer container, int kills)
	{
		if(PlayerControl.currentAbility == ChangeBlurgAbility.ROCK_SMASH)
		{
			if(lastScientistsKilled != StatisticsManager.careerScientistsKilled)
			{
				StatisticsManager.challengeMeteoriteKilled += StatisticsManager.careerScientistsKilled - lastScientistsKilled;
			}
		}
		
		container.remaining = kills - StatisticsManager.challengeMeteoriteKilled;
		
		if(StatisticsManager.challengeMeteoriteKilled >= kills)
		{
			CompleteChallenge(container.id);
			container.remaining = CHALLENGE_CONTAINER_SUCCESS;
		}
	}

	public static void Reset()
	{
	}

	#region Achievements
	/// <summary>
	/// Runs every achievement check once. The incremental ones add this round's figures, so calling
	/// it twice for one round reports them twice.
	/// </summary>
	private void CheckAchievements()
	{
		FirstBreakout();
		Kill10000Staff();
		Eat500Cupcakes();
		Travel100000Metres();
		KillAMuscleMat();
		Breakout100Times();
		KillAnAgent();
		FreezeAJetpack();
		LandOn1337Metres();
		FullyUpgradeAbilities();
		FullyUpgradePerks();
	}

	private void ReportSuccessful(bool success)
	{

	}

	/// <summary>
	/// Maps an achievement constant to its id string and unlocks it.
	/// </summary>
	private void UnlockAchievement(int achievement)
	{
		Prime31.PlayGameServices.unlockAchievement(achievementGPGIds[achievement], true);
	}

	/// <summary>
	/// Adds value to an incremental achievement's progress.
	/// </summary>
	private void UpdateAchievement(int achievement, int value)
	{
		Prime31.PlayGameServices.incrementAchievement(achievementGPGIds[achievement], value);
	}

	private void FirstBreakout()
	{
		if(StatisticsManager.careerBreakouts > 0)
		{
			UnlockAchievement(FIRST_BREAKOUT);
		}
	}
	
	/// <summary>
	/// Adds the round's staff kills, not a career total.
	/// </summary>
	private void Kill10000Staff()
	{
		UpdateAchievement(KILL_10000_STAFF, StatisticsManager.roundScientistsKilled);
	}
	
	private void Eat500Cupcakes()
	{
		UpdateAchievement(EAT_500_CUPCAKES, StatisticsManager.roundCupcakes);
	}
	
	private void Travel100000Metres()
	{
		// Example: 2500 metres in a round adds 250.
		UpdateAchievement(TRAVEL_100000_METRES, StatisticsManager.roundMetresTravelled / 10); //5 digits
	}
	
	private void KillAMuscleMat()
	{
		if(StatisticsManager.roundMuscleMatKilled > 0)
		{
			UnlockAchievement(KILL_A_MUSCLE_MAT);
		}
	}
	
	private void Breakout100Times()
	{
		// Adds 1 every time GameOver runs.
		UpdateAchievement(BREAKOUT_100_TIMES, 1);
	}
	
	private void KillAnAgent()
	{
		if(StatisticsManager.challengeAgentsKilled > 0)
		{
			UnlockAchievement(KILL_AN_AGENT);
		}
	}
	
	private void FreezeAJetpack()
	{
		if(StatisticsManager.roundJetpackFrozen > 0)
		{
			UnlockAchievement(FREEZE_A_JETPACK);
		}
	}
	
	private void LandOn1337Metres()
	{
		// Unlocks only when the round's metres equal 1337 exactly.
		if(StatisticsManager.roundMetresTravelled == 1337)
		{
			UnlockAchievement(LAND_ON_1337_METRES);
		}
	}
	
	/// <summary>
	/// Returns at the first non-null upgrade that is not at its maximum. Null entries are skipped,
	/// so an empty array, or one holding only nulls, unlocks.
	/// </summary>
	private void FullyUpgradeAbilities()
	{
		for(int i = 0; i < infoManager.blurgAbilityUpgrades.Length; ++i)
		{
			BlurgUpgradeData upgrade = infoManager.blurgAbilityUpgrades[i];

			if(upgrade != null && !upgrade.IsMax())
			{
				return;
			}
		}
		
		UnlockAchievement(FULLY_UPGRADE_ABILITIES);
	}

	/// <summary>
	/// Same test as FullyUpgradeAbilities, over the stat upgrades.
	/// </summary>
	private void FullyUpgradePerks()
	{
		for(int i = 0; i < infoManager.blurgStatUpgrades.Length; ++i)
		{
			BlurgUpgradeData upgrade = infoManager.blurgStatUpgrades[i];

			if(upgrade != null && !upgrade.IsMax())
			{
				return;
			}
		}
		
		UnlockAchievement(FULLY_UPGRADE_PERKS);
	}
	#endregion

	/// <summary>
	/// Both hold values from the end of the previous playing frame. Checkers subtract them to get
	/// this frame's movement and kills, and RoundOver sets both back to 0.
	/// </summary>
	private int lastScientistsKilled = 0;
	private float lastX = 0.0f;

	/// <summary>
	/// Runs only between a ROUND_START and the ROUND_OVER. Each active slot is checked once
	/// per frame while its challenge is still open. A frame that completes a challenge clears its
	/// flag, so later frames skip that slot until AssignNewChallenges refills it.
	/// </summary>
	public void Update()
	{
		if(playing)
		{
			for(int i = 0; i < challengeList.Length; ++i)
			{
				ChallengeContainer container = challengeList[i];

				if(container.id != CHALLENGE_CONTAINER_FAILED && challenges[container.id])
				{
					// A new id needs a case here; an id with no case is never checked.
					switch(container.id)
					{
					case KILL_50_STAFF:
						KillStaff(container, 50);
						break;
					case KILL_100_STAFF:
						KillStaff(container, 100);
						break;
					case KILL_250_STAFF:
						KillStaff(container, 250);
						break;
					case KILL_500_STAFF:
						KillStaff(container, 500);
						break;
					case METRES_300_NO_DAMAGE:
						MetresNoDamage(container, 300);
						break;
					case METRES_600_NO_DAMAGE:
						MetresNoDamage(container, 600);
						break;
					case METRES_1000_NO_DAMAGE:
						MetresNoDamage(container, 1000);
						break;
					case ROUND_JUMP_5_MINES:
						RoundJumpMines(container, 5);
						break;
					case ROUND_JUMP_10_MINES:
						RoundJumpMines(container, 10);
						break;
					case JUMP_50_MINES:
						JumpMines(container, 50);
						break;
					case ROUND_SMASH_5_BARRIERS:
						RoundSmashBarriers(container, 5);
						break;
					case ROUND_DODGE_5_SHOTS:
						RoundDodgeShots(container, 5);
						break;
					case ROUND_DODGE_10_SHOTS:
						RoundDodgeShots(container, 10);
						break;
					case ROUND_DODGE_20_SHOTS:
						RoundDodgeShots(container, 20);
						break;
					case ROUND_GO_UNDER_5_MINES:
						RoundGoUnderMines(container, 5);
						break;
					case ROUND_GO_UNDER_10_MINES:
						RoundGoUnderMines(container, 10);
						break;
					case ROUND_GO_UNDER_20_MINES:
						RoundGoUnderMines(container, 20);
						break;
					case NO_SCIENTISTS_100:
						NoScientists(container, 100);
						break;
					case BREAK_OUT_5_TIMES:
						Breakout(container, 5);
						break;
					case BREAK_OUT_10_TIMES:
						Breakout(container, 10);
						break;
					case BREAK_OUT_20_TIMES:
						Breakout(container, 20);
						break;
					case KILL_10_AGENTS:
						KillAgents(container, 10);
						break;
					case KILL_20_AGENTS:
						KillAgents(container, 20);
						break;
					case KILL_50_AGENTS:
						KillAgents(container, 50);
						break;
					case REACH_1000_METRES:
						ReachMetres(container, 1000);
						break;
					case REACH_500_METRES:
						ReachMetres(container, 500);
						break;
					case USE_FIRE_ABILITY:
						UseFireAbility(container);
						break;
					case USE_METEORITE_ABILITY:
						UseMeteoriteAbility(container);
						break;
					case USE_ICE_ABILITY:
						UseIceAbility(container);
						break;
					case TRAVEL_500_FIRE:
						TravelFire(container, 500);
						break;
					case TRAVEL_1000_FIRE:
						TravelFire(container, 1000);
						break;
					case TRAVEL_500_ICE:
						TravelIce(container, 500);
						break;
					case TRAVEL_1000_ICE:
						TravelIce(container, 1000);
						break;
					case TRAVEL_500_METEORITE:
						TravelMeteorite(container, 500);
						break;
					case TRAVEL_1000_METEORITE:
						TravelMeteorite(container, 1000);
						break;
					case TRAVEL_500:
						Travel(container, 500);
						break;
					case TRAVEL_1000:
						Travel(container, 1000);
						break;
					case TRAVEL_2500:
						Travel(container, 2500);
						break;
					case TRAVEL_5000:
						Travel(container, 5000);
						break;
					case TRAVEL_10000:
						Travel(container, 10000);
						break;
					case FINISH_300_400:
						FinishXandX(container, 300, 400);
						break;
					case FINISH_1000_1100:
						FinishXandX(container, 1000, 1100);
						break;
					case FINISH_2000_2100:
						FinishXandX(container, 2000, 2100);
						break;
					case KILL_20_STAFF_FIRE:
						KillStaffFire(container, 20);
						break;
					case KILL_50_STAFF_FIRE:
						KillStaffFire(container, 50);
						break;
					case KILL_20_STAFF_ICE:
						KillStaffIce(container, 20);
						break;
					case KILL_50_STAFF_ICE:
						KillStaffIce(container, 50);
						break;
					case KILL_20_STAFF_METEORITE:
						KillStaffMeteorite(container, 20);
						break;
					case ROUND_KILL_50_STAFF:
						RoundKillStaff(container, 50);
						break;
					case ROUND_KILL_100_STAFF:
						RoundKillStaff(container, 100);
						break;
					case REACH_2000_METRES:
						ReachMetres(container, 2000);
						break;
					case REACH_3000_METRES:
						ReachMetres(container, 3000);
						break;
					case SMASH_10_BARRIERS:
						SmashBarriers(container, 10);
						break;
					case SMASH_50_BARRIERS:
						SmashBarriers(container, 50);
						break;
					case ROUND_KILL_20_JETPACK_STAFF:
						RoundKillJetpackStaff(container, 20);
						break;
					case ROUND_KILL_50_JETPACK_STAFF:
						RoundKillJetpackStaff(container, 50);
						break;
					case KILL_100_JETPACK_STAFF:
						KillJetpackStaff(container, 100);
						break;
					case KILL_250_JETPACK_STAFF:
						KillJetpackStaff(container, 250);
						break;
					case KILL_500_JETPACK_STAFF:
						KillJetpackStaff(container, 500);
						break;
					}
				}
			}
			
			// Captured after every slot is checked, so all checkers in one frame see the same
			// previous-frame values. Capturing them before the loop would make every delta zero.
			lastX = blurg.position.x;
			lastScientistsKilled = StatisticsManager.careerScientistsKilled;
		}
	}

	/// <summary>
	/// True while the saved flag is 0 or missing, meaning the challenge is open.
	/// </summary>
	public bool GetStatus(string challenge)
	{
		return (0 == GamePrefs.GetInt(challenge, 0));
	}

	private bool IsOngoing(int index)
	{
		return false;
	}

	public static double GetProgress(int index)
	{
		double progress = 0; //what is 'full completion' will always be 100

		if(progress > 100)
		{
			progress = 100;
		}
		
		return progress;
	}

	private void UpdateProgress(int index, double progress)
	{
	}

	#region Events

	public void GameStart(Transform player, int context)
	{
		// Tracking starts only on ROUND_START. Other start contexts leave it off.
		if(context == EventList.ROUND_START)
		{
			playing = true;
			
			// Hands the slots to challengeTracking for display during the round.
			challengeTracking.SetActive(challengeList);
		}
	}
	
	/// <summary>
	/// Only the ROUND_OVER context ends tracking.
	/// </summary>
	public void RoundOver(int data, int context)
	{
		if(context == EventList.ROUND_OVER)
		{
			// Runs before playing is cleared; per-round slots end the round with remaining 0.
			FinishRemaining();
			playing = false;
			
			challengeTracking.SetInActive();
			
			// Reset so that the next round's first deltas are measured from 0.
			lastX = 0.0f;
			lastScientistsKilled = 0;
		}
	}
	
	private void GUIBoolEvent(bool data, GUIEvent context)
	{
		// Entering the lab or the challenges menu rebuilds the displayed list.
		if(context == GUIEvent.Lab || context == GUIEvent.Menu_Challenges)
		{
			UpdateChallengeList();
		}
	}
	
	private void RoundManagerGUIEvent(int data, GUIEvent context)
	{
		if(context == GUIEvent.Lab)
		{
			UpdateChallengeList();
		}
		else if(context == GUIEvent.Ability_Upgraded)
		{
			// An upgrade may complete either set, so both upgrade achievements are checked.
			FullyUpgradeAbilities();
			FullyUpgradePerks();
		}
	}

	#endregion

	#region Challenge Helper

	/// <summary>
	/// Zeroes the cross-round counter an id reads, and is called only when the id is newly
	/// assigned. Ids that read per-round counters or the player's position have no case here.
	/// </summary>
	private void SetupChallenge(ChallengeContainer container)
	{
		switch(container.id)
		{
		case KILL_50_STAFF:
			StatisticsManager.challengeScientistsKilled = 0;
			break;
		case KILL_100_STAFF:
			StatisticsManager.challengeScientistsKilled = 0;
			break;
		case KILL_250_STAFF:
			StatisticsManager.challengeScientistsKilled = 0;
			break;
		case KILL_500_STAFF:
			StatisticsManager.challengeScientistsKilled = 0;
			break;
		case BREAK_OUT_5_TIMES:
			StatisticsManager.challengeBreakouts = 0;
			break;
		case BREAK_OUT_10_TIMES:
			StatisticsManager.challengeBreakouts = 0;
			break;
		case BREAK_OUT_20_TIMES:
			StatisticsManager.challengeBreakouts = 0;
			break;
		case TRAVEL_500_FIRE:
			StatisticsManager.challengeFireTravelled = 0.0f;
			break;
		case TRAVEL_1000_FIRE:
			StatisticsManager.challengeFireTravelled = 0.0f;
			break;
		case TRAVEL_500_ICE:
			StatisticsManager.challengeIceTravelled = 0.0f;
			break;
		case TRAVEL_1000_ICE:
			StatisticsManager.challengeIceTravelled = 0.0f;
			break;
		case TRAVEL_500_METEORITE:
			StatisticsManager.challengeMeteoriteTravelled = 0.0f;
			break;
		case TRAVEL_1000_METEORITE:
			StatisticsManager.challengeMeteoriteTravelled = 0.0f;
			break;
		case TRAVEL_500:
		case TRAVEL_1000:
		case TRAVEL_2500:
		case TRAVEL_5000:
		case TRAVEL_10000:
			StatisticsManager.challengeTravelled = 0.0f;
			break;
		case KILL_20_STAFF_FIRE:
			StatisticsManager.challengeFireKilled = 0;
			break;
		case KILL_50_STAFF_FIRE:
			StatisticsManager.challengeFireKilled = 0;
			break;
		case KILL_20_STAFF_ICE:
			StatisticsManager.challengeIceKilled = 0;
			break;
		case KILL_50_STAFF_ICE:
			StatisticsManager.challengeIceKilled = 0;
			break;
		case KILL_20_STAFF_METEORITE:
			StatisticsManager.challengeMeteoriteKilled = 0;
			break;
		case SMASH_10_BARRIERS:
			StatisticsManager.challengeBarriersSmashed = 0;
			break;
		case SMASH_50_BARRIERS:
			StatisticsManager.challengeBarriersSmashed = 0;
			break;
		case JUMP_50_MINES:
			StatisticsManager.challengeMinesJumped = 0;
			break;
		case KILL_100_JETPACK_STAFF:
			StatisticsManager.challengeJetpackScientistsKilled = 0;
			break;
		case KILL_250_JETPACK_STAFF:
			StatisticsManager.challengeJetpackScientistsKilled = 0;
			break;
		case KILL_500_JETPACK_STAFF:
			StatisticsManager.challengeJetpackScientistsKilled = 0;
			break;
		}
	}

	/// <summary>
	/// Sets remaining to 0 for per-round, position-based, ability-use and agent ids. Other ids keep
	/// progress that spans rounds.
	/// </summary>
	private void FinishRemaining()
	{
		for(int i = 0; i < challengeList.Length; ++i)
		{
			ChallengeContainer container = challengeList[i];
			
			switch(container.id)
			{
			case METRES_300_NO_DAMAGE:
			case ROUND_GO_UNDER_5_MINES:
			case USE_FIRE_ABILITY:
			case NO_SCIENTISTS_100:
			case ROUND_SMASH_5_BARRIERS:
			case ROUND_DODGE_5_SHOTS:
			case REACH_500_METRES:
			case ROUND_JUMP_5_MINES:
			case USE_ICE_ABILITY:
			case ROUND_KILL_20_JETPACK_STAFF:
			case FINISH_300_400:
			case REACH_1000_METRES:
			case ROUND_KILL_50_STAFF:
			case METRES_600_NO_DAMAGE:
			case USE_METEORITE_ABILITY:
			case ROUND_DODGE_10_SHOTS:
			case ROUND_GO_UNDER_10_MINES:
			case ROUND_JUMP_10_MINES:
			case KILL_10_AGENTS:
			case ROUND_KILL_100_STAFF:
			case FINISH_1000_1100:
			case ROUND_KILL_50_JETPACK_STAFF:
			case METRES_1000_NO_DAMAGE:
			case ROUND_DODGE_20_SHOTS:
			case ROUND_GO_UNDER_20_MINES:
			case REACH_2000_METRES:
			case FINISH_2000_2100:
			case KILL_20_AGENTS:
			case KILL_50_AGENTS:
			case REACH_3000_METRES:
				container.remaining = 0.0f;
				break;
			}
		}
	}

	/// <summary>
	/// Recomputes remaining from the saved cross-round counters, so those slots show progress
	/// outside a round; ids without a case keep their current remaining. Example: TRAVEL_500 with
	/// 100 units and a scale of 2 gives 300.
	/// </summary>
	private void SetupRemaining(ChallengeContainer container)
	{
		switch(container.id)
		{
		case KILL_50_STAFF:
			container.remaining = 50 - StatisticsManager.challengeScientistsKilled;
			break;
		case KILL_100_STAFF:
			container.remaining = 100 - StatisticsManager.challengeScientistsKilled;
			break;
		case KILL_250_STAFF:
			container.remaining = 250 - StatisticsManager.challengeScientistsKilled;
			break;
		case KILL_500_STAFF:
			container.remaining = 500 - StatisticsManager.challengeScientistsKilled;
			break;
		case USE_FIRE_ABILITY:
			container.remaining = 0.0f;
			break;
		case BREAK_OUT_5_TIMES:
			container.remaining = 5 - StatisticsManager.challengeBreakouts;
			break;
		case BREAK_OUT_10_TIMES:
			container.remaining = 10 - StatisticsManager.challengeBreakouts;
			break;
		case BREAK_OUT_20_TIMES:
			container.remaining = 20 - StatisticsManager.challengeBreakouts;
			break;
		case USE_METEORITE_ABILITY:
			container.remaining = 0.0f;
			break;
		case USE_ICE_ABILITY:
			container.remaining = 0.0f;
			break;
		case TRAVEL_500_FIRE:
			container.remaining = 500 - StatisticsManager.challengeFireTravelled * RoundManager.metresScale;
			break;
		case TRAVEL_1000_FIRE:
			container.remaining = 1000 - StatisticsManager.challengeFireTravelled * RoundManager.metresScale;
			break;
		case TRAVEL_500_ICE:
			container.remaining = 500 - StatisticsManager.challengeIceTravelled * RoundManager.metresScale;
			break;
		case TRAVEL_1000_ICE:
			container.remaining = 1000 - StatisticsManager.challengeIceTravelled * RoundManager.metresScale;
			break;
		case TRAVEL_500_METEORITE:
			container.remaining = 500 - StatisticsManager.challengeMeteoriteTravelled * RoundManager.metresScale;
			break;
		case TRAVEL_1000_METEORITE:
			container.remaining = 1000 - StatisticsManager.challengeMeteoriteTravelled * RoundManager.metresScale;
			break;
		case TRAVEL_500:
			container.remaining = 500 - StatisticsManager.challengeTravelled * RoundManager.metresScale;
			break;
		case TRAVEL_1000:
			container.remaining = 1000 - StatisticsManager.challengeTravelled * RoundManager.metresScale;
			break;
		case TRAVEL_2500:
			container.remaining = 2500 - StatisticsManager.challengeTravelled * RoundManager.metresScale;
			break;
		case TRAVEL_5000:
			container.remaining = 5000 - StatisticsManager.challengeTravelled * RoundManager.metresScale;
			break;
		case TRAVEL_10000:
			container.remaining = 10000 - StatisticsManager.challengeTravelled * RoundManager.metresScale;
			break;
		case KILL_20_STAFF_FIRE:
			container.remaining = 20 - StatisticsManager.challengeFireKilled;
			break;
		case KILL_50_STAFF_FIRE:
			container.remaining = 50 - StatisticsManager.challengeFireKilled;
			break;
		case KILL_20_STAFF_ICE:
			container.remaining = 20 - StatisticsManager.challengeIceKilled;
			break;
		case KILL_50_STAFF_ICE:
			container.remaining = 50 - StatisticsManager.challengeIceKilled;
			break;
		case KILL_20_STAFF_METEORITE:
			container.remaining = 20 - StatisticsManager.challengeMeteoriteKilled;
			break;
		case SMASH_10_BARRIERS:
			container.remaining = 10 - StatisticsManager.challengeBarriersSmashed;
			break;
		case SMASH_50_BARRIERS:
			container.remaining = 50 - StatisticsManager.challengeBarriersSmashed;
			break;
		case JUMP_50_MINES:
			container.remaining = 50 - StatisticsManager.challengeMinesJumped;
			break;
		case KILL_100_JETPACK_STAFF:
			container.remaining = 100 - StatisticsManager.challengeJetpackScientistsKilled;
			break;
		case KILL_250_JETPACK_STAFF:
			container.remaining = 250 - StatisticsManager.challengeJetpackScientistsKilled;
			break;
		case KILL_500_JETPACK_STAFF:
			container.remaining = 500 - StatisticsManager.challengeJetpackScientistsKilled;
			break;
		}
	}
	#endregion

	/// <summary>
	/// Returns the live array, so a caller's changes to its containers affect tracking.
	/// </summary>
	public ChallengeContainer[] GetChallengeList()
	{
		return challengeList;
	}

	/// <summary>
	/// id must be in 0 to CHALLENGE_COUNT - 1.
	/// </summary>
	public string GetLabel(int id)
	{
		return text[id];
	}

	/// <summary>
	/// id must be in 0 to CHALLENGE_COUNT - 1.
	/// </summary>
	public string GetIcon(int id)
	{
		return icons[id];
	}
}
