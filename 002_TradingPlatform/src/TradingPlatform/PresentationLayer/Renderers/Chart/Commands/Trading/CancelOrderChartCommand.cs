using System;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading
{
    /// <summary>
    /// Cancels a working order from the chart (the cross on the order's plate).
    /// </summary>
    public class CancelOrderChartCommand : IChartCommand
    {
        private Chart chart;
        private IOrder order;

        public CancelOrderChartCommand(Chart chart, IOrder order)
        {
            this.chart = chart;
            this.order = order;
        }

        public bool Visible => this.order != null;

        public bool Enabled => this.order != null;

        public string VisualName => loc._("Cancel order");

        /// <summary>
        /// The result of the last Execute; null before it.
        /// </summary>
        public TradingOperationResult Result { get; private set; }

        public void Execute()
        {
            if (this.order == null)
                return;
            this.Result = Core.Instance.CancelOrder(new CancelOrderRequestParameters
            {
                Order = this.order,
                SendingSource = this.chart?.SendingSource
            });
        }

        public void Dispose()
        {
            this.chart = null;
            this.order = null;
        }
    }
}
