/*
 * A color button for the top color of drawings that implement ITopBottomColors. It shows the
 * tool's TopColor and writes a picked color through UpdateSetting under j.ll.겇걓().
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
namespace 걤 {
    internal class TopColorToolButton: ColorToolButton {
        protected override string TooltipKey => _thisTooltip;
        public override bool IsVisible => ToolView.dataCacheTool is ITopBottomColors;
        public override System.Drawing.Color Color {
            get => (ToolView.dataCacheTool as ITopBottomColors).TopColor;
            protected set => UpdateSetting(j.ll.겇걓(), value);
        }

        private readonly string _thisTooltip = loc.key(j.ll.걥걩());
    }
}
