// The example host: starts the engine stand-in and the game, then plays the commands read from standard input.
using System;

public static class Program {
	public static int Main(string[] args) {
		string dataDir = null;
		for (int i = 0; i < args.Length - 1; i++) {
			if (args[i] == "--data") dataDir = args[i + 1];
		}
		Host.Start(dataDir);
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (!Host.Command(line)) break;
		}
		Host.Stop();
		return 0;
	}
}
