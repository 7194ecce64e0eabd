// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>What an order is to be: the base of placing and modifying.</summary>
    public abstract class OrderRequestParameters : TradingRequestParameters
    {
        protected OrderRequestParameters()
        {
        }

        protected OrderRequestParameters(OrderRequestParameters source)
        {
            this.SendingSource = source.SendingSource;
            this.Account = source.Account;
            this.Symbol = source.Symbol;
            this.Side = source.Side;
            this.OrderTypeId = source.OrderTypeId;
            this.Price = source.Price;
            this.TriggerPrice = source.TriggerPrice;
            this.TrailOffset = source.TrailOffset;
            this.Quantity = source.Quantity;
            this.TimeInForce = source.TimeInForce;
            this.PositionId = source.PositionId;
            this.StopLossItems = source.StopLossItems.ToList();
            this.TakeProfitItems = source.TakeProfitItems.ToList();
            this.AdditionalParameters = source.AdditionalParameters;
        }

        public abstract RequestType Type { get; }

        public Account Account { get; set; }

        public Symbol Symbol { get; set; }

        public Side Side { get; set; }

        public string OrderTypeId { get; set; }

        /// <summary>The order type of OrderTypeId at the symbol's connection.</summary>
        public OrderType OrderType => this.Symbol?.Connection.BusinessObjects.OrderTypes.FirstOrDefault(ot => ot.Id == this.OrderTypeId);

        public double Price { get; set; } = double.NaN;

        public double TriggerPrice { get; set; } = double.NaN;

        /// <summary>The distance in ticks that a trailing stop keeps from the market.</summary>
        public double TrailOffset { get; set; } = double.NaN;

        public double Quantity { get; set; }

        public TimeInForce TimeInForce { get; set; }

        public string PositionId { get; set; }

        public List<SlTpHolder> StopLossItems { get; set; } = new List<SlTpHolder>();

        public List<SlTpHolder> TakeProfitItems { get; set; } = new List<SlTpHolder>();

        public SlTpHolder StopLoss
        {
            get => this.StopLossItems.FirstOrDefault();
            set => this.StopLossItems = value == null ? new List<SlTpHolder>() : new List<SlTpHolder> { value };
        }

        public SlTpHolder TakeProfit
        {
            get => this.TakeProfitItems.FirstOrDefault();
            set => this.TakeProfitItems = value == null ? new List<SlTpHolder>() : new List<SlTpHolder> { value };
        }

        public IList<SettingItem> AdditionalParameters { get; set; }

        /// <summary>The request in words, e.g. "Buy 2 ES Limit 4500.25".</summary>
        public string Message
        {
            get
            {
                OrderType type = this.OrderType;
                string price = type == null || type.Behavior == OrderTypeBehavior.Market ? string.Empty
                    : " " + this.Symbol.FormatPrice(type.Behavior == OrderTypeBehavior.Stop ? this.TriggerPrice : this.Price);
                return $"{this.Side} {this.Symbol?.FormatQuantity(this.Quantity)} {this.Symbol?.Name} {type?.Name}{price}";
            }
        }

        public abstract OrderRequestParameters Clone();
    }
}
