using System;

// Starts the game in the host: `dotnet run --project example -- [--scene NAME] [--data DIR]`, then typed commands.
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = null, data = null;
		// Arguments come in flag/value pairs; an unknown flag or a flag with no value prints usage
		// and exits with 2.
		for (int i = 0; i < args.Length; i += 2)
		{
			if (args[i] == "--scene" && i + 1 < args.Length) scene = args[i + 1];
			else if (args[i] == "--data" && i + 1 < args.Length) data = args[i + 1];
			else { Console.Error.WriteLine("usage: example [--scene NAME] [--data DIR]"); return 2; }
		}
		var host = new Host(data);
		host.Start(scene);
		string line;
		while (!host.Quit && (line = Console.ReadLine()) != null) host.Execute(line);
		// At end of input a quit is still sent, so Player.Quit runs even when the input ends
		// early.
		if (!host.Quit) host.Execute("quit");
		// Exits 0 even when commands were refused.
		return 0;
	}
}
