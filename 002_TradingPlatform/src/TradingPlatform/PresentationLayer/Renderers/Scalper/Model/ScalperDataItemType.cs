namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Kind of scalper row.
    /// </summary>
    public enum ScalperDataItemType
    {
        Bid,
        Ask,
        Spread
    }
}
