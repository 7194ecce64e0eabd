using System.ComponentModel;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Type of scale for <see cref="TradingPlatform.PresentationLayer.Renderers.Chart.ChartRenderer"/>.
    /// </summary>
    public enum ChartCashItemSeriesDataType
    {
        /// <summary>
        /// Absolute scale.
        /// </summary>
        [Description("Absolute")]
        Absolute,

        /// <summary>
        /// Relative scale.
        /// </summary>
        [Description("Relative")]
        Relative,

        /// <summary>
        /// Logarithmic scale.
        /// </summary>
        [Description("Logarithmic")]
        Log
    }
}
