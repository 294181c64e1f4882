// GameOverInfoLabel: each kind of label ignores posts other than its own round-over post (contexts
// 51..55); the formats are the round-over job's. Round-over and restart listeners (GameOverInfoLabel,
// GameOverGrace, ResetChaseCamera, IdleControls) leave the dispatchers with their objects.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection(InProcess.Collection)]
public class RulesGameOver : InProcess
{
	[Fact]
	public void LabelsIgnoreOtherContexts()
	{
		GameOverInfoLabel.InfoType[] types =
		{
			GameOverInfoLabel.InfoType.GameOver_Info_Time, GameOverInfoLabel.InfoType.GameOver_Info_Distance, GameOverInfoLabel.InfoType.GameOver_Info_Kills,
			GameOverInfoLabel.InfoType.GameOver_Info_Currency, GameOverInfoLabel.InfoType.GameOver_Info_Timestamp
		};
		UILabel[] all = new UILabel[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			all[i] = Woken<GameOverInfoLabel>(types[i].ToString(), l => l.infoType = types[i]).GetComponent<UILabel>();
			all[i].text = "-";
		}

		// Other contexts, and the timestamp's context on the int channel, change nothing.
		EventDispatcher<int>.Post(999, EventList.ROUND_OVER);
		EventDispatcher<int>.Post(999, EventList.ROUND_OVER_POST_TIMESTAMP);
		EventDispatcher<string>.Post("209901010000", EventList.ROUND_OVER_POST_TIME);
		Assert.All(all, l => Assert.Equal("-", l.text));
		AssertNoEngineErrors();
	}

	[Fact]
	public void ListenersLeaveWithTheirObjects()
	{
		Type[] dispatchers = { typeof(EventDispatcher<int>), typeof(GUIEventDispatcher<int>), typeof(GUIEventDispatcher<bool>) };
		int[] before = dispatchers.Select(Receivers).ToArray();
		GameObject idle = Obj("Blurg");
		idle.AddComponent<Rigidbody>();
		idle.AddComponent<IdleControls>();
		GameObject[] objects =
		{
			Woken<GameOverInfoLabel>("Distance", l => l.infoType = GameOverInfoLabel.InfoType.GameOver_Info_Distance).gameObject,
			Obj("Grace").AddComponent<GameOverGrace>().gameObject, Obj("Camera").AddComponent<ResetChaseCamera>().gameObject, idle
		};
		Frames(1);
		Assert.NotEqual(before, dispatchers.Select(Receivers).ToArray());
		foreach (GameObject g in objects) UnityEngine.Object.Destroy(g);
		Frames(1);
		Assert.Equal(before, dispatchers.Select(Receivers).ToArray());
		AssertNoEngineErrors();
	}
}
