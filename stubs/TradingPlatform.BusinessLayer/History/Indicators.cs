// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The indicators that can be created: every public, non-abstract Indicator subclass with a
    /// parameterless constructor in the assemblies loaded in the application, and the built-in ones.
    /// </summary>
    public class Indicators
    {
        public BuiltInIndicators BuiltIn { get; } = new BuiltInIndicators();

        public IndicatorInfo[] All => Scripts<Indicator>().Select(t => new IndicatorInfo(t, ((Indicator)Activator.CreateInstance(t)).Name)).ToArray();

        /// <summary>Raised when a script's code or settings were replaced.</summary>
        public event Action<ScriptInfo, ScriptInfoEventArgs> ScriptUpdated;

        public Indicator CreateIndicator(IndicatorInfo info) => info == null ? null : (Indicator)Activator.CreateInstance(info.Type);

        public Indicator CreateIndicator(string key)
        {
            var type = Scripts<Indicator>().FirstOrDefault(t => t.FullName == key);
            return type == null ? null : (Indicator)Activator.CreateInstance(type);
        }

        /// <summary>Finds an indicator by its name (as older templates stored it).</summary>
        public Indicator CreateIndicator(string name, string vendor, string author, ScriptCreationType creationType) =>
            this.All.Where(i => i.Name == name).Select(this.CreateIndicator).FirstOrDefault();

        internal static IEnumerable<Type> Scripts<T>() => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic)
            .SelectMany(a =>
            {
                try { return a.GetExportedTypes(); }
                catch (Exception) { return Type.EmptyTypes; }
            })
            .Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
    }

    /// <summary>The indicators the platform computes itself.</summary>
    public class BuiltInIndicators
    {
        /// <summary>Average true range: a moving average (maMode) over period bars of each bar's true range.</summary>
        public Indicator ATR(int period, MaMode maMode, IndicatorCalculationType calculationType) => new AverageTrueRange(period, maMode, calculationType);
    }
}
