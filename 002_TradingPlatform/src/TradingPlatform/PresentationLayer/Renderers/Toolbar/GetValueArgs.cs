namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    /// <summary>
    /// Arguments of a bound value change that carries none.
    /// </summary>
    public static class GetValueArgs
    {
        public static readonly object[] Empty = new object[0];
    }
}
