/*
 * Exposes the plugins of a workspace as an array.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IWorkspace
    {
        IPlugin[] Plugins { get; }
    }
}
