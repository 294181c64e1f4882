// GameOverInfoLabel: each kind of label ignores posts other than its own round-over post (contexts
// 51..55); the formats are the round-over job's.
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
}
