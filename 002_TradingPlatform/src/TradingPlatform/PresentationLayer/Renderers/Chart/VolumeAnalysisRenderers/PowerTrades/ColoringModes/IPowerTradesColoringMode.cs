/*
 * Power trades coloring mode: Mode reports its PowerTradesColoringMode value, GetStyle gives a
 * named Pen and Brush pair for an area, and the interface also takes on ICustomizable and
 * IThemeChanged.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades.ColoringModes
{
    using System.Drawing;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;
    using TradingPlatform.PresentationLayer.Plugins;

    public interface IPowerTradesColoringMode : ICustomizable, IThemeChanged
    {
        PowerTradesColoringMode Mode { get; }

        (Pen Pen, Brush Brush) GetStyle(PowerTradesArea area);
    }
}
