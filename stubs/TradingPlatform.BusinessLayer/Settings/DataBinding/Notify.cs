// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Runtime.CompilerServices;

namespace TradingPlatform.BusinessLayer.DataBinding
{
    /// <summary>
    /// The binding names of the common bindable properties: each method gives its own name with a
    /// small first letter ("value" for Value), the form a [Bindable] name takes.
    /// </summary>
    public static class Notify
    {
        public static string Label() => Name();
        public static string Value() => Name();
        public static string Text() => Name();
        public static string Minimum() => Name();
        public static string Maximum() => Name();
        public static string Increment() => Name();
        public static string DecimalPlaces() => Name();
        public static string Dimension() => Name();

        private static string Name([CallerMemberName] string caller = null)
        {
            // Name() is called from the public method, so the caller's name is the property's.
            return char.ToLowerInvariant(caller[0]) + caller.Substring(1);
        }
    }
}
