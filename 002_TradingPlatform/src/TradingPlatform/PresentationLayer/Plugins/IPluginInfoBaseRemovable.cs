/*
 * Marks a plugin entry that can remove itself through one call.
 */
namespace TradingPlatform.PresentationLayer.Plugins;

public interface IPluginInfoBaseRemovable
{
    void Remove();
}
