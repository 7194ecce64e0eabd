/*
 * Chart drawing tool that reports type AnchoredVwap. It is created in one step with 200 point
 * slots, width 3 and a two-point minimum.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace @Bellavex_Charts_Pack
{
	internal class AnchoredVWAP_Cache_Tool : DataCacheTool
	{
		public override DrawingType Type
		{
			get { return DrawingType.AnchoredVwap; }
		}

		public AnchoredVWAP_Cache_Tool()
		{
			DrawingCreationType = DrawingCreationType.One;
			InitPoints(200);
			Width = 3;
		}

		public override int MinPointsCount
		{
			get { return 2; }
		}
		public override IList<SettingItem> Settings
		{
			get
			{
				var settings = base.Settings;
				var item = settings.GetItemByName("Line");
				// The inherited "Line" item stays in the list but is hidden. The null check lets
				// the getter still work when the base provides no such item.
				if (item != null)
					item.VisibilityMode = VisibilityMode.None;
				return settings;
			}
			set { base.Settings = value; }
		}
	}
}
