// Stand-in for the game's own server (the backbone): starts BackboneServer on loopback.
// Usage: Backbone --port 5080 [--data path/to/data.json]
using System;
using System.Threading;

static class Program
{
	public static void Main (string[] args)
	{
		int port = 5080;
		string data = null;
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args [i] == "--port")
				port = int.Parse (args [i + 1]);
			if (args [i] == "--data")
				data = args [i + 1];
		}
		var server = new BackboneServer (data);
		server.Start (port);
		Console.WriteLine ("[backbone] listening on " + server.Url);
		Thread.Sleep (Timeout.Infinite);
	}
}
