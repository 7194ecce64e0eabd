/*
 * A table alert action that places a market order of a stored quantity on a symbol through the
 * core. The quantity is kept in one field, which the clone constructor copies. It is also added to
 * the base action's settings and read back from them. Execute looks up the symbol's default
 * account and a market order type. It sends nothing when either is missing or the quantity is not
 * positive. The overridable Side and ActionCode choose the order side and its sending source.
 */
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace 걤
{
    /// <summary>
    /// Table alert action that places a market buy order of its quantity on the row's symbol, with
    /// the symbol's default account; PlaceSellOrderAction is the sell variant (it changes the action
    /// code and the side).
    /// </summary>
    internal class 걤갽 : OrderAlertAction
    {
        private static readonly string QuantitySettingName = j.ll.겵걖();

        private double quantity = 1d;

        protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.PlaceBuyMarkerOrder;

        /// <summary>
        /// Side of the placed order.
        /// </summary>
        protected virtual Side Side => Side.Buy;

        public 걤갽(AlertBase a)
            : base(a)
        {
        }

        protected 걤갽(걤갽 a, AlertBase b)
            : base(a, b)
        {
            // Copying the quantity lets a cloned alert place the same size.
            this.quantity = a.quantity;
        }

        /// <summary>
        /// Quantity of the placed order.
        /// </summary>
        internal double Quantity
        {
            get => this.quantity;
            // No range check here, unlike the setting's minimum; Execute rejects values of zero or
            // below.
            set => this.quantity = value;
        }

        /// <summary>
        /// The quantity setting with the given value.
        /// </summary>
        public static SettingItem 겅(double quantity) => new SettingItemDouble(QuantitySettingName, quantity)
        {
            Text = loc._(QuantitySettingName),
            Minimum = 0d
        };

        public new static IList<SettingItem> DefaultSettings
        {
            get
            {
                // Entries are appended to the list returned by the base defaults.
                IList<SettingItem> defaultSettings = OrderAlertAction.DefaultSettings;
                defaultSettings.Add(new SettingItemInteger(j.ll.겊(), (int)TableAlertActionCodes.PlaceBuyMarkerOrder, 0));
                defaultSettings.Add(겅(1.0));
                return defaultSettings;
            }
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settings = base.Settings;
                settings.Add(겅(this.quantity));
                return settings;
            }
            set
            {
                base.Settings = value;
                // A missing, non-double or non-positive value keeps the current quantity, e.g. 0
                // leaves 1 in place.
                if (value.GetItemByName(QuantitySettingName)?.Value is double q && q > 0)
                    this.quantity = q;
            }
        }

        public override object Clone(AlertBase alert) => new 걤갽(this, alert);

        protected override void Execute(Symbol symbol)
        {
            // A quantity of zero or below, which the Quantity setter allows, skips the order.
            if (symbol == null || this.quantity <= 0)
                return;

            var account = symbol.GetDefaultAccount();
            // Only the first allowed type with market behaviour is used.
            var market = symbol.GetAlowedOrderTypes(OrderTypeUsage.Order).FirstOrDefault(ot => ot.Behavior == OrderTypeBehavior.Market);
            if (account == null || market == null)
                return;

            // The action code's name goes with the order as its sending source.
            Core.Instance.PlaceOrder(new PlaceOrderRequestParameters
            {
                Symbol = symbol,
                Account = account,
                Side = this.Side,
                OrderTypeId = market.Id,
                Quantity = this.quantity,
                SendingSource = this.ActionCode.ToString()
            });
        }
    }
}
