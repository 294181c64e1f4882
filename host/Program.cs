// The start: does Unity's part for the game in src/ and no more. It builds the one game scene in code
// (Scene.cs), runs the player loop at 60 frames a second and turns typed commands into touches, clicks,
// keys and app events. Usage: Host [--data DIR] [--seed N] [COMMAND_FILE]; commands come one a line from
// the file or from standard input (see Commands.cs or type "help").
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = "data";
		int seed = 1;
		string file = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
			else file = args[i];
		}
		EngineHost.Init(Path.GetFullPath(data), seed, RuntimePlatform.Android);
		Scene scene = Scene.Build();
		EngineHost.Step();
		TextReader input = file != null ? File.OpenText(file) : Console.In;
		Commands commands = new Commands(scene);
		string line;
		while (!EngineHost.quitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (!commands.Run(line)) break;
		}
		EngineHost.Shutdown();
		return 0;
	}
}
