/*
 * A fill color button for drawings backed by FillableDataCacheTool. It is shown only when the
 * tool's fill flag is set and never for SpeedFan, and a picked color goes through UpdateSetting.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart;
namespace 걤 {
    internal class FillColorToolButton: ColorToolButton {
        protected override string TooltipKey => _thisTooltip;
        public override bool IsVisible {
            get {
                if (ToolView.dataCacheTool.Type == DrawingType.SpeedFan)
                    return false;

                return ToolView.dataCacheTool is FillableDataCacheTool tool && tool.fill;
            }
        }

        public override Color Color {
            // Tools that are not fillable yield the default, empty Color instead of throwing.
            get => ToolView.dataCacheTool is FillableDataCacheTool tool ? tool.FillColor : default;
            protected set => UpdateSetting(j.ll.걉겒(), value);
        }

        private readonly string _thisTooltip = loc.key(j.ll.걥겱());
    }
}
