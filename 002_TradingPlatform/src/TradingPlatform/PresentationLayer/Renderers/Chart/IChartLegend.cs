using System.Drawing;
using TradingPlatform;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{

    /// <summary>
    /// Provides information for showing data legend.
    /// </summary>
    public interface IChartLegend
    {
        /// <summary>
        /// Color for the given data level.
        /// </summary>
        Color GetColor(int level);
        IChartValueFormatter Formatter { get; }
    }
}
