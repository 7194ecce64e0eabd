/*
 * The line color button for most drawing types, hidden for HorizontalLine, SpeedArc, SpeedFan and
 * TotalView. Its setter writes a whole LineOptions record under the same j.ll.걤걹() name that the
 * style and width buttons use.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart;
namespace 걤 {
    internal class LineColorToolButton: ColorToolButton {
        protected override string TooltipKey => _thisTooltip;
        public override bool IsVisible {
            get {
                DrawingType type = ToolView.dataCacheTool.Type;
                return !(type == DrawingType.HorizontalLine || type == DrawingType.SpeedArc || type == DrawingType.SpeedFan || type == DrawingType.TotalView);
            }
        }

        public override Color Color {
            get => ToolView.dataCacheTool.Color;
            // Style and Width are copied from the tool so that only the color changes; leaving
            // them unset would send whatever LineOptions holds by default.
            protected set {
                UpdateSetting(j.ll.걤걹(), new LineOptions {
                    Color = value,
                    LineStyle = ToolView.dataCacheTool.Style,
                    Width = ToolView.dataCacheTool.Width,
                    WithCheckBox = false
                });
            }
        }

        private readonly string _thisTooltip = loc.key(j.ll.걢갾());
    }
}
