/*
 * Renderer contract that adds a Resize event to theme change handling.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers
{
    public interface IRenderer : IThemeChanged
    {
        event Action Resize;
    }
}
