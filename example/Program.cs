// The host of the game, as the Unity player would be: loads the lobby, then runs the frame loop as the
// commands on standard input ask, one a line (see Commands).
using System;

namespace Example
{
	public static class Program
	{
		public static int Main (string[] args)
		{
			var o = new Options ();
			for (int i = 0; i < args.Length; i++) {
				if (args [i] == "--web") {
					o.Web = true;
					continue;
				}
				string option = args [i];
				string value = ++i < args.Length ? args [i] : null;
				if (value != null && option == "--backbone")
					o.Backbone = value;
				else if (value != null && option == "--graph")
					o.Graph = value;
				else if (value != null && option == "--prefs")
					o.Prefs = value;
				else if (value != null && option == "--applink")
					o.AppLink = value;
				else {
					Console.Error.WriteLine ("usage: Example [--backbone URL] [--graph PATH] [--prefs PATH] [--web] [--applink URL]");
					return 2;
				}
			}

			Scenes.Start (o);
			string line;
			while ((line = Console.ReadLine ()) != null) {
				if (!Commands.Run (line))
					return 0;
			}
			Commands.Quit ();
			return 0;
		}
	}
}
