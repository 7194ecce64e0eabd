namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// Values of TableCell.LastColoring: above zero the value went up, below zero down, zero none.
    /// </summary>
    public static class ColoringType
    {
        public const int None = 0;
    }
}
