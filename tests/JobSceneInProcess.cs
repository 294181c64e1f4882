// Jobs through the host's own scene, built in this process. Job 19 (the terrain objects' rules are in
// RulesWorld): the lab staff stand in the creature's way out and are back in place for the next round.
// Job 6: a continue is not lost to a hit while it starts.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection(InProcess.Collection)]
public class JobSceneInProcess : InProcess
{
	[Fact]
	public void Job06_HitAsTheContinueStartsDoesNotEndTheRound()
	{
		Scene scene = Scene.Build();
		try
		{
			EngineHost.Step();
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
		}
		finally
		{
			EngineHost.Shutdown();
		}
	}

	[Fact]
	public void Job19_LabStaffAreSmashedOnTheWayOutAndStandAgainAfterRestart()
	{
		Scene scene = Scene.Build();
		try
		{
			EngineHost.Step();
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
		}
		finally
		{
			EngineHost.Shutdown();
		}
	}
}
