namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Model
{
    /// <summary>
    /// Names of the trading rules the ladder asks the rules manager about; each value is its own name.
    /// </summary>
    internal static class RuleNames
    {
        public const string ImpliedOrderBook = "ImpliedOrderBook";
        public const string Trading = "Trading";
    }
}
