namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Marks a table alert action that keeps working while its panel is hidden, so the panel's
    /// alerts must keep being checked.
    /// </summary>
    public interface IBackgroundAction
    {
    }
}
