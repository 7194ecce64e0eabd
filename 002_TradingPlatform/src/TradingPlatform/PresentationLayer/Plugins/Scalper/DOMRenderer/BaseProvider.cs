namespace TradingPlatform.PresentationLayer.Plugins.Scalper.DOMRenderer
{
    /// <summary>
    /// Base of the providers that compute data for the ladder view from the ladder's model.
    /// </summary>
    internal abstract class BaseProvider
    {
    }
}
