using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Snaps the drawings' points to the bars' prices while they are moved (the chart's magnet).
    /// </summary>
    internal class ToolButtonToPoint : ToolButton, IToggleButton
    {
        protected override string DefaultImage => "\u25CE";

        protected override string TooltipKey => "ToolButtonToPoint";

        public bool State => this.Renderer?.Chart?.SnapToCandle ?? false;

        public override void ProcessAction()
        {
            var chart = this.Renderer?.Chart;
            if (chart != null)
                chart.SnapToCandle = !chart.SnapToCandle;
        }
    }
}
