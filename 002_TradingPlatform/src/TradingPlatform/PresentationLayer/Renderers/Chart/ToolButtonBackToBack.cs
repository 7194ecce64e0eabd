/*
 * A drawing-toolbar button that moves the selected drawing behind the bars by passing true under
 * IsBackgroundKey to UpdateSetting. It shows only while a drawing is selected whose IsBackground
 * is not true. Once that value is true the button hides, and ToolButtonBringToFront, which tests
 * for not false, shows instead.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Draws the selected drawing behind the bars.
    /// </summary>
    internal class ToolButtonBackToBack : ToolButtonWithCommand
    {
        protected override string DefaultImage => "▼";

        protected override string TooltipKey => "ToolButtonBackToBack";

        public override bool IsVisible => this.ToolView?.dataCacheTool != null && this.ToolView.dataCacheTool.IsBackground != true;

        public override void ProcessAction()
        {
            // The check repeats the first half of IsVisible, so a call made with no selected
            // drawing does nothing.
            if (this.ToolView?.dataCacheTool == null)
                return;
            this.UpdateSetting(StringTable.IsBackgroundKey(), true);
        }
    }
}
