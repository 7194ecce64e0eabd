/*
 * A chart command that removes one side of an order's bracket. It keeps the order and which side
 * to cancel. Execute builds a modify request from the order, puts an empty list in place of the
 * chosen side's items, and sends it through Core.Instance.ModifyOrder. Dispose drops the order,
 * which hides and disables the command and turns Execute into a no-op.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading
{
    /// <summary>
    /// Removes the stop loss or the take profit from a working order's bracket (the order is
    /// modified without it).
    /// </summary>
    public class CancelBracketChartCommand : IChartCommand
    {
        private IOrder order;
        private readonly CloseOrderType type;

        public CancelBracketChartCommand(IOrder order, CloseOrderType type)
        {
            this.order = order;
            this.type = type;
        }

        public bool Visible => this.order != null;

        public bool Enabled => this.order != null;

        /// <summary>
        /// Any type other than SL is labelled and handled as take profit.
        /// </summary>
        public string VisualName => loc._(this.type == CloseOrderType.SL ? "Cancel stop loss" : "Cancel take profit");

        public TradingOperationResult Result { get; private set; }

        public void Execute()
        {
            // Without an order nothing is sent, and Result keeps its previous value.
            if (this.order == null)
                return;
            var parameters = new ModifyOrderRequestParameters(this.order);
            if (this.type == CloseOrderType.SL)
                parameters.StopLossItems = new List<SlTpHolder>();
            else
                parameters.TakeProfitItems = new List<SlTpHolder>();
            // Result holds the outcome of the last request. It stays null until a request is made.
            this.Result = Core.Instance.ModifyOrder(parameters);
        }

        public void Dispose()
        {
            this.order = null;
        }
    }
}
