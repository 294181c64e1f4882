// Job 19 through the host's own scene, built in this process (the terrain objects' rules are in
// RulesWorld): the lab staff stand in the creature's way out and are back in place for the next round.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection(InProcess.Collection)]
public class JobSceneInProcess : InProcess
{
	[Fact]
	public void Job19_LabStaffAreSmashedOnTheWayOutAndStandAgainAfterRestart()
	{
		Scene scene = Scene.Build();
		try
		{
			EngineHost.Step();
			Commands commands = new Commands(scene);
			Scientist[] staff = { GameObject.Find("LabScientist1").GetComponent<Scientist>(), GameObject.Find("LabScientist2").GetComponent<Scientist>() };
			Vector3 place = staff[0].transform.position;
			Assert.True(staff[0].alive && staff[1].alive);

			ParticleSystem sparks = GameObject.Find("AlarmBell").GetComponentInChildren<ParticleSystem>();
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
