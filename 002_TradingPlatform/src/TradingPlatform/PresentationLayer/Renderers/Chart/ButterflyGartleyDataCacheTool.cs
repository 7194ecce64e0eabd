/*
 * Fillable drawing tool of type ButterflyGartley with exactly five points. Its settings add a font
 * item and a paired symbol/background color item. The setter reads these back by the same names
 * into Font, FontColor and BilletColor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class ButterflyGartleyDataCacheTool : FillableDataCacheTool
	{
		public override DrawingType Type
		{
			get { return DrawingType.ButterflyGartley; }
		}

		public ButterflyGartleyDataCacheTool()
		{
			InitPoints(5);
		}

		public override int MinPointsCount { get { return 5; } }

		public override int MaxPointsCount { get { return 5; } }

		public override IList<SettingItem> Settings
		{
			get
			{
				var settings = base.Settings;

				settings.Add(new SettingItemFont("Symbol size", Font, 22) { Text = loc._("Font") });
				settings.Add(new SettingItemPairColor("Billet Color", new PairColor(FontColor, BilletColor, loc._("Symbol Color"), loc._("Background")), 32) { Text = loc._("Symbol Colors") });

				return settings;
			}
			set
			{
				base.Settings = value;

				var holder = new SettingsHolder(value);

				SettingItem item;

				// A missing item leaves the current value unchanged. A present item is cast
				// directly, so a value of another type throws.
				if (holder.TryGetValue("Symbol size", out item))
				{
					Font = (Font)item.Value;
				}

				if (holder.TryGetValue("Billet Color", out item))
				{
					var pairColor = (PairColor)item.Value;

					FontColor = pairColor.Color1;
					BilletColor = pairColor.Color2;
				}
			}
		}
	}
}
