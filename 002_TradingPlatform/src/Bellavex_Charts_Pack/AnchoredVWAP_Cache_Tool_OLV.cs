/*
 * Variant of AnchoredVWAP_Cache_Tool that reports type AnchoredOlvVwap and starts with width 20,
 * keeping the parent's point setup and hidden "Line" item. On a theme change it takes the theme's
 * warning color at alpha 80. Its settings raise the maximum width of the "Volume channel" line
 * item to 30, but only when that item and its LineOptions value exist.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace @Bellavex_Charts_Pack
{
	internal class AnchoredVWAP_Cache_Tool_OLV : AnchoredVWAP_Cache_Tool
	{
		public override DrawingType Type
		{
			get { return DrawingType.AnchoredOlvVwap; }
		}

		public AnchoredVWAP_Cache_Tool_OLV()
		{
			Width = 20;
		}

		public override void ThemeChanged(bool applyToTable)
		{
			base.ThemeChanged(applyToTable);
			Color = Color.FromArgb(80, ThemeManager.Instance.CurrentTheme.WarningColor);
		}

		public override IList<SettingItem> Settings
		{
			get
			{
				var settings = base.Settings;
				var item = settings.GetItemByName("Volume channel") as SettingItemLineOptions;
				if (item != null)
				{
					var data = item.Value as LineOptions;
					if (data != null)
						data.MaximumWidth = 30;
				}
				return settings;
			}
			set { base.Settings = value; }
		}
	}
}
