// Jobs through the host's own scene, built in this process. Job 19 (the terrain objects' rules are in
// RulesWorld): the lab staff stand in the creature's way out and are back in place for the next round.
// Job 6: a continue is not lost to a hit while it starts. Job 4: an ability's own time is not cut short
// by the one before. Job 12: a restart returns every staff pool.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection(InProcess.Collection)]
public class JobSceneInProcess : InProcess
{
	/// <summary>Builds the host's scene, steps it once, runs the job on it, then shuts the engine down.</summary>
	static void InScene(System.Action<Scene> job)
	{
		Scene scene = Scene.Build();
		try
		{
			EngineHost.Step();
			job(scene);
		}
		finally
		{
			EngineHost.Shutdown();
		}
	}

	[Fact]
	public void Job06_HitAsTheContinueStartsDoesNotEndTheRound()
	{
		InScene(scene =>
		{
			new Commands(scene).Run("tap");
			EngineHost.Run(6f);
			Assert.True(RoundManager.IsPlaying());

			// Caught by a hit, granted the continue (as its buttons post it), hit again at once.
			EventDispatcher<int>.Post(PlayerControl.health, 29);
			EngineHost.Run(0.5f);
			Assert.False(RoundManager.IsPlaying());
			GUIEventDispatcher<bool>.Post(true, GUIEvent.EndContine);
			EngineHost.Run(0.5f);
			EventDispatcher<int>.Post(PlayerProfile.health, 29);
			EngineHost.Run(4f);
			Assert.True(RoundManager.IsPlaying());
			Assert.Equal(PlayerProfile.health, PlayerControl.health);
			AssertNoEngineErrors();
		});
	}

	[Fact]
	public void Job04_AnAbilityGainedSoonAfterAnEarlyEndRunsItsWholeTime()
	{
		InScene(scene =>
		{
			new Commands(scene).Run("tap");
			EngineHost.Run(3f);
			// Ice, over after 5 s, then ice again a second later: the first one's timer does not end it.
			EventDispatcher<int>.Post(ChangeBlurgAbility.ICE_BLOCK_ABILITY, EventList.ABILITY_STARTED);
			EngineHost.Run(5f);
			EventDispatcher<int>.Post(ChangeBlurgAbility.ICE_BLOCK_ABILITY, EventList.ABILITY_ENDED);
			EngineHost.Run(1f);
			EventDispatcher<int>.Post(ChangeBlurgAbility.ICE_BLOCK_ABILITY, EventList.ABILITY_STARTED);
			EngineHost.Run(8f);
			Assert.Equal(ChangeBlurgAbility.ICE_BLOCK_ABILITY, PlayerControl.currentAbility);
			EngineHost.Run(3f);
			Assert.Equal(ChangeBlurgAbility.REGULAR, PlayerControl.currentAbility);
			AssertNoEngineErrors();
		});
	}

	[Fact]
	public void Job12_RestartReturnsTheRockHazmatsToTheirPool()
	{
		InScene(scene =>
		{
			Commands commands = new Commands(scene);
			EnemyManager enemies = scene.roots.Find(r => r.name == "Managers").transform.Find("EnemyManager").GetComponent<EnemyManager>();
			commands.Run("tap");
			EngineHost.Run(3f);
			Call(enemies, "Spawn", EnemyManager.EnemyType.RockHazmat, new Vector3(scene.blurg.position.x + 150f, -5f, 0f));
			Assert.True((bool)Call(enemies, "IsDeployed", EnemyManager.EnemyType.RockHazmat));

			commands.Run("click DebugEndRound");
			EngineHost.Run(3f);
			commands.Run("click RestartButton");
			EngineHost.Run(4f);
			Assert.True(RoundManager.IsLabScene());
			Assert.False((bool)Call(enemies, "IsDeployed", EnemyManager.EnemyType.RockHazmat));
			Assert.Equal(5, Get<List<AIBehaviour>>(enemies, "inactiveRockHazmats").Count);
			AssertNoEngineErrors();
		});
	}

	[Fact]
	public void Job19_LabStaffAreSmashedOnTheWayOutAndStandAgainAfterRestart()
	{
		InScene(scene =>
		{
			Commands commands = new Commands(scene);
			Transform world = scene.blurg.parent;
			Scientist[] staff = { world.Find("LabScientist1").GetComponent<Scientist>(), world.Find("LabScientist2").GetComponent<Scientist>() };
			Vector3 place = staff[0].transform.position;
			Assert.True(staff[0].alive && staff[1].alive);

			ParticleSystem sparks = world.Find("AlarmBell").Find("Sparks").GetComponent<ParticleSystem>();
			List<bool> sparking = new List<bool>();
			EventDispatcher<Transform>.AddReceiver((t, context) => { if (context == 9 || context == 3) sparking.Add(sparks.isPlaying); });

			EngineHost.Run(0.5f);
			commands.Run("tap");
			EngineHost.Run(2f);
			Assert.True(RoundManager.IsPlaying());
			// the alarm's sparks start at the breakout's context 9 and stop at its context 3
			Assert.Equal(new[] { true, false }, sparking);
			Assert.False(staff[0].alive || staff[1].alive);
			Assert.True(RoundManager.enemiesKilled >= 2);

			commands.Run("click DebugEndRound");
			EngineHost.Run(3f);
			commands.Run("click RestartButton");
			EngineHost.Run(1f);
			Assert.True(RoundManager.IsLabScene());
			Assert.True(staff[0].alive && staff[1].alive);
			Assert.Equal(place, staff[0].transform.position);
			AssertNoEngineErrors();
		});
	}
}
