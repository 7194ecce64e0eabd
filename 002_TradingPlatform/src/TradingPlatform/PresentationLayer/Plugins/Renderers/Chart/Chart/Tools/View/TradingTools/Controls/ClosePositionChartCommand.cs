/*
 * Wraps closing a whole position as a chart command. Visible and Enabled follow whether a position
 * is still held. Execute sends a close request for the position's full quantity and keeps the
 * platform's answer in Result. Dispose drops the position, which turns both flags false and makes
 * Execute return without touching Result.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls
{
    /// <summary>
    /// Closes an open position from the chart (the cross on the position's plate), all of it.
    /// </summary>
    public class ClosePositionChartCommand : IChartCommand
    {
        private Position position;

        public ClosePositionChartCommand(Position position)
        {
            this.position = position;
        }

        public bool Visible => this.position != null;

        public bool Enabled => this.position != null;

        public string VisualName => loc._("Close position");

        /// <summary>
        /// Stays null until Execute runs while a position is held.
        /// </summary>
        public TradingOperationResult Result { get; private set; }

        public void Execute()
        {
            if (this.position == null)
                return;
            this.Result = Core.Instance.ClosePosition(new ClosePositionRequestParameters
            {
                Position = this.position,
                CloseQuantity = this.position.Quantity
            });
        }

        public void Dispose()
        {
            this.position = null;
        }
    }
}
