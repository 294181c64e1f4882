/*
 * Reads one typed line at a time through Run and turns it into engine actions. Touches and key
 * presses go straight to the play area or to EngineHost. The click and show commands walk
 * EngineHost.SceneObjects and filter them by activity, collider state and position against the UI
 * root held in the Scene. The constructor subscribes to AudioSource.heard, so every effect sound
 * played between two show commands is counted, printed by the next show and then cleared. Run
 * returns false only for quit, which ends the session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The typed commands: tap, hold, release, click NAME, key NAME, run SECONDS, background, foreground,
/// answer TEXT, show, quit. Touches go to the play area as NGUI would send them; clicks go only to an
/// active object on screen whose collider is enabled and not covered by another collider in front.
/// </summary>
public class Commands
{
	readonly Scene scene;
	/// <summary>
	/// Play count for each clip name since the last show. heardOrder keeps the names in the order
	/// they were first heard, because the dictionary has no order to print by.
	/// </summary>
	readonly Dictionary<string, int> heard = new Dictionary<string, int>();
	readonly List<string> heardOrder = new List<string>();

	public Commands(Scene scene)
	{
		this.scene = scene;
		AudioSource.heard += (source, clip) =>
		{
			// Both music sources and null clips are skipped, so only effects are counted. Counts
			// are keyed by clip name, so two clips with the same name share one count.
			if (source == scene.labMusic || source == scene.roundMusic || clip == null) return;
			if (!heard.ContainsKey(clip.name))
			{
				heard[clip.name] = 0;
				heardOrder.Add(clip.name);
			}
			// Example: "hit" played three times between two shows is printed as "hit x3".
			heard[clip.name]++;
		};
	}

	/// <summary>Runs one command; false ends the session.</summary>
	public bool Run(string line)
	{
		// Splits at the first space only, so "click Restart Button" gives the word "click" and the
		// argument "Restart Button". The word is matched without regard to case, but the argument
		// keeps its case. An empty line reaches the help text.
		string[] parts = line.Split(new char[] { ' ' }, 2);
		string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
		switch (parts[0].ToLowerInvariant())
		{
			case "tap":
				// Same order as an NGUI touch: press down, click, press up, all in one call with
				// no engine step between them.
				scene.playArea.SendMessage("OnPress", true);
				scene.playArea.SendMessage("OnClick");
				scene.playArea.SendMessage("OnPress", false);
				break;
			// hold and release are separate commands so that run commands between them keep the
			// press down for that many seconds.
			case "hold":
				scene.playArea.SendMessage("OnPress", true);
				break;
			case "release":
				scene.playArea.SendMessage("OnPress", false);
				break;
			case "click":
				Click(argument);
				break;
			case "key":
				Key(argument);
				break;
			case "run":
				float seconds;
				// Parsed with the invariant culture, so "0.5" is accepted and "0,5" gets the
				// message.
				if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) EngineHost.Run(seconds);
				else Console.WriteLine("run needs a number of seconds");
				break;
			case "background":
				EngineHost.SendToAll("OnApplicationPause", true);
				break;
			case "foreground":
				EngineHost.SendToAll("OnApplicationPause", false);
				break;
			case "answer":
				if (EtceteraAndroid.pendingAlert == null) Console.WriteLine("no alert is waiting for an answer");
				else EtceteraAndroid.answerAlert(argument);
				break;
			case "show":
				Show();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("commands: tap, hold, release, click NAME, key NAME, run SECONDS, background, foreground, answer TEXT, show, quit");
				break;
		}
		return true;
	}

	void Click(string name)
	{
		// Takes the first object whose name matches exactly and that passes every test; later
		// objects with the same name are tried only when earlier ones fail. OnClick is sent
		// whether or not Clickable would list the object.
		foreach (GameObject g in EngineHost.SceneObjects)
		{
			if (g.name != name || !g.activeInHierarchy) continue;
			Collider c = g.GetComponent<Collider>();
			if (c == null || !c.enabled || !OnScreen(g.transform)) continue;
			// NGUI's UI camera touches the front-most collider: none may lie between the button and the camera.
			if (Physics.Raycast(g.transform.position, new Vector3(0f, 0f, -1f), float.MaxValue, 1 << Scene.UILayer)) continue;
			g.SendMessage("OnClick");
			return;
		}
		Console.WriteLine("nothing to click called " + name);
	}

	static void Key(string name)
	{
		KeyCode key;
		// Names are parsed without regard to case, so "space" and "Space" both give KeyCode.Space.
		if (!Enum.TryParse(name, true, out key))
		{
			Console.WriteLine("no key called " + name);
			return;
		}
		// Press and release each get their own engine step, so the game sees the key held for one
		// frame and released in the next.
		EngineHost.PressKey(key);
		EngineHost.Step();
		EngineHost.ReleaseKey(key);
		EngineHost.Step();
	}

	bool OnScreen(Transform t)
	{
		// Objects outside the UI root always count as on screen. A UI object counts when its
		// offset from the root lies within both half sizes; an object 700 units right of the root
		// fails because 700 > 640.
		if (!IsUI(t)) return true;
		Vector3 p = t.position - scene.uiRoot.position;
		return Math.Abs(p.x) <= Scene.ScreenHalfWidth && Math.Abs(p.y) <= Scene.ScreenHalfHeight;
	}

	bool InView(Vector3 world)
	{
		// Used for world TextMesh text: a point counts when the main camera projects it inside its
		// pixel rectangle, edges included.
		Vector3 p = scene.mainCamera.WorldToScreenPoint(world);
		return p.x >= 0f && p.x <= scene.mainCamera.pixelWidth && p.y >= 0f && p.y <= scene.mainCamera.pixelHeight;
	}

	bool IsUI(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			if (t == scene.uiRoot) return true;
		}
		return false;
	}

	static string Panel(Transform t, Transform root)
	{
		while (t.parent != null && t.parent != root) t = t.parent;
		return t.name;
	}

	static bool Clickable(GameObject g)
	{
		// The first MonoBehaviour that settles the answer wins. An OnClickAction marked
		// disableWhenPlaying hides the object while a round is played. Otherwise any component
		// whose type has an OnClick instance method, public or not, makes the object clickable.
		foreach (Component c in g.GetComponents<Component>())
		{
			if (!(c is MonoBehaviour)) continue;
			OnClickAction action = c as OnClickAction;
			if (action != null && action.disableWhenPlaying && RoundManager.IsPlaying()) return false;
			if (c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null) return true;
		}
		return false;
	}

	/// <summary>What the screen shows: labels, buttons that can be clicked now, then the game's state.</summary>
	void Show()
	{
		StringBuilder text = new StringBuilder();
		List<string> buttons = new List<string>();
		List<string> hints = new List<string>();
		foreach (GameObject g in EngineHost.SceneObjects)
		{
			if (!g.activeInHierarchy || !OnScreen(g.transform)) continue;
			UILabel label = g.GetComponent<UILabel>();
			if (label != null && label.enabled && label.alpha > 0f && label.text.Length > 0)
			{
				text.Append("  ").Append(Panel(g.transform, scene.uiRoot)).Append('/').Append(g.name).Append(": ").Append(label.text.Replace("\n", " ")).Append('\n');
			}
			TextMesh mesh = g.GetComponent<TextMesh>();
			if (mesh != null && InView(g.transform.position)) text.Append("  (lab wall) ").Append(g.name).Append(": ").Append(mesh.text).Append('\n');
			Collider c = g.GetComponent<Collider>();
			// The play area is left out; tap, hold and release reach it.
			if (c != null && c.enabled && IsUI(g.transform) && g != scene.playArea && Clickable(g))
			{
				UICheckbox box = g.GetComponent<UICheckbox>();
				buttons.Add(box == null ? g.name : g.name + (box.isChecked ? "[x]" : "[ ]"));
			}
			if (g.name.StartsWith("Hint") && IsUI(g.transform)) hints.Add(g.name);
		}
		Console.Write(text.ToString());
		Console.WriteLine("buttons: " + string.Join(", ", buttons));
		if (hints.Count > 0) Console.WriteLine("hints: " + string.Join(", ", hints));
		// Checks run in this order, so playing takes precedence. "caught" is what remains when
		// none of the checks holds.
		string state = RoundManager.IsPlaying() ? "playing" : RoundManager.IsRoundOver() ? "round over" : RoundManager.IsLabScene() ? "lab" : "caught";
		if (Time.timeScale == 0f) state += ", paused";
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
			"state: {0} | health {1}/{2} (bar {3:0}) | ability {4} | food {5} (+{6} this round) | distance {7} m | best {8} m | speed {9:0}",
			state, PlayerControl.health, PlayerProfile.health, scene.healthBar.localScale.x, AbilityName(PlayerControl.currentAbility),
			PlayerProfile.GetMainCurrency(), RoundManager.currencyCollected, Mathf.CeilToInt(RoundManager.metres * RoundManager.metresScale),
			Mathf.CeilToInt(GamePrefs.GetInt(StatisticsManager.BEST_DISTANCE_KEY) * RoundManager.metresScale), MovementForceAdjust.currentSpeed));
		// Lab music is reported when both are playing; "(muted)" is added when a playing source is
		// muted.
		string music = scene.labMusic.isPlaying ? "lab" : scene.roundMusic.isPlaying ? "round" : "none";
		if ((scene.labMusic.isPlaying && scene.labMusic.mute) || (scene.roundMusic.isPlaying && scene.roundMusic.mute)) music += " (muted)";
		List<string> sounds = new List<string>();
		// Sounds print in first-heard order. Clearing afterwards means each show reports only the
		// sounds since the previous show.
		foreach (string name in heardOrder) sounds.Add(heard[name] > 1 ? name + " x" + heard[name] : name);
		Console.WriteLine("music: " + music + " | sounds: " + (sounds.Count == 0 ? "none" : string.Join(", ", sounds)));
		heard.Clear();
		heardOrder.Clear();
	}

	static string AbilityName(int ability)
	{
		switch (ability)
		{
			case ChangeBlurgAbility.STARTING: return "starting";
			case ChangeBlurgAbility.REGULAR: return "regular";
			case ChangeBlurgAbility.ROCK_SMASH: return "meteorite";
			case ChangeBlurgAbility.FIRE_ABILITY: return "fire";
			case ChangeBlurgAbility.ICE_BLOCK_ABILITY: return "ice";
			case ChangeBlurgAbility.POSSESSION_ABILITY: return "possession";
			case ChangeBlurgAbility.HEADSTART: return "head start";
			// An ability number not listed above prints as the bare number.
			default: return ability.ToString(CultureInfo.InvariantCulture);
		}
	}
}
