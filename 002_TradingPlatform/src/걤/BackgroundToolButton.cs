/*
 * A toggle in the drawing toolbar for the selected drawing's background flag. State reads
 * IsBackground from ToolView.dataCacheTool, and ProcessAction writes the negated value through
 * UpdateSetting. The button is hidden for TotalView drawings.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;
namespace 걤 {
    internal class BackgroundToolButton: ToolButtonWithCommand, IToggleButton {
        private const string BackgroundIcon = "\uE951";
        protected override string TooltipKey => _thisTooltip;

        protected override string DefaultImage => j.ll.걢걕();

        public bool State {
            get => ToolView.dataCacheTool.IsBackground;
            private set => UpdateSetting(j.ll.걤겊(), value);
        }

        public override void ProcessAction() {
            // Reads the current flag and writes its opposite, so each click flips it once.
            State = !State;
        }

        private readonly string _thisTooltip = loc.key(j.ll.걤걕());

        public override bool IsVisible => ToolView.dataCacheTool.Type != TradingPlatform.BusinessLayer.Chart.DrawingType.TotalView;
    }
}
