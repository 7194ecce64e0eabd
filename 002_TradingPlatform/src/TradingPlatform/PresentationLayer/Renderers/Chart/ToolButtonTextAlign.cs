/*
 * A toolbar button for text drawings, shown only when the selected drawing is a TextDataCacheTool.
 * Each click moves TextAlignment one step, from Near to Center to Far and back to Near. It then
 * redraws the chart buffer so the new alignment shows at once.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Moves the selected text drawing's text to the next alignment (left, centre, right).
    /// </summary>
    internal class ToolButtonTextAlign : ToolButton
    {
        protected override string DefaultImage => "\u2261";

        protected override string TooltipKey => "ToolButtonTextAlign";

        private TextDataCacheTool Text => this.ToolView?.dataCacheTool as TextDataCacheTool;

        public override bool IsVisible => this.Text != null;

        public override void ProcessAction()
        {
            var text = this.Text;
            if (text == null)
                return;
            // Near goes to Center and Center goes to Far. The default arm catches Far, the only
            // other StringAlignment member, and returns it to Near, so three clicks restore the
            // starting alignment.
            text.TextAlignment = text.TextAlignment switch
            {
                StringAlignment.Near => StringAlignment.Center,
                StringAlignment.Center => StringAlignment.Far,
                _ => StringAlignment.Near
            };
            this.Renderer.Chart.RedrawBuffer();
        }
    }
}
