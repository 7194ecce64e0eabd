/*
 * Holds the caption and fill brush for one chart legend entry as plain public fields, with no
 * logic of its own.
 */
namespace ChartStatistics
{
    #region

    using System.Drawing;
    using Color = System.Drawing.Color;

    using Region = System.Drawing.Region;
    using Pen = System.Drawing.Pen;
    using Brush = System.Drawing.Brush;
    using Font = System.Drawing.Font;
    using Size = System.Drawing.Size;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Renderers.Chart;

    #endregion

    class LegendItem
    {
        public string Text; // легенда
        /// <summary>
        /// Nothing here creates or disposes this brush, so whoever assigns it owns its lifetime.
        /// </summary>
        public Brush FillBrush; //  кисть для заливки
    }
}
