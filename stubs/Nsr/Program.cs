// Stand-in for the Sony NSR recorder: starts the loopback server and sends each alarm line typed on
// standard input to the open alarm streams.
using System;
using System.Linq;
using System.Threading;

namespace Nsr
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 4)
			{
				Console.Error.WriteLine("usage: Nsr.exe <address> <port> <user> <password> [<number>:<name>:<type> ...]");
				return 2;
			}
			NsrRecorder recorder = new NsrRecorder(args[0], int.Parse(args[1]), args[2], args[3], args.Skip(4));
			recorder.Start();
			Console.WriteLine("NSR stand-in on {0}:{1} with {2} cameras; type alarm lines", args[0], recorder.Port, args.Length - 4);
			for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
			{
				if (line.Trim().Length > 0)
				{
					recorder.SendAlarm(line.Trim());
				}
			}
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
