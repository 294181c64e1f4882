// Job 19 through the host's own scene, built in this process (the terrain objects' rules are in
// RulesWorld): the lab staff stand in the creature's way out and are back in place for the next round.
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
			Transform world = scene.blurg.parent;
			Scientist[] staff = { world.Find("LabScientist1").GetComponent<Scientist>(), world.Find("LabScientist2").GetComponent<Scientist>() };
			Vector3 place = staff[0].transform.position;
			Assert.True(staff[0].alive && staff[1].alive);

			EngineHost.Run(0.5f);
			commands.Run("tap");
			EngineHost.Run(2f);
			Assert.True(RoundManager.IsPlaying());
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
