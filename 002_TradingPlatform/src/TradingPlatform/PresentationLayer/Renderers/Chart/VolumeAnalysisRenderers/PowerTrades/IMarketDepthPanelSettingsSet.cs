/*
 * Market depth panel settings: a read-only level count and ask and bid colors, with three separate
 * events for settings, visual settings, and visibility changes.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades
{
    using System;
    using System.Drawing;

    public interface IMarketDepthPanelSettingsSet
    {
        int Level2LevelsCount { get; }

        Color AskColor { get; }

        Color BidColor { get; }

        event Action OnMarketDepthSettingsChanged;
        event Action OnMarketDepthVisualSettingsChanged;
        event Action OnMarketDepthVisibilityChanged;
    }
}
