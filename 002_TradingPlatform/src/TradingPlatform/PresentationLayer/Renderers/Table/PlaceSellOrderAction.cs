/*
 * Supplies the sell action code and Side.Sell to its base class, along with matching default
 * settings.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
	internal class PlaceSellOrderAction : 걤.걤갽
	{
		protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.PlaceSellMarkerOrder;

		protected override Side Side => Side.Sell;

		public PlaceSellOrderAction(AlertBase a)
			: base(a)
		{
		}

		/// <summary>
		/// Used by Clone to attach the copy to another alert.
		/// </summary>
		private PlaceSellOrderAction(PlaceSellOrderAction a, AlertBase b)
			: base(a, b)
		{
		}

		public override object Clone(AlertBase alert)
		{
			return new PlaceSellOrderAction(this, alert);
		}

		public new static IList<SettingItem> DefaultSettings
		{
			get
			{
				// Starts from the OrderAlertAction defaults, then adds the action code integer and
				// an item that the base class builds from 1.0.
				IList<SettingItem> defaultSettings = OrderAlertAction.DefaultSettings;
				defaultSettings.Add(new SettingItemInteger(j.ll.겊(), 23, 0));
				defaultSettings.Add(걤.걤갽.겅(1.0));
				return defaultSettings;
			}
		}
	}

}
