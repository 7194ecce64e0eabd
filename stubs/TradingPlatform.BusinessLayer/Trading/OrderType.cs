// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Globalization;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>An order type that the stand-in connection's server takes.</summary>
    public class OrderType
    {
        public const string Market = "Main.Market";
        public const string Limit = "Main.Limit";
        internal const string Stop = "Main.Stop";
        internal const string StopLimit = "Main.StopLimit";

        internal OrderType(string connectionId, string id, string name, OrderTypeBehavior behavior, OrderTypeUsage usage, TimeInForce[] allowedTifs)
        {
            this.ConnectionId = connectionId;
            this.Id = id;
            this.Name = name;
            this.Behavior = behavior;
            this.Usage = usage;
            this.AllowedTifs = allowedTifs;
        }

        public string ConnectionId { get; }

        public string Id { get; }

        public string Name { get; }

        public OrderTypeBehavior Behavior { get; }

        public OrderTypeUsage Usage { get; }

        public TimeInForce[] AllowedTifs { get; }

        /// <summary>Stop losses and take profits of new orders are given in ticks from the fill price.</summary>
        public PriceMeasurement SLTPPriceMeasurement => PriceMeasurement.Offset;

        /// <summary>Checks a request against what the server takes for this type.</summary>
        public ValidateResult ValidateOrderRequestParameters(OrderRequestParameters parameters)
        {
            string reason = null;
            Symbol symbol = parameters.Symbol;
            if (symbol == null)
                reason = "No symbol";
            else if (parameters.Account == null)
                reason = "No account";
            else if (double.IsNaN(parameters.Quantity) || parameters.Quantity < symbol.MinLot || parameters.Quantity > symbol.MaxLot)
                reason = "Quantity out of range";
            else if (Math.Abs(parameters.Quantity / symbol.LotStep - Math.Round(parameters.Quantity / symbol.LotStep)) > 1e-9)
                reason = "Quantity is not a multiple of the lot step";
            else if ((this.Behavior == OrderTypeBehavior.Limit || this.Behavior == OrderTypeBehavior.StopLimit) && !(parameters.Price > 0))
                reason = "No limit price";
            else if ((this.Behavior == OrderTypeBehavior.Stop || this.Behavior == OrderTypeBehavior.StopLimit) && !(parameters.TriggerPrice > 0))
                reason = "No stop price";
            else if (parameters.TimeInForce != TimeInForce.Default && Array.IndexOf(this.AllowedTifs, parameters.TimeInForce) < 0)
                reason = "Time in force not allowed";
            return reason == null ? new ValidateResult { State = ValidateState.Ok } : ValidateResult.NotValid(reason);
        }

        public string GetConfirmMessage(OrderRequestParameters parameters, FormatSettings formatSettings) =>
            (parameters.Type == RequestType.PlaceOrder ? "Place " : "Modify to ") + parameters.Message + "?";

        public string GetCancelConfirmMessage(CancelOrderRequestParameters parameters, FormatSettings formatSettings)
        {
            IOrder order = parameters.Order;
            double price = this.Behavior == OrderTypeBehavior.Stop ? order.TriggerPrice : order.Price;
            return string.Format(CultureInfo.InvariantCulture, "Cancel {0} {1} {2} {3} {4}?",
                this.Name, order.Side, order.Symbol.FormatQuantity(order.RemainingQuantity), order.Symbol.Name, order.Symbol.FormatPrice(price));
        }

        public override string ToString() => this.Name;
    }
}
