using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host: builds the scene, runs frames and passes on the commands read from standard input,
/// one a line: tap NAME, back, wait SECONDS, pause, resume, quit.
/// </summary>
public static class Program
{
	public static void Main() {
		GameWorld.Build();
		// The first second: Start, and the ads that load at start.
		Engine.Run(1);
		Console.WriteLine(GameWorld.Status());
		string line;
		while((line = Console.ReadLine()) != null) {
			var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0)
				continue;
			switch(words[0]) {
			case "tap":
				if(words.Length < 2 || !GameWorld.Tap(words[1]))
					Console.WriteLine("no active button " + (words.Length < 2 ? "named" : words[1]));
				Engine.Frame();
				break;
			case "back":
				Engine.PressBack();
				Engine.Frame();
				break;
			case "wait":
				float seconds;
				if(words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
					Console.WriteLine("wait takes seconds");
					continue;
				}
				Engine.Run(seconds);
				break;
			case "pause":
				Engine.SendPause(true);
				Engine.Frame();
				break;
			case "resume":
				Engine.SendPause(false);
				Engine.Frame();
				break;
			case "quit":
				Engine.SendQuit();
				Console.WriteLine(GameWorld.Status());
				return;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				continue;
			}
			Console.WriteLine(GameWorld.Status());
		}
	}
}
