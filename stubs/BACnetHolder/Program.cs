// Stand-in for the BACnet holder process (driver): the start of the program.
using System;
using System.Threading;

namespace BACnetHolder
{
	static class Program
	{
		/// <summary>
		/// BACnetHolder.exe [tcp://127.0.0.1:port | port]; without an argument it listens where the
		/// setting TELDETOR_HOLDER_URI (environment variable or appSetting) points, as ServicePoints do.
		/// </summary>
		static int Main(string[] args)
		{
			Uri uri;
			int port;
			if (args.Length == 0)
				uri = TeldeTor.ServicePoint.DefaultUri;
			else if (int.TryParse(args[0], out port))
				uri = new Uri("tcp://127.0.0.1:" + port);
			else
				uri = new Uri(args[0]);

			using (var holder = new Holder(uri)) {
				holder.Start();
				Console.WriteLine("BACnetHolder listening on tcp://{0}:{1}", uri.Host, holder.Port);
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
