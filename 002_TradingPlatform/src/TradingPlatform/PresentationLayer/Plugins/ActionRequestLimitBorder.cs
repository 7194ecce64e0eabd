/*
 * Table alert action that sends one market order for the symbol the alert fired on, sized by a
 * quantity kept in the alert's settings. The quantity travels through the Settings property: the
 * getter adds it to the base items and the setter reads it back. DefaultSettings builds the
 * template for a fresh action with a quantity of 1. Clone goes through the protected copy
 * constructor, so the quantity follows the action to a new alert.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Places a Day market order of requestQuantity on the default account of the current symbol.
    /// </summary>
    class ActionRequestLimitBorder : TradingTableAlertAction
    {
        public const string SettingRequestQuantity = "Request_Quantity";

        /// <summary>
        /// Order size; the public constructor sets it to 1, and it is later replaced by whatever
        /// double the settings carry.
        /// </summary>
        private double requestQuantity;

        protected override TableAlertActionCodes ActionCode
        {
            get { return TableAlertActionCodes.PlaceBuyMarkerOrder; }
        }

        /// <summary>
        /// Virtual so a derived action can send the same order on the other side; this class always
        /// buys.
        /// </summary>
        protected virtual Side Side
        {
            get { return Side.Buy; }
        }

        public ActionRequestLimitBorder(AlertBase alert) : base(alert)
        {
            requestQuantity = 1;
        }

        /// <summary>
        /// Protected copy constructor used by Clone and open to derived actions; the quantity is
        /// copied so the clone orders the same size.
        /// </summary>
        protected ActionRequestLimitBorder(ActionRequestLimitBorder baseAction, AlertBase alert) : base(baseAction, alert)
        {
            requestQuantity = baseAction.requestQuantity;
        }

        protected override void PerformWithCurrentSymbol(Symbol symbol)
        {
            var account = symbol?.GetDefaultAccount();
            // Sends nothing when the symbol has no default account or the quantity is not
            // positive, so a quantity of 0 read from settings skips the order.
            if (symbol != null && account != null && requestQuantity > 0)
            {
                var PORParam = new PlaceOrderRequestParameters
                {
                    Account = account,
                    Symbol = symbol,
                    Quantity = requestQuantity,
                    OrderTypeId = OrderType.Market,
                    TimeInForce = TimeInForce.Day,
                    Side = Side
                };
                Core.Instance.PlaceOrder(PORParam);
            }
        }

        public override object Clone(AlertBase newAlert)
        {
            return new ActionRequestLimitBorder(this, newAlert);
        }

        public override System.Collections.Generic.IList<SettingItem> Settings
        {
            get
            {
                var result = base.Settings;
                result.Add(GetRequestQuantityItem(requestQuantity));
                return result;
            }

            set
            {
                base.Settings = value;

                // The quantity is replaced only when the item exists and is a SettingItemDouble;
                // otherwise the previous value stays.
                if (value.GetItemByName(SettingRequestQuantity) is SettingItemDouble number)
                {
                    this.requestQuantity = (double)number.Value;
                }
            }
        }

        public new static System.Collections.Generic.IList<SettingItem> DefaultSettings
        {
            get
            {
                var result = ActionBase.DefaultSettings;
                result.Add(new SettingItemInteger(Strings.ListType, (int)SettingItemListType.PlaceOrder));
                result.Add(GetRequestQuantityItem(1));
                return result;
            }
        }

        /// <summary>
        /// Shared by Settings and DefaultSettings so both describe the quantity the same way: a
        /// minimum and increment of 1E-08 with eight decimal places.
        /// </summary>
        protected static SettingItem GetRequestQuantityItem(double requestQuantity)
        {
            var item = new SettingItemDouble(SettingRequestQuantity, requestQuantity)
            {
                Increment = 1E-08,
                DecimalPlaces = 8,
                Minimum = 1E-08
            };
            return item;
        }
    }
}
