/*
 * A toggle that reports whether the selected drawing is in DrawingState.Normal and flips it on
 * click. Through UpdateSetting it sends the int 1 for on and 0 for off rather than a bool, and the
 * icon follows State.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;
namespace 걤 {
    internal class DrawingStateToolButton: ToolButtonWithCommand, IToggleButton {
        private const string StateOnIcon = "\uE902";
        private const string StateOffIcon = "\uE903";
        protected override string DefaultImage => State ? j.ll.걢겊() : j.ll.걢겗();

        public bool State {
            get => ToolView.dataCacheTool.State == TradingPlatform.BusinessLayer.Chart.DrawingState.Normal;
            private set => UpdateSetting(j.ll.걤겚(), value ? 1 : 0);
        }

        /// <summary>
        /// From Normal, State is true, so a click sends 0.
        /// </summary>
        public override void ProcessAction() {
            State = !State;
        }

        protected override string TooltipKey => _thisTooltip;

        private readonly string _thisTooltip = loc.key(j.ll.걤걁());
    }
}
