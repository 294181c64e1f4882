// Staff and their shots: EnemyManager's weighted placement and spawn spacing, the meteorite's landing
// (RockSmash), agents' shots hitting the creature (ProjectileManager, Projectile), the heart that shows
// the damage (HeartHealth), barriers frozen by ice (Crate), laughs at the round's kills (SoundManager),
// the possession ability's timer (PossessionManager) and the ability pop-up (AbilityDisplay).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection(InProcess.Collection)]
public class RulesEnemies : InProcess
{
	/// <summary>An EnemyManager that never starts (its pools are set by the test) with a camera for the deploy point.</summary>
	EnemyManager Enemies(Transform blurg)
	{
		DimeCameraChase chase = Woken<DimeCameraChase>("Camera", c => c.gameObject.AddComponent<Camera>().orthographicSize = 20f);
		EnemyManager manager = Obj("EnemyManager", false).AddComponent<EnemyManager>();
		manager.blurg = blurg;
		manager.cameraChase = chase;
		manager.warningSigns = new GameObject[0];
		return manager;
	}

	static EnemyPlacement Placement(EnemyManager.EnemyType type, int start, int end, float startWeight, float endWeight)
	{
		return new EnemyPlacement { enemyType = type, startDistance = start, endDistance = end, startWeight = startWeight, endWeight = endWeight };
	}

	[Fact]
	public void NextEnemyIsDrawnFromCumulativeWeightsOfThePlacementsCoveringTheDistance()
	{
		Transform blurg = Obj("Blurg", true, 500f).transform;
		EnemyManager manager = Enemies(blurg);
		EnemyManager.EnemyType[] types = { EnemyManager.EnemyType.PlebScientist, EnemyManager.EnemyType.RocketDude, EnemyManager.EnemyType.JetpackScientist, EnemyManager.EnemyType.FlameHazmat };
		string[] pools = { "PlebScientists", "RocketDudes", "JetpackScientists", "FlameHazmats" };
		AIBehaviour[] staff = new AIBehaviour[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			staff[i] = Obj(pools[i], false).AddComponent<AIBehaviour>();
			Set(manager, "inactive" + pools[i], new List<AIBehaviour> { staff[i] });
			Set(manager, "active" + pools[i], new List<AIBehaviour>());
		}
		manager.enemyPlacements = new[]
		{
			Placement(types[0], 0, 1000, 1f, 3f),     // 2 at 500 (half way from 1 to 3)
			Placement(types[1], 600, 900, 50f, 50f),  // not yet reached
			Placement(types[2], 200, 800, 6f, 6f),    // 6
			Placement(types[3], 500, 2000, 50f, 50f)  // starts exactly here: bounds are exclusive
		};

		int[] spawned = new int[types.Length];
		const int draws = 400;
		for (int n = 0; n < draws; n++)
		{
			Call(manager, "SpawnNextEnemy");
			for (int i = 0; i < types.Length; i++)
			{
				List<AIBehaviour> active = Get<List<AIBehaviour>>(manager, "active" + pools[i]);
				if (active.Count == 0) continue;
				spawned[i]++;
				Assert.Equal(types[i], active[0].enemyType);
				Assert.Equal(manager.cameraChase.GetCameraRightAdjusted() + 80f, active[0].transform.position.x, 3);
				active.Clear();
				Get<List<AIBehaviour>>(manager, "inactive" + pools[i]).Add(staff[i]);
			}
		}
		Assert.Equal(new[] { 2f, 0f, 8f, 0f }, manager.enemyPlacements.Select(p => p.Chance).ToArray());
		Assert.Equal(draws, spawned.Sum());
		Assert.Equal(0, spawned[1]);
		Assert.Equal(0, spawned[3]);
		Assert.InRange(spawned[0], draws / 4 - 35, draws / 4 + 35);

		// Where no placement reaches, nothing spawns.
		blurg.position = new Vector3(5000f, 0f, 0f);
		for (int n = 0; n < 20; n++) Call(manager, "SpawnNextEnemy");
		Assert.All(pools, p => Assert.Empty(Get<List<AIBehaviour>>(manager, "active" + p)));
		Assert.All(manager.enemyPlacements, p => Assert.Equal(0f, p.Chance));
		AssertNoEngineErrors();
	}

	[Fact]
	public void NextSpawnPointWaitsForTheFirstBandSpacesWithinItsRatesAndStopsPastTheLast()
	{
		Transform blurg = Obj("Blurg", true, 50f).transform;
		EnemyManager manager = Enemies(blurg);
		manager.enemySpawns = new[]
		{
			new EnemySpawn { startDistance = 100, endDistance = 1100, startMinRate = 20f, startMaxRate = 60f, endMinRate = 10f, endMaxRate = 30f }
		};
		Assert.Equal(100f, (float)Call(manager, "GetNextSpawnPoint"));
		blurg.position = new Vector3(1200f, 0f, 0f);
		Assert.Equal(11200f, (float)Call(manager, "GetNextSpawnPoint"));

		// At the start of the band, at base speed: between start min and start max ahead.
		blurg.position = new Vector3(101f, 0f, 0f);
		float[] gaps = Enumerable.Range(0, 300).Select(_ => (float)Call(manager, "GetNextSpawnPoint") - 101f).ToArray();
		Assert.All(gaps, g => Assert.InRange(g, 19.9f, 60.1f));
		Assert.True(gaps.Min() < 25f && gaps.Max() > 55f, gaps.Min() + ".." + gaps.Max());

		// Near the band's end: between end min and end max ahead.
		blurg.position = new Vector3(1099f, 0f, 0f);
		gaps = Enumerable.Range(0, 300).Select(_ => (float)Call(manager, "GetNextSpawnPoint") - 1099f).ToArray();
		Assert.All(gaps, g => Assert.InRange(g, 9.9f, 30.1f));
		blurg.position = new Vector3(101f, 0f, 0f);

		// At half the base speed the upper bound comes down half way to the lower one (60 -> 40).
		MovementForceAdjust.currentSpeed = PlayerProfile.baseSpeed / 2f;
		gaps = Enumerable.Range(0, 300).Select(_ => (float)Call(manager, "GetNextSpawnPoint") - 101f).ToArray();
		Assert.All(gaps, g => Assert.InRange(g, 19.9f, 40.1f));
		Assert.True(gaps.Max() > 36f, gaps.Max().ToString());
		AssertNoEngineErrors();
	}

	[Fact]
	public void ScientistSpacingRampsOverTheRunDistance()
	{
		Transform blurg = Obj("Blurg").transform;
		EnemyManager manager = Enemies(blurg);
		// Half the run distance, run from the start: half way from 5..50 ahead to 50..100 ahead.
		blurg.position = new Vector3(manager.distance / 2f, 0f, 0f);
		Set(manager, "regularDistance", manager.distance / 2f);
		float[] gaps = Enumerable.Range(0, 300).Select(_ => (float)Call(manager, "GetNextScientistSpawnPoint") - blurg.position.x).ToArray();
		Assert.All(gaps, g => Assert.InRange(g, 27.4f, 75.1f));
		Assert.True(gaps.Min() < 35f, gaps.Min().ToString());
		AssertNoEngineErrors();
	}

	[Fact]
	public void MeteoriteLandingSmashesStaffWithinTheImpactRadius()
	{
		SoundManager sound = Obj("SoundManager", false).AddComponent<SoundManager>();
		sound.soundSource = sound.gameObject.AddComponent<AudioSource>();
		GameObject blurg = Obj("Blurg", false);
		Rigidbody body = blurg.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
		blurg.AddComponent<BlurgHillCharge>();   // no ground under it: the ray's miss reads as grounded
		RockSmash rock = blurg.AddComponent<RockSmash>();
		GameObject smash = Child(blurg.transform, "RockSmashCollider");
		SphereCollider sphere = smash.AddComponent<SphereCollider>();
		sphere.radius = 3f;
		sphere.isTrigger = true;
		rock.sphereCollider = sphere;
		rock.rockSmashCollider = smash.AddComponent<RockSmashCollider>();
		rock.soundManager = sound;
		rock.smashParticles = Child(blurg.transform, "Particles").AddComponent<ParticleSystem>();
		blurg.SetActive(true);
		AIBehaviour[] staff = new AIBehaviour[2];
		for (int i = 0; i < 2; i++)
		{
			staff[i] = Obj("Staff" + i, true, 8f + 12f * i).AddComponent<AIBehaviour>();
			staff[i].gameObject.AddComponent<SphereCollider>().radius = 1f;
			staff[i].rigidbody.useGravity = false;
			staff[i].Deploy(staff[i].transform.position, 0f, null);
		}
		Frames(1);

		// Hop, land, and the impact reaches 15 around: staff 8 away are smashed, 20 away are not.
		EventDispatcher<int>.Post(ChangeBlurgAbility.ROCK_SMASH, EventList.ABILITY_STARTED);
		Run(0.6f);
		Assert.False(RockSmash.isSmashing);
		Assert.False(staff[0].alive);
		Assert.True(staff[1].alive);
		Assert.Equal(3f, sphere.radius);   // rolling again
		AssertNoEngineErrors();
	}

	GameObject Shot(string name, Projectile.Type type)
	{
		return Prefab(name, g =>
		{
			SphereCollider sphere = g.AddComponent<SphereCollider>();
			sphere.radius = 0.5f;
			sphere.isTrigger = true;
			g.AddComponent<Projectile>().type = type;
		});
	}

	[Fact]
	public void ShotsHurtTheCreatureOnlyWithoutAbilityAndArePooled()
	{
		SoundManager sound = Obj("SoundManager", false).AddComponent<SoundManager>();
		sound.soundSource = sound.gameObject.AddComponent<AudioSource>();
		GameObject bullet = Shot("Bullet", Projectile.Type.Bullet), fbi = Shot("FBIShot", Projectile.Type.FBIShot);
		ProjectileManager projectiles = Woken<ProjectileManager>("ProjectileManager", p =>
		{
			p.soundManager = sound;
			p.bulletPrefab = bullet;
			p.fbiShotPrefab = fbi;
			p.fireballPrefab = Prefab("Fireball", g => g.AddComponent<Fireball>());
		});
		GameObject player = Obj("Blurg", true, 10f);
		player.AddComponent<Rigidbody>().useGravity = false;
		player.AddComponent<SphereCollider>().radius = 1.5f;
		player.AddComponent<PlayerControl>().enabled = false; // only found by the shot, never run
		Frames(1);
		List<KeyValuePair<int, int>> ints = Listen<int>();
		PlayerProfile.bulletDamage = 20;
		PlayerProfile.fbiDamage = 35;
		PlayerControl.currentAbility = ChangeBlurgAbility.REGULAR;

		projectiles.Fire(Vector3.zero, Vector3.right, Projectile.Type.Bullet, EnemyManager.EnemyType.RocketDude);
		Projectile shot = Assert.Single(projectiles.activeAgentShots);
		Assert.Equal(Projectile.Type.Bullet, shot.type);
		Run(0.5f);
		Assert.Equal(new[] { 20 }, ints.Where(e => e.Value == 29).Select(e => e.Key).ToArray());
		Assert.Equal(EnemyManager.EnemyType.RocketDude, StatisticsManager.lastDamage);
		Assert.False(shot.isActive);
		Assert.Equal(-1000f, shot.transform.position.x);
		Assert.Empty(projectiles.activeAgentShots);

		projectiles.Fire(Vector3.zero, Vector3.right, Projectile.Type.FBIShot, EnemyManager.EnemyType.JetpackRocketDude);
		Run(0.5f);
		Assert.Equal(new[] { 20, 35 }, ints.Where(e => e.Value == 29).Select(e => e.Key).ToArray());
		Assert.Equal(EnemyManager.EnemyType.JetpackRocketDude, StatisticsManager.lastDamage);

		// On fire the shot is used up on the creature but does no damage.
		PlayerControl.currentAbility = ChangeBlurgAbility.FIRE_ABILITY;
		projectiles.Fire(Vector3.zero, Vector3.right, Projectile.Type.Bullet, EnemyManager.EnemyType.RocketDude);
		shot = projectiles.activeAgentShots[0];
		Run(0.5f);
		Assert.Equal(2, ints.Count(e => e.Value == 29));
		Assert.False(shot.isActive);

		// Twenty bullets in the pool: one more fired while all fly is dropped; misses expire after 3 s.
		for (int i = 0; i < 21; i++) projectiles.Fire(Vector3.zero, Vector3.left, Projectile.Type.Bullet, EnemyManager.EnemyType.RocketDude);
		Assert.Equal(20, projectiles.activeAgentShots.Count);
		Assert.Equal(20, projectiles.activeAgentShots.Distinct().Count());
		Run(2.8f);
		Assert.Equal(20, projectiles.activeAgentShots.Count);
		Run(0.4f);
		Assert.Empty(projectiles.activeAgentShots);
		Assert.Equal(2, ints.Count(e => e.Value == 29));
		AssertNoEngineErrors();
	}

	static TweenScale Tween(GameObject g)
	{
		TweenScale tween = g.AddComponent<TweenScale>();
		tween.duration = 0.25f;
		tween.enabled = false;
		return tween;
	}

	[Fact]
	public void HeartAndBarShrinkAboveTheirDeadScalesAndRefillOnReset()
	{
		PlayerProfile.health = 150;
		HeartHealth heart = Woken<HeartHealth>("Heart", h =>
		{
			GameObject front = Child(h.transform, "FrontHeart");
			front.transform.localScale = new Vector3(40f, 40f, 1f);
			h.frontHeart = front.transform;
			h.frontHeartSprite = front.AddComponent<UISprite>();
			h.heartBeatTween = Tween(front);
			h.shrinkTween = Tween(front);
			GameObject bar = Child(h.transform, "Bar");
			bar.transform.localScale = new Vector3(200f, 16f, 1f);
			bar.AddComponent<UISlicedSprite>();
			h.healthBarSprite = h.barBackgroundSprite = h.barShadowSprite = h.barSegmentsSprite = h.barFrameSprite = bar.transform;
			h.barTween = Tween(bar);
			h.deadScale = new Vector3(8f, 8f, 1f);
			h.barDeadScale = new Vector3(20f, 16f, 1f);
			h.beatScale = 1.1f;
		});
		heart.UpdateHealth(50);
		Run(0.5f);
		// A third of health left: a third of the way from the dead scale up to the full one.
		Vector3 scale = heart.frontHeart.localScale;
		Assert.Equal(8f + 32f / 3f, scale.x, 3);
		Assert.Equal(8f + 32f / 3f, scale.y, 3);
		Assert.Equal(1f, scale.z, 3);
		// The bar: a third of the way from its dead width (20) up to the full 300 (2 per point).
		Assert.Equal(20f + 280f / 3f, heart.healthBarSprite.localScale.x, 3);

		// A new round's reset fills the bar to the full width again.
		heart.Reset(150);
		Assert.Equal(300f, heart.healthBarSprite.localScale.x, 3);
		AssertNoEngineErrors();
	}

	Crate Barrier(string name)
	{
		Crate crate = Woken<Crate>(name, c =>
		{
			c.enemyType = EnemyManager.EnemyType.Barrier;
			c.sprites = new[] { c.gameObject.AddComponent<SpriteRenderer>() };
			c.iceSprite = Child(c.transform, "Ice");
			c.explosion = c.gameObject.AddComponent<Animator>();
		});
		crate.Setup();
		crate.Reset();
		return crate;
	}

	[Fact]
	public void IceCountsOnlyTheBarriersNotSmashedYet()
	{
		Crate smashed = Barrier("Smashed"), standing = Barrier("Standing");
		PlayerControl.currentAbility = ChangeBlurgAbility.HEADSTART;   // smashed without damage
		Call(smashed, "OnTriggerEnter", Obj("Blurg").AddComponent<SphereCollider>());
		Assert.Equal(1, StatisticsManager.roundBarriersSmashed);

		smashed.Freeze();
		standing.Freeze();
		Assert.True(standing.broken);
		Assert.Equal(2, StatisticsManager.roundBarriersSmashed);
		Assert.Equal(2, StatisticsManager.careerBarriersSmashed);
		Assert.Equal(2, StatisticsManager.challengeBarriersSmashed);
		AssertNoEngineErrors();
	}

	[Fact]
	public void LaughAfterTwentyOneKillsCountsFromEachRoundsStart()
	{
		AudioClip laugh = new AudioClip();
		Woken<SoundManager>("SoundManager", s =>
		{
			s.labSource = s.gameObject.AddComponent<AudioSource>();
			s.playingSource = s.gameObject.AddComponent<AudioSource>();
			s.soundSource = s.gameObject.AddComponent<AudioSource>();
			s.fireSource = s.gameObject.AddComponent<AudioSource>();
			s.blurgLaughs = new[] { laugh };
		});
		Frames(1);
		int laughs = 0;
		Action<AudioSource, AudioClip> hear = (source, clip) => { if (clip == laugh) laughs++; };
		AudioSource.heard += hear;
		try
		{
			Transform blurg = Obj("Blurg").transform;
			EventDispatcher<Transform>.Post(blurg, 10);   // breakout
			StatisticsManager.roundScientistsKilled = 21;
			Frames(1);
			Assert.Equal(1, laughs);

			// The round is over (its count cleared) and the next one breaks out.
			StatisticsManager.roundScientistsKilled = 0;
			Frames(1);
			EventDispatcher<Transform>.Post(blurg, 10);
			StatisticsManager.roundScientistsKilled = 21;
			Frames(1);
			Assert.Equal(2, laughs);
		}
		finally
		{
			AudioSource.heard -= hear;
		}
		AssertNoEngineErrors();
	}

	static readonly KeyValuePair<int, int> vacate = new KeyValuePair<int, int>(ChangeBlurgAbility.POSSESSION_VACATE, EventList.ABILITY_STARTED);
	static readonly KeyValuePair<int, int> ended = new KeyValuePair<int, int>(ChangeBlurgAbility.POSSESSION_ABILITY, EventList.ABILITY_ENDED);

	/// <summary>A possession manager (10 s ability), the picked-up creature and a live staff member to possess.</summary>
	PossessionManager Possession(out GameObject player, out GameObject host)
	{
		PossessionManager possession = Obj("PossessionManager").AddComponent<PossessionManager>();
		player = Obj("Blurg");
		player.AddComponent<Rigidbody>().useGravity = false;
		GameObject look = Child(player.transform, "Look");
		look.AddComponent<ChangeBlurgAbility>().trail = look.AddComponent<TrailRenderer>();
		host = Obj("Host", true, 50f, 5f);
		AIBehaviour staff = host.AddComponent<AIBehaviour>();
		staff.rigidbody.isKinematic = true;
		staff.Deploy(host.transform.position, 0f, null);
		Frames(1);
		EventDispatcher<Transform>.Post(player.transform, EventList.BLURG_PICKED_UP);
		return possession;
	}

	[Fact]
	public void PossessionEndsAfterAbilityTimeVacatingTheHostFirst()
	{
		GameObject player, host;
		PossessionManager possession = Possession(out player, out host);
		Rigidbody body = player.GetComponent<Rigidbody>();
		List<KeyValuePair<int, int>> ints = Listen<int>();
		List<KeyValuePair<Transform, int>> transforms = Listen<Transform>();
		int receivers = Receivers(typeof(EventDispatcher<int>));

		body.velocity = new Vector3(10f, -2f, 0f);
		EventDispatcher<Transform>.Post(host.transform, EventList.ENEMY_POSSESSED);
		Assert.False(player.activeSelf);
		Assert.Same(host.transform, possession.possessedTransform);
		host.GetComponent<Rigidbody>().velocity = new Vector3(4f, -6f, 0f);

		// Starting again restarts the timer rather than adding a second one.
		EventDispatcher<int>.Post(ChangeBlurgAbility.POSSESSION_ABILITY, EventList.ABILITY_STARTED);
		Run(1.5f);
		EventDispatcher<int>.Post(ChangeBlurgAbility.POSSESSION_ABILITY, EventList.ABILITY_STARTED);
		Run(9.9f);
		Assert.DoesNotContain(vacate, ints);
		int frames = 0;
		while (!ints.Contains(vacate) && frames < 30)
		{
			Frames(1);
			frames++;
		}
		Assert.InRange(frames, 1, 12);
		Assert.True(ints.IndexOf(vacate) < ints.IndexOf(ended), string.Join(",", ints));
		Assert.Equal(1, ints.Count(e => e.Equals(vacate)));
		Assert.Equal(1, ints.Count(e => e.Equals(ended)));
		// Out of the host: 3 above it, moving with both velocities made upward.
		Assert.Equal(new Vector3(50f, 8f, 0f), player.transform.position);
		Assert.Equal(new Vector3(14f, 8f, 0f), body.velocity);
		// The host's possession listener left with it, from inside the vacate's own post.
		Assert.Equal(receivers, Receivers(typeof(EventDispatcher<int>)));

		Frames(1);
		Assert.True(player.activeSelf);
		Assert.Contains(new KeyValuePair<Transform, int>(player.transform, EventList.ENEMY_VACATED), transforms);
		Run(3f);
		Assert.Equal(1, ints.Count(e => e.Equals(vacate)));
		AssertNoEngineErrors();
	}

	[Fact]
	public void PossessionAbilityUsedWithoutTouchingStaffDoesNotVacateAnEarlierHost()
	{
		GameObject player, host;
		Possession(out player, out host);
		List<KeyValuePair<int, int>> ints = Listen<int>();
		EventDispatcher<int>.Post(ChangeBlurgAbility.POSSESSION_ABILITY, EventList.ABILITY_STARTED);
		EventDispatcher<Transform>.Post(host.transform, EventList.ENEMY_POSSESSED);
		Run(10.5f);
		Assert.Equal(1, ints.Count(e => e.Equals(vacate)));
		Assert.True(player.activeSelf);

		// The host is recycled (parked by the pool); the creature runs on and uses the ability again
		// without touching anyone: when the time is up the ability just ends, the creature stays put.
		host.transform.position = new Vector3(-1000f, -1000f, 0f);
		player.transform.position = new Vector3(300f, 0f, 0f);
		ints.Clear();
		EventDispatcher<int>.Post(ChangeBlurgAbility.POSSESSION_ABILITY, EventList.ABILITY_STARTED);
		Run(10.5f);
		Assert.Equal(1, ints.Count(e => e.Equals(ended)));
		Assert.DoesNotContain(vacate, ints);
		Assert.Equal(new Vector3(300f, 0f, 0f), player.transform.position);
		AssertNoEngineErrors();
	}

	[Fact]
	public void AbilityPopUpAndBulletTimeOnlyForFireMeteoriteAndIce()
	{
		AbilityDisplay display = Woken<AbilityDisplay>("AbilityPopup", d =>
		{
			d.abilitySprite = Child(d.transform, "Icon").AddComponent<UISprite>();
			d.abilityLabel = Child(d.transform, "Name").AddComponent<UILabel>();
			d.tweens = new TweenPosition[0];
			d.fireText = "FIRE!";
			d.iceText = "ICE!";
		});
		Frames(1);
		List<KeyValuePair<float, int>> floats = Listen<float>();
		foreach (int ability in new[] { ChangeBlurgAbility.HEADSTART, ChangeBlurgAbility.POSSESSION_ABILITY, ChangeBlurgAbility.POSSESSION_VACATE })
		{
			EventDispatcher<int>.Post(ability, EventList.ABILITY_STARTED);
		}
		Run(2f);
		Assert.True(string.IsNullOrEmpty(display.abilityLabel.text), display.abilityLabel.text);
		Assert.DoesNotContain(floats, e => e.Value == 21);

		EventDispatcher<int>.Post(ChangeBlurgAbility.ICE_BLOCK_ABILITY, EventList.ABILITY_STARTED);
		Run(2f);
		Assert.Equal("ICE!", display.abilityLabel.text);
		Assert.Contains(floats, e => e.Value == 21);
		AssertNoEngineErrors();
	}
}
