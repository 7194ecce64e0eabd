namespace TradingPlatform.PresentationLayer.Renderers.Scalper
{
    /// <summary>
    /// Names of the ladder's settings groups (general, Level 2, rendering); each value is its own
    /// name.
    /// </summary>
    internal static class sett
    {
        internal static class g_ml0
        {
            public const string General = "General";

            public const string Level2 = "Level2";

            public const string Rendering = "Rendering";
        }
    }
}
