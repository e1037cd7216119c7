// The start: dotnet run --project examples/Player -- --data DIR [--script FILE] [--seed N] [--scene NAME] [--screen WxH]
using System;
using System.IO;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = null, script = null, scene = "Loading";
			int? seed = null;
			int width = 1920, height = 1080;
			// Options are read as flag and value pairs, so a trailing flag without a value is
			// ignored: for "--data d --seed", i = 0 reads --data, then 3 < 3 fails and --seed is
			// never seen.
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--data": data = args[i + 1]; break;
					case "--script": script = args[i + 1]; break;
					case "--seed": seed = int.Parse(args[i + 1]); break;
					case "--scene": scene = args[i + 1]; break;
					case "--screen":
						string[] wh = args[i + 1].Split('x');
						// "1280x720" splits into "1280" and "720"; a value without an 'x' leaves
						// no second part and wh[1] throws.
						width = int.Parse(wh[0]); height = int.Parse(wh[1]);
						break;
					// An unknown flag ends the run with exit code 2 before any session is built.
					default: Console.Error.WriteLine("Unknown option " + args[i]); return 2;
				}
			}
			if (data == null)
			{
				Console.Error.WriteLine("usage: Player --data DIR [--script FILE] [--seed N] [--scene NAME] [--screen WxH]");
				return 2;
			}
			var session = new Session(data, scene, seed, width, height, Console.Out);
			// Without --script the session reads its commands from standard input.
			using (TextReader reader = script != null ? new StreamReader(script) : Console.In)
				session.Run(reader);
			return 0;
		}
	}
}
