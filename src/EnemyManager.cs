/*
 * Pools every enemy and hazard type up front and moves them into play just right of the camera as
 * the tracked blurg transform advances in x. Objects go back to their pools once they fall behind
 * the camera or drop out of the level. Once a ROUND_START event sets playing, FixedUpdate recycles
 * out-of-bounds objects, then checks distance thresholds for regular enemies, ability hazmats,
 * scientists and the muscle mat, then updates the distance counters. Enemy types are picked by
 * weighted random draws over distance windows. Integer events end the round, pause spawning during
 * abilities, strike on-screen enemies, or return everything to the pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour
{
	
	public GameObject[] warningSigns;
	
	/// <summary>
	/// Distance in x that blurg must travel between ability hazmat rolls; also the first check
	/// point after Reset.
	/// </summary>
	private const float ABILITY_CHECK = 100f;
	/// <summary>
	/// Any active enemy whose y falls below this is recycled at once, whether or not it is behind
	/// the camera.
	/// </summary>
	private const float Y_BOUNDS = -150f;
	private const int MAX_AI_COUNT = 20;
	private const int MIN_AI_COUNT = 5;
	/// <summary>
	/// Added to layerOffset after every AIBehaviour instance, so each instance gets its own band of
	/// ten sorting orders.
	/// </summary>
	private const int LAYER_INCREMENT = 10;
	/// <summary>
	/// Setting this from outside deploys one muscle mat on the next playing FixedUpdate, which then
	/// clears it.
	/// </summary>
	public bool spawnMuscleMat;
	public SoundManager soundManager;
	public DimeCameraChase cameraChase;
	public ProjectileManager projectileManager;
	
	/// <summary>
	/// Enemies already in the scene; CheckOutOfBounds moves them into inactiveStartingAI when they
	/// leave, and nothing in this class redeploys from that list.
	/// </summary>
	public List<AIBehaviour> activeStartingAI;
	private List<AIBehaviour> inactiveStartingAI;
	
	public enum EnemyType
	{
		PlebScientist,
		FBIAgent,
		FlameHazmat,
		RockHazmat,
		JetpackRocketDude,
		JetpackScientist,
		RocketDude,
		Barrier,
		FloatingMine,
		IceHazmat,
		MuscleMat
	}
	
	/// <summary>
	/// Each entry's chance is a percent roll in DeployAbilityHazmat, and its abilityType picks the
	/// hazmat to spawn.
	/// </summary>
	public AbilitySpawn[] abilitySpawns;
	public EnemySpawn[] enemySpawns;
	public EnemyPlacement[] enemyPlacements;
	
	/// <summary>
	/// Weighted by distance like enemyPlacements, but drawn on the separate scientist schedule.
	/// </summary>
	public EnemyPlacement[] scientistPlacements;
	
	/// <summary>
	/// Pool instances cycle through these paths in order, so 20 instances from 3 paths give 7, 7
	/// and 6 of each.
	/// </summary>
	public string[] plebScientistPaths;
	
	public string[] jetpackScientistPaths;
	
	public string fbiAgentPath;

	public string jetpackRocketDudePath;
	
	public string flameScientistPath;
	
	public string rockHazmatPath;
	
	public string iceHazmatPath;
	
	public string rocketDudePath;
	
	public string tazerScientistPath;

	public string cargoLoaderPath;

	public string pistolSoldierPath;

	public string rifleSoldierPath;

	public string jeepPath;

	public string tankPath;

	public string barrierPath;

	public string floatingMinePath;
	
	public string muscleMatPath;
	
	private List<AIBehaviour> inactivePlebScientists, activePlebScientists;
	
	private List<AIBehaviour> inactiveJetpackRocketDudes, activeJetpackRocketDudes;
	
	private List<AIBehaviour> inactiveJetpackScientists, activeJetpackScientists;
	
	private List<AIBehaviour> inactiveFlameHazmats, activeFlameHazmats;
	
	private List<AIBehaviour> inactiveRockHazmats, activeRockHazmats;
	
	private List<AIBehaviour> inactiveIceHazmats, activeIceHazmats;
	
	private List<AIBehaviour> inactiveRocketDudes, activeRocketDudes;
	
	private List<AIBehaviour> inactiveMuscleMats, activeMuscleMats;
	
	private List<Crate> inactiveBarriers, activeBarriers;
	
	private List<Crate> inactiveFloatingMines;
	
	public List<Crate> activeFloatingMines;
	
	/// <summary>
	/// Scientist spacing in x starts between the start pair and moves toward the end pair as blurg
	/// nears distance.
	/// </summary>
	public int startMinScientistSpawn = 5;
	public int startMaxScientistSpawn = 50;
	public int endMinScientistSpawn = 50;
	public int endMaxScientistSpawn = 100;
	
	/// <summary>
	/// The x of blurg at which the next scientist spawns.
	/// </summary>
	private float nextScientistSpawn = 50f;
	
	public Transform blurg;
	
	private bool playing;
	
	/// <summary>
	/// The x distance over which scientist spacing ramps from the start range to the end range.
	/// </summary>
	public int distance = 3000;
	
	/// <summary>
	/// Threshold compared against regularDistance to trigger the next regular enemy.
	/// </summary>
	private float nextDeployMetres;
	
	private List<AIBehaviour> nextActiveList;
	
	private List<AIBehaviour> nextInactiveList;
	
	/// <summary>
	/// Extra x beyond the camera's adjusted right edge where enemies are placed.
	/// </summary>
	private float deployBuffer = 80f;
	
	private float yRayHeight = 1000f;
	
	/// <summary>
	/// How far left of the camera's current left edge an object must be before it can be recycled.
	/// </summary>
	private float killBuffer = 300f;
	
	/// <summary>
	/// Running sorting-order offset shared by all AIBehaviour pools, so instances from later pools
	/// draw above earlier ones.
	/// </summary>
	private int layerOffset;
	
	/// <summary>
	/// Distance blurg has moved in x since ROUND_START, accumulated each fixed step.
	/// </summary>
	private float regularDistance;
	
	/// <summary>
	/// The x gap kept clear of regular enemies after an ability starts.
	/// </summary>
	private float ABILITY_BUFFER = 250f;
	
	private bool updateAbilities = true;
	
	private float nextAbilityCheck = ABILITY_CHECK;

	/// <summary>
	/// Ability spawns still to roll in the current cycle; refilled from abilitySpawns once it
	/// empties.
	/// </summary>
	private List<AbilitySpawn> hazmats = new List<AbilitySpawn>(); 

	private float lastBlurg;
	
	/// <summary>
	/// The x travelled since the last timed muscle mat; over 2000 deploys another.
	/// </summary>
	private float lastDeployMuscleMat;
	
	/// <summary>
	/// Stays false until one ability hazmat spawns; while false, any x past 150 forces an ability
	/// roll.
	/// </summary>
	private bool firstAbilityDeploy;
	
	/// <summary>
	/// Counts the first three FixedUpdate calls; the third hides the pooled objects.
	/// </summary>
	private int firstSetup;
	
	/// <summary>
	/// The receivers registered here are how ROUND_START starts play. Pools are built in this fixed
	/// order, which sets each pool's sorting-order band. enemySpawns and scientistPlacements must
	/// each hold at least one entry.
	/// </summary>
	void Start()
	{	
		EventDispatcher<Transform>.AddReceiver(new EventListener<Transform>(TransformListener));
		
		EventDispatcher<int>.AddReceiver(new EventListener<int>(IntegerListener));
		
		inactiveStartingAI = new List<AIBehaviour>();
	
		// With MAX_AI_COUNT at 20, pleb scientists take offsets 0 to 190, so the jetpack rocket
		// dudes start at 200.
		inactivePlebScientists = PopulateList(plebScientistPaths, MAX_AI_COUNT);
		activePlebScientists = new List<AIBehaviour>();
		
		inactiveJetpackRocketDudes = PopulateList(jetpackRocketDudePath, MAX_AI_COUNT);
		activeJetpackRocketDudes = new List<AIBehaviour>();
		
		inactiveJetpackScientists = PopulateList(jetpackScientistPaths, MAX_AI_COUNT);
		activeJetpackScientists = new List<AIBehaviour>();
		
		inactiveFlameHazmats = PopulateList(flameScientistPath, 5);
		activeFlameHazmats = new List<AIBehaviour>();
		
		inactiveRockHazmats = PopulateList(rockHazmatPath, 5);
		activeRockHazmats = new List<AIBehaviour>();
		
		inactiveIceHazmats = PopulateList(iceHazmatPath, 5);
		activeIceHazmats = new List<AIBehaviour>();
		
		inactiveRocketDudes = PopulateList(rocketDudePath, MAX_AI_COUNT);
		activeRocketDudes = new List<AIBehaviour>();
		
		inactiveMuscleMats = PopulateList(muscleMatPath, 3);
		activeMuscleMats = new List<AIBehaviour>();
		
		// Crate pools take no layer offset.
		inactiveBarriers = PopulateStaticList(barrierPath, 15);
		activeBarriers = new List<Crate>();
		
		inactiveFloatingMines = PopulateStaticList(floatingMinePath, 15);
		activeFloatingMines = new List<Crate>();
		
		nextDeployMetres = enemySpawns[0].startDistance;
		
		nextScientistSpawn = scientistPlacements[0].startDistance;
		
		for (int i = 0; i < abilitySpawns.Length; ++i)
		{
			abilitySpawns[i].Reset();
		}
	}
	
	/// <summary>
	/// Hides each object in the inactive pools; the active lists are left alone.
	/// </summary>
	private void Disableall()
	{
		DisableList(inactivePlebScientists);
		DisableList(inactiveJetpackRocketDudes);
		DisableList(inactiveJetpackScientists);
		DisableList(inactiveFlameHazmats);
		DisableList(inactiveRockHazmats);
		DisableList(inactiveIceHazmats);
		DisableList(inactiveRocketDudes);
		DisableList(inactiveMuscleMats);
		DisableList(inactiveBarriers);
		DisableList(inactiveFloatingMines);
	}
	
	private void DisableList(List<AIBehaviour> ai)
	{
		for (int i = 0; i < ai.Count; ++i)
		{
			ai[i].gameObject.SetActive(false);
		}
	}
	
	private void DisableList(List<Crate> crate)
	{
		for (int i = 0; i < crate.Count; ++i)
		{
			crate[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Builds count instances of one prefab and parks each far off-screen at (-1000, -1000). Each
	/// is initialised, has every child sprite shifted by the shared layerOffset, and gets the
	/// shared sound and projectile managers.
	/// </summary>
	private List<AIBehaviour> PopulateList(string path, int count)
	{
		List<AIBehaviour> list = new List<AIBehaviour>();
		
		for (int i = 0; i < count; ++i)
		{	
			GameObject instance = Instantiate(Resources.Load(path)) as GameObject;
			Vector3 pos = instance.transform.position;
			pos.x = -1000;
			pos.y = -1000;
			instance.transform.position = pos;
			
			AIBehaviour ai = instance.GetComponent<AIBehaviour>();
			ai.Init();
			
			SpriteRenderer[] sr = instance.GetComponentsInChildren<SpriteRenderer>();
			
			for (int j = 0; j < sr.Length; ++j)
			{
				sr[j].sortingOrder += layerOffset;
			}
			
			ai.soundManager = soundManager;
			
			ai.projectileManager = projectileManager;
			
			list.Add(ai);

			layerOffset += LAYER_INCREMENT;
		}
		
		return list;
	}
	
	/// <summary>
	/// Works like the single-path overload, but index wraps so instances rotate through paths.
	/// </summary>
	private List<AIBehaviour> PopulateList(string[] paths, int count)
	{
		List<AIBehaviour> list = new List<AIBehaviour>();
		
		int index = 0;
		for (int i = 0; i < count; ++i)
		{	
			GameObject instance = Instantiate(Resources.Load(paths[index])) as GameObject;
			Vector3 pos = instance.transform.position;
			pos.x = -1000;
			pos.y = -1000;
			instance.transform.position = pos;
			
			AIBehaviour ai = instance.GetComponent<AIBehaviour>();
			
			SpriteRenderer[] sr = instance.GetComponentsInChildren<SpriteRenderer>();
			
			for (int j = 0; j < sr.Length; ++j)
			{
				sr[j].sortingOrder += layerOffset;
			}
			
			ai.projectileManager = projectileManager;
			ai.soundManager = soundManager;
			
			list.Add(ai);

			layerOffset += LAYER_INCREMENT;
			
			index++;
			
			if (index >= paths.Length)
			{
				index = 0;
			}
		}
		
		return list;
	}
	
	/// <summary>
	/// Crates are parked off-screen and set up, with no sorting-order change.
	/// </summary>
	private List<Crate> PopulateStaticList(string path, int count)
	{
		List<Crate> list = new List<Crate>();
		
		for (int i = 0; i < count; ++i)
		{	
			GameObject instance = Instantiate(Resources.Load(path)) as GameObject;
			Vector3 pos = instance.transform.position;
			pos.x = -1000;
			pos.y = -1000;
			instance.transform.position = pos;
			
			Crate crate = instance.GetComponent<Crate>();
			crate.Setup();
			
			list.Add(crate);
		}
		
		return list;
	}
	
	/// <summary>
	/// Four independent triggers run here each playing fixed step, so one call can deploy several
	/// things.
	/// </summary>
	void CheckDeployEnemies()
	{
		// lastDeployMuscleMat starts at 400 on ROUND_START, so the first timed muscle mat comes
		// after another 1600 in x.
		if (lastDeployMuscleMat > 2000)
		{
			lastDeployMuscleMat = 0f;
			
			Vector3 point = GetDeployPoint();
			point.x += 80f;
			DeployEnemy(inactiveMuscleMats, activeMuscleMats, point, EnemyType.MuscleMat);
		}

		// The equal buffer on both sides cancels, so this fires once regularDistance passes
		// nextDeployMetres.
		if ((regularDistance + deployBuffer) > (nextDeployMetres + deployBuffer))
		{
			SpawnNextEnemy();
			nextDeployMetres = GetNextSpawnPoint();
		}
		
		// Abilities are rolled when blurg passes nextAbilityCheck while they aren't paused. Before
		// any ability hazmat has spawned, a roll also happens whenever blurg is past x 150, even
		// during a pause.
		if (((blurg.position.x + deployBuffer) > (nextAbilityCheck + deployBuffer) && updateAbilities) || (!firstAbilityDeploy && blurg.position.x > 150))
		{
			DeployAbilityHazmat();
		}

		if ((blurg.position.x + deployBuffer) > (nextScientistSpawn + deployBuffer))
		{
			SpawnNextScientist();
			nextScientistSpawn = GetNextScientistSpawnPoint();
		}
	}
	
	/// <summary>
	/// Rolls each remaining candidate in list order and spawns at most one; an already-active type
	/// is skipped and stays in the list. Example: chances 30 and 50 give a 30% roll on the first
	/// and, only if that fails, a 50% roll on the second.
	/// </summary>
	void DeployAbilityHazmat()
	{
		// An empty cycle refills with every spawn that has a positive chance, so each type comes
		// up at most once per cycle.
		if (hazmats.Count == 0)
		{
			for (int i = 0; i < abilitySpawns.Length; ++i)
			{
				if (abilitySpawns[i].chance > 0f)
				{
					hazmats.Add(abilitySpawns[i]);
				}
			}
		}
		
		if (hazmats.Count > 0)
		{
			for (int i = 0; i < hazmats.Count; ++i)
			{
				// Integer Random.Range returns 0 to 99, so a chance of 30 passes 30 times in 100.
				if (Random.Range(0, 100) < hazmats[i].chance && !IsDeployed(hazmats[i].abilityType))
				{
					firstAbilityDeploy = true;
					Spawn(hazmats[i].abilityType, GetDeployPoint());
					hazmats.Remove(hazmats[i]);
	
					nextAbilityCheck = blurg.position.x + ABILITY_CHECK;
					break;
				}
			}
		}
		
		// Whether or not anything spawned, the next roll waits another ABILITY_CHECK in x.
		nextAbilityCheck = blurg.position.x + ABILITY_CHECK;
	}
	
	/// <summary>
	/// Only the three hazmat types are tracked; any other type reports false.
	/// </summary>
	bool IsDeployed(EnemyType enemyType)
	{
		switch(enemyType)
		{
		case EnemyType.IceHazmat:
			if (activeIceHazmats.Count > 0) return true;
			else return false;
			
		case EnemyType.RockHazmat:
			if (activeRockHazmats.Count > 0) return true;
			else return false;
			
		case EnemyType.FlameHazmat:
			if (activeFlameHazmats.Count > 0) return true;
			else return false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Gives a cumulative weight to each placement whose window contains blurg's x. It then draws
	/// one random value and spawns the first placement whose running total exceeds it.
	/// </summary>
	void SpawnNextScientist()
	{
		Vector3 deployPoint = GetDeployPoint();
		
		if (deployPoint == Vector3.zero) return;
		
		float dist = blurg.position.x;
		float totalWeight = 0;
		for (int i = 0; i < scientistPlacements.Length; ++i)
		{
			EnemyPlacement p = scientistPlacements[i];
			// Both bounds are exclusive, so an x exactly on a boundary matches neither adjacent
			// window.
			if (dist > p.startDistance && dist < p.endDistance)
			{
				float totalDist = p.endDistance - p.startDistance;
				float thisDist = dist - p.startDistance;
				float frac = thisDist/totalDist;
				// Weight interpolates linearly over the window: start 100, end 300 and x 150 give
				// frac 0.25, and weights 4 to 8 then give 5.
				float tw = (p.startWeight + ((p.endWeight - p.startWeight) * frac));
				totalWeight += tw;
				// Chance stores the running total, not the single weight. Weights 2 and 3 give
				// thresholds 2 and 5, so a draw in [0,2) picks the first and [2,5) the second.
				p.Chance = totalWeight;
			}
			else
			{
				p.Chance = 0f;
			}
		}
		
		// If no window matches, totalWeight is 0 and the loop below finds no positive Chance, so
		// nothing spawns.
		float rand = Random.Range(0f, totalWeight);
		
		for (int i = 0; i < scientistPlacements.Length; ++i)
		{
			EnemyPlacement p = scientistPlacements[i];
			
			if (p.Chance > 0f && rand < p.Chance)
			{
				Spawn(p.enemyType, deployPoint);
				break;
			}
		}
	}
	
	/// <summary>
	/// Same weighted draw as SpawnNextScientist, but over enemyPlacements.
	/// </summary>
	void SpawnNextEnemy()
	{
		Vector3 deployPoint = GetDeployPoint();
		
		if (deployPoint == Vector3.zero) return;
		
		float dist = blurg.position.x;
		float totalWeight = 0;
		for (int i = 0; i < enemyPlacements.Length; ++i)
		{
			EnemyPlacement p = enemyPlacements[i];
			if (dist > p.startDistance && dist < p.endDistance)
			{
				float totalDist = p.endDistance - p.startDistance;
				float thisDist = dist - p.startDistance;
				float frac = thisDist/totalDist;
				float tw = (p.startWeight + ((p.endWeight - p.startWeight) * frac));
				totalWeight += tw;
				p.Chance = totalWeight;
			}
			else
			{
				p.Chance = 0f;
			}
		}
		
		float rand = Random.Range(0f, totalWeight);
		
		for (int i = 0; i < enemyPlacements.Length; ++i)
		{
			EnemyPlacement p = enemyPlacements[i];
			
			if (p.Chance > 0f && rand < p.Chance)
			{
				Spawn(p.enemyType, deployPoint);
				break;
			}
		}
	}
	
	/// <summary>
	/// Routes a type to its pool pair and sets the height for flying and static types. MuscleMat
	/// has no case here and is deployed directly through DeployEnemy.
	/// </summary>
	void Spawn(EnemyType enemyType, Vector3 deployPoint)
	{
		switch (enemyType)
		{
		case EnemyType.PlebScientist:
			DeployEnemy(inactivePlebScientists, activePlebScientists, deployPoint, enemyType);
			break;
			
		case EnemyType.FlameHazmat:
			DeployEnemy(inactiveFlameHazmats, activeFlameHazmats, deployPoint, enemyType);
			break;
			
		case EnemyType.RockHazmat:
			DeployEnemy(inactiveRockHazmats, activeRockHazmats, deployPoint, enemyType);
			break;
			
		case EnemyType.IceHazmat:
			DeployEnemy(inactiveIceHazmats, activeIceHazmats, deployPoint, enemyType);
			break;
			
		case EnemyType.JetpackRocketDude:
			// Integer Range excludes the max, so heights are 6 to 14.
			deployPoint.y = Random.Range(6, 15);
			DeployEnemy(inactiveJetpackRocketDudes, activeJetpackRocketDudes, deployPoint, enemyType);
			break;
			
		case EnemyType.JetpackScientist:
			deployPoint.y = Random.Range(3, 15);
			DeployEnemy(inactiveJetpackScientists, activeJetpackScientists, deployPoint, enemyType);
			break;
			
		case EnemyType.RocketDude:
			DeployEnemy(inactiveRocketDudes, activeRocketDudes, deployPoint, enemyType);
			break;
			
		case EnemyType.Barrier:
			// Barriers sit at y 0.
			deployPoint.y = 0f;
			DeployStatic(inactiveBarriers, activeBarriers, deployPoint);
			break;
			
		case EnemyType.FloatingMine:
			// Heights run 8 to 22, since the integer max is excluded.
			deployPoint.y = Random.Range(8, 23);
			DeployStatic(inactiveFloatingMines, activeFloatingMines, deployPoint);
			break;
		}
	}
	
	/// <summary>
	/// Returns the x of the next regular enemy from the first enemySpawns window containing blurg.
	/// The gap is drawn between min and max rates interpolated across that window.
	/// </summary>
	float GetNextSpawnPoint()
	{
		float dist = blurg.position.x;
		for (int i = 0; i < enemySpawns.Length; ++i)
		{
			EnemySpawn spawn = enemySpawns[i];
			if (dist > spawn.startDistance && dist < spawn.endDistance)
			{
				float totalDist = spawn.endDistance - spawn.startDistance;
				float thisDist = blurg.position.x - spawn.startDistance;
				float frac = thisDist/totalDist;
				if (frac > 1) frac = 1;
				
				float minTotal = spawn.endMinRate - spawn.startMinRate;
				float maxTotal = spawn.endMaxRate - spawn.startMaxRate;
				
				float minRate = spawn.startMinRate + (minTotal * frac);
				float maxRate = spawn.startMaxRate + (maxTotal * frac);
				
				// Running slower than base speed narrows maxRate toward minRate. At half base
				// speed, minRate 20 and maxRate 60 give maxRate 40; at base speed it is unchanged,
				// and above base it widens.
				maxRate -= ((1 - (MovementForceAdjust.currentSpeed / PlayerProfile.baseSpeed)) * (maxRate - minRate));
				
				return blurg.position.x + Random.Range(minRate, maxRate);
			}
		}
		// Before the first window, the threshold is that window's start; past every window, the
		// next enemy is pushed 10000 ahead.
		if (dist < enemySpawns[0].startDistance) return enemySpawns[0].startDistance;
		return dist + 10000f;
	}

	float GetNextScientistSpawnPoint()
	{
		// Spacing interpolates from the start range to the end range over the run distance,
		// capped at frac 1.
		float frac = (blurg.position.x / distance);
		if (frac > 1) frac = 1;
		float maxTotal = endMaxScientistSpawn - startMaxScientistSpawn;
		float minTotal = endMinScientistSpawn - startMinScientistSpawn;
		
		float minVal = startMinScientistSpawn + (minTotal * frac);
		float maxVal = startMaxScientistSpawn + (maxTotal * frac);
		return blurg.position.x + UnityEngine.Random.Range(minVal, maxVal);
	}
	
	/// <summary>
	/// Takes the head of the inactive pool, resets it, rolls its currency value and gives rocket
	/// types a free warning sign. It then deploys the enemy with blurg and a GetSpeed speed and
	/// appends it to the active list. A zero point or an empty pool skips silently.
	/// </summary>
	void DeployEnemy(List<AIBehaviour> inactiveList, List<AIBehaviour> activeList, Vector3 deployPoint, EnemyType type)
	{
		if (deployPoint == Vector3.zero || inactiveList.Count == 0) return;
		
		AIBehaviour ai = inactiveList[0];
		inactiveList.RemoveAt(0);
		ai.gameObject.SetActive(true);
		
		ai.enemyType = type;
		
		ai.Reset();
		
		// matterReward acts as a percent: 25 makes the value 2 on draws 0 to 24, one time in four.
		ai.currencyValue = (Random.Range(0,100) < PlayerProfile.matterReward) ? 2 : 1;
		
		if (type == EnemyType.RocketDude || type == EnemyType.JetpackRocketDude)
		{
			// Takes the first warning sign not active in the hierarchy; if all are in use, the
			// soldier's warning is left as it was. The cast requires these prefabs to carry a
			// Soldier.
			for (int i = 0; i < warningSigns.Length; ++i)
			{
				if (!warningSigns[i].activeInHierarchy)
				{
					((Soldier)ai).warning = warningSigns[i];
					break;
				}
			}
		}
		
		ai.gameObject.SetActive(true);	
		
		ai.Deploy(deployPoint, GetSpeed(type), blurg);	
		
		activeList.Add(ai);
	}
	
	/// <summary>
	/// Crates only need a reset and a position; they get no speed or target.
	/// </summary>
	void DeployStatic(List<Crate> inactiveList, List<Crate> activeList, Vector3 deployPoint)
	{
		if (deployPoint == Vector3.zero || inactiveList.Count == 0) return;
		
		Crate crate = inactiveList[0];
		inactiveList.RemoveAt(0);
		crate.gameObject.SetActive(true);
		
		crate.Reset();
		
		crate.transform.position = deployPoint;
		
		activeList.Add(crate);
		
	}
	
	/// <summary>
	/// Rocket types get fixed speeds and hazmats get 0.6 of current speed. Any other type gets a
	/// random speed whose cap follows the player's speed.
	/// </summary>
	float GetSpeed(EnemyType type)
	{
		switch (type)
		{
		case EnemyType.JetpackRocketDude:
			return 15f;
			
		case EnemyType.RocketDude:
			return 0;
	
		case EnemyType.FlameHazmat:
			return MovementForceAdjust.currentSpeed * 0.6f;
		
		case EnemyType.RockHazmat:
			return MovementForceAdjust.currentSpeed * 0.6f;
			
		case EnemyType.IceHazmat:
			return MovementForceAdjust.currentSpeed * 0.6f;
		}

		// rand is 0 to 3, so half the draws use a minimum of 8 and a quarter each use 20 and 30.
		int rand = Random.Range(0, 4);	
		// The cap is current speed minus 15, clamped to 10..40: speed 70 gives 40, and speed 30
		// gives 15.
		float maxSpeed = MovementForceAdjust.currentSpeed - 15;
		if (maxSpeed > 40f) maxSpeed = 40f;
		if (maxSpeed < 10f) maxSpeed = 10f;
		int min = 0;
		switch (rand)
		{
		case 0:
			min = 8;
			return Random.Range(min, maxSpeed);
			
		case 1:
			min = 8;
			return Random.Range(min, maxSpeed);
			
		case 2:
			min = 20;
			return Random.Range(min, maxSpeed);
			
		case 3:
			min = 30;
			return Random.Range(min, maxSpeed);
		}
		
		return Random.Range(min, maxSpeed);
	}

	/// <summary>
	/// An active enemy returns to its pool when it is left of leftBounds and flagged readyToRemove,
	/// or when it has fallen below Y_BOUNDS.
	/// </summary>
	void CheckListOutOfBounds(List<AIBehaviour> inactiveList, List<AIBehaviour> activeList, float leftBounds)
	{
		for (int i = 0; i < activeList.Count; ++i)
		{
			AIBehaviour ai = activeList[i];
			Vector3 pos = ai.transform.position;
			if ((pos.x < leftBounds && ai.readyToRemove) || pos.y < Y_BOUNDS)
			{
				ai.Reset();
				ai.gameObject.SetActive(false);
				activeList.RemoveAt(i);
				inactiveList.Add(ai);
			}
		}
	}
	
	/// <summary>
	/// Crates return as soon as they pass leftBounds, with no removal flag or height check.
	/// </summary>
	void CheckStaticListOutOfBounds(List<Crate> inactiveList, List<Crate> activeList, float leftBounds)
	{
		for (int i = 0; i < activeList.Count; ++i)
		{
			Crate crate = activeList[i];
			if (crate.transform.position.x < leftBounds)
			{
				crate.Reset();
				crate.gameObject.SetActive(false);
				activeList.RemoveAt(i);
				inactiveList.Add(crate);
			}
		}
	}
	
	/// <summary>
	/// Bounds sit killBuffer left of the camera's current left edge. Muscle mats use a bound 200
	/// further right, so they are recycled sooner.
	/// </summary>
	void CheckOutOfBounds()
	{
		float left = cameraChase.GetCameraLeftCurrent() - killBuffer;
		CheckListOutOfBounds(inactivePlebScientists, activePlebScientists, left);
		CheckListOutOfBounds(inactiveJetpackRocketDudes, activeJetpackRocketDudes, left);
		CheckListOutOfBounds(inactiveJetpackScientists, activeJetpackScientists, left);
		CheckListOutOfBounds(inactiveFlameHazmats, activeFlameHazmats, left);
		CheckListOutOfBounds(inactiveRocketDudes, activeRocketDudes, left);
		CheckListOutOfBounds(inactiveStartingAI, activeStartingAI, left);
		CheckListOutOfBounds(inactiveMuscleMats, activeMuscleMats, left + 200);
		CheckListOutOfBounds(inactiveRockHazmats, activeRockHazmats, left);
		CheckListOutOfBounds(inactiveIceHazmats, activeIceHazmats, left);
		
		CheckStaticListOutOfBounds(inactiveBarriers, activeBarriers, left);
		CheckStaticListOutOfBounds(inactiveFloatingMines, activeFloatingMines, left);	
	}
	
	/// <summary>
	/// y starts at -5; Spawn overwrites it for flying and static types.
	/// </summary>
	Vector3 GetDeployPoint()
	{
		Vector3 point = Vector3.zero;
		point.x += (cameraChase.GetCameraRightAdjusted() + deployBuffer);
		point.y = -5;
		return point;
	}
	
	/// <summary>
	/// Recycling runs before deployment, so freed objects are back in their pools when the deploy
	/// checks draw from them. Distance counters update after the checks that read them.
	/// </summary>
	void FixedUpdate()
	{
		if (firstSetup < 3)
		{
			++firstSetup;
			
			if (firstSetup == 3)
			{
				Disableall();
			}
		}
		if (playing)
		{
			CheckOutOfBounds();
			CheckDeployEnemies();
			UpdateDeployMetres();
			
			if (spawnMuscleMat)
			{
				spawnMuscleMat = false;
				DeployEnemy(inactiveMuscleMats, activeMuscleMats, GetDeployPoint(), EnemyType.MuscleMat);
			}
		}
	}
	
	/// <summary>
	/// regularDistance and lastDeployMuscleMat grow by blurg's x movement since the previous step;
	/// moving backwards reduces them.
	/// </summary>
	void UpdateDeployMetres()
	{
		float moved = (blurg.position.x - lastBlurg);
		
		regularDistance += (blurg.position.x - lastBlurg);
		
		lastDeployMuscleMat += moved;
		
		lastBlurg = blurg.position.x;
	}
	
	/// <summary>
	/// For ABILITY_STARTED, data carries the ability id passed to ClearEnemies; the other contexts
	/// ignore it.
	/// </summary>
	void IntegerListener(int data, int context)
	{
		if (context == EventList.ROUND_OVER)
		{
			playing = false;
		}
		else if (context == EventList.ABILITY_STARTED)
		{
			updateAbilities = false;
			// Delays the next regular enemy until blurg is ABILITY_BUFFER ahead, and pauses
			// abilities until ABILITY_ENDED.
			nextDeployMetres = blurg.position.x + ABILITY_BUFFER;
			// Freezes or hits on-screen enemies for the started ability, then clears projectiles.
			ClearEnemies(data);
			projectileManager.ClearProjectiles();
		}
		else if (context == EventList.ABILITY_ENDED)
		{
			// When blurg is missing, abilities stay paused.
			if (blurg != null)
			{
				updateAbilities = true;
				nextAbilityCheck = blurg.position.x + ABILITY_CHECK;
			}
		}
		else if (context == EventList.CAMERA_RESET)
		{
			Reset();
		}
	}
	
	/// <summary>
	/// ROUND_START hands over the transform to track and resets the distance counters from its
	/// current x, so movement before this event isn't counted.
	/// </summary>
	private void TransformListener(Transform data, int context)
	{
		if (context == EventList.ROUND_START)
		{
			playing = true;
			
			blurg = data;
			
			regularDistance = 0f;
			
			lastDeployMuscleMat = 400f;
			
			lastBlurg = blurg.position.x;
			
			updateAbilities = true;
			
			for (int i = 0; i < abilitySpawns.Length; ++i)
			{
				abilitySpawns[i].Reset();
			}

			// Five pleb scientists are placed at fixed x 40 to 75, using five of the pooled
			// instances.
			Spawn(EnemyType.PlebScientist, new Vector3(40f, -5f, 0f));
			Spawn(EnemyType.PlebScientist, new Vector3(45f, -5f, 0f));
			Spawn(EnemyType.PlebScientist, new Vector3(55f, -5f, 0f));
			Spawn(EnemyType.PlebScientist, new Vector3(65f, -5f, 0f));
			Spawn(EnemyType.PlebScientist, new Vector3(75f, -5f, 0f));
		}
	}
	
	/// <summary>
	/// Returns every pooled object to its inactive list and rewinds the thresholds. playing and
	/// blurg are untouched, so spawning carries on if a round is still running. The scientist
	/// threshold goes to 40, not the first placement's start.
	/// </summary>
	private void Reset()
	{
		nextDeployMetres = enemySpawns[0].startDistance;
		
		nextAbilityCheck = ABILITY_CHECK;
		
		nextScientistSpawn = 40f;
		
		updateAbilities = true;
		
		firstAbilityDeploy = false;
		
		ResetLists(inactivePlebScientists, activePlebScientists);
		ResetLists(inactiveJetpackRocketDudes, activeJetpackRocketDudes);
		ResetLists(inactiveJetpackScientists, activeJetpackScientists);
		ResetLists(inactiveFlameHazmats, activeFlameHazmats);
		ResetLists(inactiveRockHazmats, activeRockHazmats);
		ResetLists(inactiveIceHazmats, activeIceHazmats);
		ResetLists(inactiveRocketDudes, activeRocketDudes);
		ResetLists(inactiveMuscleMats, activeMuscleMats);
		ResetStaticLists(inactiveBarriers, activeBarriers);
		ResetStaticLists(inactiveFloatingMines, activeFloatingMines);
		
		for (int i = 0; i < warningSigns.Length;++i)
		{
			// Warning signs are reparented under this manager and hidden, which makes them free
			// again for DeployEnemy.
			warningSigns[i].transform.parent = this.transform;
			
			warningSigns[i].SetActive(false);
			
		}
	}
	
	/// <summary>
	/// Moving active into inactive first means every pooled object, not just the active ones, is
	/// reset and hidden.
	/// </summary>
	void ResetLists(List<AIBehaviour> inactiveList, List<AIBehaviour> activeList)
	{
		inactiveList.AddRange(activeList);
		activeList.Clear();
		
		for (int i = 0; i < inactiveList.Count; ++i)
		{
			inactiveList[i].Reset();
			inactiveList[i].gameObject.SetActive(false);
		}
	}
	
	void ResetStaticLists(List<Crate> inactiveList, List<Crate> activeList)
	{
		inactiveList.AddRange(activeList);
		activeList.Clear();
		
		for (int i = 0; i < inactiveList.Count; ++i)
		{
			inactiveList[i].Reset();
			inactiveList[i].gameObject.SetActive(false);
		}
	}
	
	void ClearEnemies(int ability)
	{
		// The STARTING ability leaves all enemies untouched.
		if (ability != ChangeBlurgAbility.STARTING)
		{
			// Muscle mats and starting enemies are not in this set and are left as they are.
			KillList(inactivePlebScientists, activePlebScientists, ability);
			KillList(inactiveJetpackRocketDudes, activeJetpackRocketDudes, ability);
			KillList(inactiveJetpackScientists, activeJetpackScientists, ability);
			KillList(inactiveFlameHazmats, activeFlameHazmats, ability);
			KillList(inactiveRocketDudes, activeRocketDudes, ability);
			KillList(inactiveRockHazmats, activeRockHazmats, ability);
			KillList(inactiveIceHazmats, activeIceHazmats, ability);
			KillStaticList(inactiveBarriers, activeBarriers, ability);
			KillStaticList(inactiveFloatingMines, activeFloatingMines, ability);
		}
	}
	
	/// <summary>
	/// Only living enemies right of the camera's current left edge are affected: ICE_BLOCK_ABILITY
	/// freezes them, ROCK_SMASH hits them, and other abilities do nothing. Affected enemies stay in
	/// the active list; recycling still goes through CheckOutOfBounds.
	/// </summary>
	void KillList(List<AIBehaviour> inactiveList, List<AIBehaviour> activeList, int ability)
	{
		float left = cameraChase.GetCameraLeftCurrent();
		
		for (int i = 0; i < activeList.Count; ++i)
		{
			AIBehaviour ai = activeList[i];
			if (ai.alive)
			{
				if (ai.transform.position.x > left)
				{
					if (ability == ChangeBlurgAbility.ICE_BLOCK_ABILITY)
					{
						ai.Freeze();
					}
					else if (ability == ChangeBlurgAbility.ROCK_SMASH)
					{
						ai.Hit(0, Vector3.zero, true, 0);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Unlike KillList, this has no position check: ice freezes every active crate and any other
	/// ability destroys every one.
	/// </summary>
	void KillStaticList(List<Crate> inactiveList, List<Crate> activeList, int ability)
	{
		for (int i = 0; i < activeList.Count; ++i)
		{
			if (ability == ChangeBlurgAbility.ICE_BLOCK_ABILITY)
			{
				activeList[i].Freeze();
			}
			else
			{
				activeList[i].Destroy();
			}
		}
	}
}

/// <summary>
/// One weighted entry: between startDistance and endDistance, its weight moves from startWeight to
/// endWeight.
/// </summary>
[System.Serializable]
public class EnemyPlacement
{
	public int startDistance;
	
	public int endDistance;
	
	public float rampUpRate;
	
	public float startWeight;
	
	public float endWeight;
	
	public EnemyManager.EnemyType enemyType;
	
	/// <summary>
	/// Written by the spawn draw as a cumulative threshold, or 0 when out of window; it is only
	/// meaningful right after that write.
	/// </summary>
	private float chance;
	public float Chance
	{
		get
		{
			return this.chance;
		}
		set
		{
			this.chance = value;
		}
	}
}

/// <summary>
/// A distance window for regular-enemy spacing, with min and max gaps interpolated from the start
/// rates to the end rates across the window.
/// </summary>
[System.Serializable]
public class EnemySpawn
{
	public int startDistance;
	
	public int endDistance;
	
	public float startMinRate;
	
	public float startMaxRate;
	
	public float endMinRate;
	
	public float endMaxRate;
}
