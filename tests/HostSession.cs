using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Runs the host (Host.dll) as a separate process, because the game's dispatchers are static: one
/// session, one process. Commands go through a temp file; stdout comes back with small parsers for
/// the 'show' blocks.
/// </summary>
public sealed class HostSession
{
	public string Output { get; private set; }
	public string Errors { get; private set; }
	public string Data { get; private set; }
	/// <summary>One entry per 'show': its lines, up to and including the "music:" line.</summary>
	public List<string[]> Shows { get; } = new List<string[]>();

	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "ha-data-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static HostSession Run(string data, int seed, params string[] commands)
	{
		data = data ?? NewDataDir();
		string file = Path.Combine(Path.GetTempPath(), "ha-cmd-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllLines(file, commands);
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--data", data, "--seed", seed.ToString(), file }) start.ArgumentList.Add(a);
		try
		{
			using (Process p = Process.Start(start))
			{
				var output = p.StandardOutput.ReadToEndAsync();
				var errors = p.StandardError.ReadToEndAsync();
				if (!p.WaitForExit(60000))
				{
					p.Kill(true);
					throw new TimeoutException("host session did not end within 60 s:\n" + string.Join("\n", commands));
				}
				p.WaitForExit();
				HostSession s = new HostSession { Output = output.Result.Replace("\r", ""), Errors = errors.Result, Data = data };
				s.SplitShows();
				return s;
			}
		}
		finally { File.Delete(file); }
	}

	public static HostSession Run(params string[] commands) { return Run(null, 1, commands); }

	void SplitShows()
	{
		List<string> block = null;
		foreach (string line in Output.Split('\n'))
		{
			if (line == "> show") { block = new List<string>(); continue; }
			if (block == null) continue;
			block.Add(line);
			if (line.StartsWith("music: ")) { Shows.Add(block.ToArray()); block = null; }
		}
	}

	/// <summary>Lines printed in answer to the n-th (0-based) occurrence of the command, up to the next command.</summary>
	public string[] Printed(string command, int occurrence = 0)
	{
		string[] lines = Output.Split('\n');
		int seen = -1;
		for (int i = 0; i < lines.Length; i++)
		{
			if (lines[i] != "> " + command || ++seen != occurrence) continue;
			return lines.Skip(i + 1).TakeWhile(l => !l.StartsWith("> ")).Where(l => l.Length > 0).ToArray();
		}
		throw new InvalidOperationException("command not echoed: " + command + " #" + occurrence);
	}

	// ---- parsing one 'show' block ----

	/// <summary>Text of the label line "  Panel/Name: text", or null.</summary>
	public static string Label(string[] show, string panelAndName)
	{
		string prefix = "  " + panelAndName + ": ";
		string line = show.FirstOrDefault(l => l.StartsWith(prefix));
		return line == null ? null : line.Substring(prefix.Length);
	}

	public static string[] Buttons(string[] show)
	{
		string line = show.First(l => l.StartsWith("buttons: "));
		return line.Substring(9).Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
	}

	public static string StateLine(string[] show) { return show.First(l => l.StartsWith("state: ")); }

	/// <summary>"playing", "lab", "round over", "caught", optionally followed by ", paused".</summary>
	public static string State(string[] show) { string s = StateLine(show); return s.Substring(7, s.IndexOf(" |") - 7); }

	/// <summary>An integer from the state line, e.g. Num(b, @"distance (\d+) m").</summary>
	public static int Num(string[] show, string pattern, int group = 1)
	{
		Match m = Regex.Match(StateLine(show), pattern);
		if (!m.Success) throw new InvalidOperationException("no " + pattern + " in " + StateLine(show));
		return int.Parse(m.Groups[group].Value);
	}

	public static int Distance(string[] show) { return Num(show, @"distance (\d+) m"); }
	public static int Health(string[] show) { return Num(show, @"health (\d+)/"); }
	public static int MaxHealth(string[] show) { return Num(show, @"health \d+/(\d+)"); }
	public static int Bar(string[] show) { return Num(show, @"\(bar (\d+)\)"); }
	public static int Food(string[] show) { return Num(show, @"food (\d+) \("); }
	public static int RoundFood(string[] show) { return Num(show, @"\(\+(\d+) this round\)"); }
	public static int Best(string[] show) { return Num(show, @"best (\d+) m"); }
	public static int Speed(string[] show) { return Num(show, @"speed (\d+)"); }
	public static string Ability(string[] show) { return Regex.Match(StateLine(show), @"ability ([a-z ]+) \|").Groups[1].Value; }
	public static string Music(string[] show) { string m = show.Last(); return m.Substring(7, m.IndexOf(" |") - 7); }

	/// <summary>Names of the sounds heard since the previous show ("hit x3" gives "hit").</summary>
	public static string[] Sounds(string[] show)
	{
		string m = show.Last();
		string list = m.Substring(m.IndexOf("sounds: ") + 8);
		return list == "none" ? new string[0] : list.Split(new[] { ", " }, StringSplitOptions.None).Select(s => Regex.Replace(s, @" x\d+$", "")).ToArray();
	}

	/// <summary>Seconds of a "mm:ss" text.</summary>
	public static int Seconds(string mmss)
	{
		Match m = Regex.Match(mmss, @"^(\d\d):(\d\d)$");
		if (!m.Success) throw new FormatException("not mm:ss: " + mmss);
		return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value);
	}
}
