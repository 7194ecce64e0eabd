/*
 * The color button used only for HorizontalLine drawings, where LineColorToolButton is hidden. It
 * writes a bare Color under j.ll.겇겶() instead of a LineOptions record.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
namespace 걤 {
    internal class HorizontalLineColorToolButton: ColorToolButton {
        protected override string TooltipKey => _thisTooltip;
        public override bool IsVisible => ToolView.dataCacheTool.Type == DrawingType.HorizontalLine;
        public override System.Drawing.Color Color {
            get => ToolView.dataCacheTool.Color;
            protected set => UpdateSetting(j.ll.겇겶(), value);
        }

        private readonly string _thisTooltip = loc.key(j.ll.겹겇());
    }
}
