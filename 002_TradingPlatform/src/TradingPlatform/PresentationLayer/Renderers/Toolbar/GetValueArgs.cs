namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    /// <summary>
    /// The other name a bound value change is announced under: Empty (an empty property name)
    /// tells the bindings that every value of the item may have changed.
    /// </summary>
    public static class GetValueArgs
    {
        public static readonly string Empty = string.Empty;
    }
}
