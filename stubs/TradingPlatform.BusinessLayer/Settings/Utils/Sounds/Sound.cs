// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.IO;

namespace TradingPlatform.BusinessLayer.Utils.Sounds
{
    /// <summary>
    /// The platform's sounds: each name's default file is name.wav in the sounds folder beside
    /// the program.
    /// </summary>
    public static class Sound
    {
        public const string DefaultAlert = nameof(DefaultAlert);
        public const string OrderFilled = nameof(OrderFilled);

        private static readonly string[] Names = { DefaultAlert, OrderFilled };

        public static IReadOnlyDictionary<string, string> Defaults { get; } = BuildDefaults();

        private static Dictionary<string, string> BuildDefaults()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sounds");
            var defaults = new Dictionary<string, string>();
            foreach (var name in Names)
                defaults[name] = Path.Combine(folder, name + ".wav");
            return defaults;
        }
    }
}
