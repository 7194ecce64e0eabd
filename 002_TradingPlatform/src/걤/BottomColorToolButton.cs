/*
 * A color button for the bottom color of drawings that implement ITopBottomColors. It shows the
 * tool's BottomColor and writes a picked color through UpdateSetting under j.ll.겇겈().
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
namespace 걤 {
    internal class BottomColorToolButton: ColorToolButton {
        protected override string TooltipKey => _thisTooltip;
        public override bool IsVisible => ToolView.dataCacheTool is ITopBottomColors;
        public override System.Drawing.Color Color {
            get => (ToolView.dataCacheTool as ITopBottomColors).BottomColor;
            protected set => UpdateSetting(j.ll.겇겈(), value);
        }

        private readonly string _thisTooltip = loc.key(j.ll.걥걤());
    }
}
