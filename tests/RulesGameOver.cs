// GameOverInfoLabel: each kind of label formats its own round-over post (contexts 51..55) and ignores
// the others.
using UnityEngine;
using Xunit;

[Collection(InProcess.Collection)]
public class RulesGameOver : InProcess
{
	UILabel Label(GameOverInfoLabel.InfoType type, string text, string unit)
	{
		return Woken<GameOverInfoLabel>(type.ToString(), l =>
		{
			l.infoType = type;
			l.text = text;
			l.unit = unit;
		}).GetComponent<UILabel>();
	}

	[Fact]
	public void EachLabelFormatsOnlyItsOwnRoundOverPost()
	{
		UILabel time = Label(GameOverInfoLabel.InfoType.GameOver_Info_Time, "Time", "s");
		UILabel distance = Label(GameOverInfoLabel.InfoType.GameOver_Info_Distance, "Distance", "m");
		UILabel kills = Label(GameOverInfoLabel.InfoType.GameOver_Info_Kills, "Kills", "staff");
		UILabel food = Label(GameOverInfoLabel.InfoType.GameOver_Info_Currency, "Food", "cupcakes");
		UILabel stamp = Label(GameOverInfoLabel.InfoType.GameOver_Info_Timestamp, "When", "");
		UILabel[] all = { time, distance, kills, food, stamp };
		foreach (UILabel l in all) l.text = "-";

		EventDispatcher<int>.Post(125, EventList.ROUND_OVER_POST_TIME);
		Assert.Equal(new[] { "Time 02:05", "-", "-", "-", "-" }, Texts(all));

		EventDispatcher<int>.Post(340, EventList.ROUND_OVER_POST_DISTANCE);
		Assert.Equal(new[] { "Time 02:05", "Distance 340 m", "-", "-", "-" }, Texts(all));

		EventDispatcher<int>.Post(7, EventList.ROUND_OVER_POST_KILLS);
		Assert.Equal(new[] { "Time 02:05", "Distance 340 m", "Kills 7 staff", "-", "-" }, Texts(all));

		EventDispatcher<int>.Post(42, EventList.ROUND_OVER_POST_CURRENCY);
		Assert.Equal(new[] { "Time 02:05", "Distance 340 m", "Kills 7 staff", "Food 42 cupcakes", "-" }, Texts(all));

		EventDispatcher<string>.Post("201412141830", EventList.ROUND_OVER_POST_TIMESTAMP);
		Assert.Equal("2014/12/14\n18:30", stamp.text);

		// Other contexts, and the timestamp's context on the int channel, change nothing.
		string[] before = Texts(all);
		EventDispatcher<int>.Post(999, EventList.ROUND_OVER);
		EventDispatcher<int>.Post(999, EventList.ROUND_OVER_POST_TIMESTAMP);
		EventDispatcher<string>.Post("209901010000", EventList.ROUND_OVER_POST_TIME);
		Assert.Equal(before, Texts(all));
		AssertNoEngineErrors();
	}

	static string[] Texts(UILabel[] labels)
	{
		string[] texts = new string[labels.Length];
		for (int i = 0; i < labels.Length; i++) texts[i] = labels[i].text;
		return texts;
	}
}
