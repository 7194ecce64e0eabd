/*
 * Places a preconfigured order when the alert fires. The order parameters come from settings and
 * are cloned along with the action. Before each placement, their symbol and account are looked up
 * again through Core, and the order is sent only when both lookups report Fulfilled.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
	internal class PlaceOrderRequestAction : OrderAlertAction
	{
		public const string OrderRequestSettingName = "OrderRequest";

		private PlaceOrderRequestParameters orderRequestParameters;

		protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.PlaceOrderAction;

		public PlaceOrderRequestAction(AlertBase a)
			: base(a)
		{
			PlaceOrderRequestParameters placeOrderRequestParameters = new PlaceOrderRequestParameters();
			// Orders from this action carry the enum name of its action code as their sending
			// source.
			placeOrderRequestParameters.SendingSource = ActionCode.ToString();
			orderRequestParameters = placeOrderRequestParameters;
		}

		private PlaceOrderRequestAction(PlaceOrderRequestAction a, AlertBase b)
			: base(a, b)
		{
			// Takes the result of Clone on the source's parameters instead of sharing the same
			// reference.
			orderRequestParameters = a.orderRequestParameters.Clone() as PlaceOrderRequestParameters;
		}

		/// <summary>
		/// The symbol from the triggering object is ignored; the order uses the symbol stored in
		/// the parameters.
		/// </summary>
		protected override void Execute(Symbol a)
		{
			if (orderRequestParameters != null && RefreshParameters())
			{
				Core.Instance.PlaceOrder(orderRequestParameters);
			}
		}

		public override object Clone(AlertBase alert)
		{
			return new PlaceOrderRequestAction(this, alert);
		}

		public override IList<SettingItem> Settings
		{
			get
			{
				IList<SettingItem> settings = base.Settings;
				settings.Add(new SettingItemOrderRequestParameters(j.ll.겵걗(), orderRequestParameters, 0));
				return settings;
			}
			set
			{
				base.Settings = value;
				// Keeps the current parameters when the item is missing or holds another type.
				SettingItemOrderRequestParameters settingItemOrderRequestParameters = value.GetItemByName(j.ll.겵걗()) as SettingItemOrderRequestParameters;
				if (settingItemOrderRequestParameters != null)
				{
					PlaceOrderRequestParameters placeOrderRequestParameters = settingItemOrderRequestParameters.Value as PlaceOrderRequestParameters;
					if (placeOrderRequestParameters != null)
					{
						orderRequestParameters = placeOrderRequestParameters;
					}
				}
			}
		}

		public static IList<SettingItem> DefaultSettings
		{
			get
			{
				IList<SettingItem> defaultSettings = OrderAlertAction.DefaultSettings;
				// The integer goes under the same key that TableAlertAction uses for the action
				// code, which AlertBase reads to choose the type on load.
				defaultSettings.Add(new SettingItemInteger(j.ll.겊(), 6, 0));
				defaultSettings.Add(new SettingItemOrderRequestParameters(j.ll.겵걗(), new PlaceOrderRequestParameters(), 0));
				return defaultSettings;
			}
		}

		/// <summary>
		/// Replaces the stored symbol and account with fresh lookups from their info. Returns false
		/// if either is unset, and true only when both report Fulfilled.
		/// </summary>
		private bool RefreshParameters()
		{
			if (orderRequestParameters.Symbol != null)
			{
				orderRequestParameters.Symbol = Core.Instance.GetSymbol(orderRequestParameters.Symbol.CreateInfo());
			}
			else
			{
				return false;
			}
			if (orderRequestParameters.Account != null)
			{
				orderRequestParameters.Account = Core.Instance.GetAccount(orderRequestParameters.Account.CreateInfo());
			}
			else
			{
				return false;
			}
			return orderRequestParameters.Symbol.State == BusinessObjectState.Fulfilled && orderRequestParameters.Account.State == BusinessObjectState.Fulfilled;
		}
	}
}
