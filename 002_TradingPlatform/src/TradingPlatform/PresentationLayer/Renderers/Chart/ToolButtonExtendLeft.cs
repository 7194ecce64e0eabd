using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Extends the selected drawing to the left (its left ray), or stops extending it.
    /// </summary>
    internal class ToolButtonExtendLeft : ToolButtonWithCommand, IToggleButton
    {
        protected override string DefaultImage => "←";

        protected override string TooltipKey => "ToolButtonExtendLeft";

        public override bool IsVisible => this.ToolView?.dataCacheTool != null && this.ToolView.dataCacheTool.PointLevel >= 2;

        public bool State
        {
            get
            {
                var ray = this.ToolView?.dataCacheTool?.RayType ?? DrawingRayType.NoRay;
                return ray == DrawingRayType.LeftRay || ray == DrawingRayType.DoubleRay;
            }
        }

        public override void ProcessAction()
        {
            if (this.ToolView?.dataCacheTool == null)
                return;
            // The drawing's own settings turn the ray on or off (drawings without rays ignore it).
            this.UpdateSetting(StringTable.BackwardRayKey(), !this.State);
        }
    }
}
