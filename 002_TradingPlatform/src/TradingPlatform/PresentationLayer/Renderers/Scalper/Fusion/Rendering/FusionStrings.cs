namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Rendering
{
    /// <summary>
    /// Keys and texts of the ladder; each value is its own name (the text resources are not shipped).
    /// </summary>
    internal static class FusionStrings
    {
        public static string CloseSymbol() => "CloseSymbol";
        public static string StopLossLabel() => "StopLossLabel";
        public static string TakeProfitLabel() => "TakeProfitLabel";
    }
}
