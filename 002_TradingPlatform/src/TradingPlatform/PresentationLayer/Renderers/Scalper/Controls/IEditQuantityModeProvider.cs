namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Tells whether the ladder is in the mode where clicks edit the order quantity.
    /// </summary>
    internal interface IEditQuantityModeProvider
    {
        bool InEditQuantityMode { get; }
    }
}
