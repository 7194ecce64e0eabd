using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A line between two points that shows the measured range (bars, time, price, volume)
    /// between them, as the chart's measuring drag does.
    /// </summary>
    public class InfoLineDataCacheTool : DataCacheTool
    {
        public override DrawingType Type => DrawingType.InfoLine;

        /// <summary>
        /// Draws the measured figures of the line's two points.
        /// </summary>
        internal ChartMouseDragging.ChartWithMouseDraggingRenderer Renderer { get; private set; } = new ChartMouseDragging.ChartWithMouseDraggingRenderer(null);

        public InfoLineDataCacheTool()
        {
            InitPoints(2);
        }

        /// <summary>
        /// The renderer of the figures takes the theme's colours and brushes with the tool.
        /// </summary>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            this.Renderer?.ThemeChanged(applyToTable);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;

        public override void Dispose()
        {
            this.Renderer?.Dispose();
            base.Dispose();
        }
    }
}
