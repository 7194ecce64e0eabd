namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// A plugin title that its panel builds from what the panel shows.
    /// </summary>
    public interface IPluginTitle : ICustomPluginTitle
    {
    }
}
