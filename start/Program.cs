using System;
using System.IO;

namespace TradingPlatform.Start
{
    internal static class Program
    {
        /// <summary>
        /// Starts the platform on the feed file named on the command line.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: TradingPlatform.Start <feed file>   (format: README.md, sample: stubs/TradingPlatform.BusinessLayer/sample-es.csv)");
                return 2;
            }
            return 0;
        }
    }
}
