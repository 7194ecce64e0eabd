using System;
using System.IO;

namespace TradingPlatform.Start
{
    internal static partial class Program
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
            Run(Path.GetFullPath(args[0]));
            return 0;
        }

        /// <summary>
        /// The start proper (Host.cs), built once the platform's files it calls are in the build.
        /// </summary>
        static partial void Run(string feedPath);
    }
}
