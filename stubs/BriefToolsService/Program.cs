// Runs the BriefTools service stand-in at the address of the RemoteServer setting (BriefTools/Server) until Enter
// or end of input. Arguments: the user ids (Westlaw passwords) it knows.
using System;
using System.Threading;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace BriefToolsService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = new Config().IndexServerURL;
            if (string.IsNullOrEmpty(url))
            {
                Console.Error.WriteLine("Set RemoteServer (Product_Settings/BriefTools/Server) to the service address, e.g. http://127.0.0.1:8731/V1/");
                return 1;
            }
            using (var server = new BriefToolsServer(url, args))
            {
                server.Start();
                Console.WriteLine("BriefTools service stand-in at " + url + " for " + string.Join(", ", args));
                if (Console.In.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
