using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The order entry that the platform opens under a hidden name (a table alert's Place order
    /// action, a place-order hotkey) with an order request and the callback that takes it back: a copy
    /// of the request on the page (OrderEntry), each change made to the copy at once; OK hands the
    /// copy back and closes, so closing without OK leaves the request as it was. Handed no request (a
    /// new place-order hotkey has none), it starts a new order as a table alert's order editor does:
    /// the first symbol, its default account and its first allowed order type.
    /// </summary>
    internal sealed class OrderEntryPlugin : PagePlugin
    {
        private SettingsView view;

        public override Size DefaultSize => new Size(420, 520);

        public override void Populate(PluginParameters args = null)
        {
            base.Populate(args);
            Symbol symbol = Core.Instance.Symbols.FirstOrDefault();
            var request = Find<OrderRequestParameters>(args)?.Clone() ?? new PlaceOrderRequestParameters { Symbol = symbol, Account = symbol?.GetDefaultAccount(null), OrderTypeId = symbol?.GetAlowedOrderTypes(OrderTypeUsage.Order).FirstOrDefault()?.Id };
            this.AddButton("settings_ok", loc._("OK"), () =>
            {
                this.Window.Close(PluginClosingContext.User);
                Find<Action<OrderRequestParameters>>(args)?.Invoke(request);
            });
            this.view = new SettingsView(this.Page, new OrderEntry(request));
        }

        public override void Dispose()
        {
            this.view?.Dispose();
            base.Dispose();
        }
    }

    /// <summary>
    /// An order request as settings: its symbol and account (their fields open the lookups), side,
    /// order type, quantity, limit and stop price. A price the request has not (NaN) shows as 0 and
    /// stays unset until it is edited.
    /// </summary>
    internal sealed class OrderEntry : ICustomizable
    {
        private readonly OrderRequestParameters request;

        public OrderEntry(OrderRequestParameters request) => this.request = request;

        public IList<SettingItem> Settings
        {
            get
            {
                Symbol symbol = this.request.Symbol;
                return new List<SettingItem>
                {
                    new SettingItemSymbol("Symbol", symbol, 0) { Text = loc._("Symbol") },
                    new SettingItemAccount("Account", this.request.Account, 1) { Text = loc._("Account") },
                    new SettingItemSelector("Side", this.request.Side, new[] { new SelectItem(loc._("Buy"), Side.Buy), new SelectItem(loc._("Sell"), Side.Sell) }, 2) { Text = loc._("Side") },
                    new SettingItemSelector("Order type", this.request.OrderTypeId, symbol?.GetAlowedOrderTypes(OrderTypeUsage.Order).Select(t => new SelectItem(t.Name, t.Id)), 3) { Text = loc._("Order type") },
                    new SettingItemDouble("Quantity", this.request.Quantity, 4) { Text = loc._("Quantity"), Minimum = 0, Increment = symbol?.LotStep ?? 1 },
                    new SettingItemDouble("Price", double.IsNaN(this.request.Price) ? 0 : this.request.Price, 5) { Text = loc._("Price"), Minimum = 0, Increment = symbol?.TickSize ?? 1 },
                    new SettingItemDouble("Stop price", double.IsNaN(this.request.TriggerPrice) ? 0 : this.request.TriggerPrice, 6) { Text = loc._("Stop price"), Minimum = 0, Increment = symbol?.TickSize ?? 1 },
                };
            }
            set
            {
                var settings = new SettingsHolder(value);
                if (settings.TryGetValue("Symbol", out SettingItem symbol))
                {
                    this.request.Symbol = (Symbol)symbol.Value;
                    this.request.Account = Plugin.AccountOf(this.request.Symbol, this.request.Account);
                }
                if (settings.TryGetValue("Account", out SettingItem account))
                    this.request.Account = (Account)account.Value;
                if (settings.TryGetValue("Side", out SettingItem side))
                    this.request.Side = side.GetValue<Side>();
                if (settings.TryGetValue("Order type", out SettingItem type))
                    this.request.OrderTypeId = type.GetValue<string>();
                if (settings.TryGetValue("Quantity", out SettingItem quantity))
                    this.request.Quantity = quantity.GetValue<double>();
                if (settings.TryGetValue("Price", out SettingItem price))
                    this.request.Price = price.GetValue<double>();
                if (settings.TryGetValue("Stop price", out SettingItem stop))
                    this.request.TriggerPrice = stop.GetValue<double>();
            }
        }
    }
}
