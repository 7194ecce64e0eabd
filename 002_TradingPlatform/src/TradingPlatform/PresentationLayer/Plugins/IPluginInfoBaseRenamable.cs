/*
 * Marks a plugin entry as renamable; Rename receives an update action from the caller.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins;

public interface IPluginInfoBaseRenamable
{
    void Rename(Action updateAction);
}
