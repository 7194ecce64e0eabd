/*
 * Tells a plugin created New apart from one marked LoadedFromWrk.
 */
using System.Numerics;

namespace TradingPlatform.PresentationLayer.Plugins;

public enum PluginCreationType
{
    New,
    LoadedFromWrk
}
