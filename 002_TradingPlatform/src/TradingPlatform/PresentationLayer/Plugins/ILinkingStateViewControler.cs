/*
 * Contract for something that updates its linking view from a state string.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface ILinkingStateViewControler
    {
        void ProcessLinkingView(string state);
    }
}
