/*
 * A bold toggle for text drawings: it is visible for a selected TextDataCacheTool and on when that
 * drawing's font is bold. Each click replaces Font with a copy whose style has Bold flipped, then
 * redraws. State reads false when there is no text drawing or no font.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Makes the selected text drawing's font bold, or regular again.
    /// </summary>
    internal class ToolButtonTextFormat : ToolButton, IToggleButton
    {
        protected override string DefaultImage => "B";

        protected override string TooltipKey => "ToolButtonTextFormat";

        private TextDataCacheTool Text => this.ToolView?.dataCacheTool as TextDataCacheTool;

        public override bool IsVisible => this.Text != null;

        public bool State => this.Text?.Font?.Bold ?? false;

        public override void ProcessAction()
        {
            var text = this.Text;
            if (text?.Font == null)
                return;
            // XOR flips only the Bold bit, so other style bits survive. For example, Bold|Italic
            // becomes Italic, and Italic becomes Bold|Italic.
            var style = text.Font.Style ^ FontStyle.Bold;
            // A System.Drawing Font's style cannot be changed in place, so a new Font is built
            // from the old one with the new style.
            text.Font = new Font(text.Font, style);
            this.Renderer.Chart.RedrawBuffer();
        }
    }
}
