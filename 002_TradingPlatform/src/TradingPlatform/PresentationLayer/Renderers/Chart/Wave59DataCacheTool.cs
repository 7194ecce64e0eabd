/*
 * A Wave59 drawing fixed at exactly seven points, with a font setting, a text/area colour pair
 * setting and a helper that gives the ratio of adjacent legs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	internal class Wave59DataCacheTool : DataCacheTool
	{
		public override DrawingType Type => DrawingType.Wave59;

		public Wave59DataCacheTool()
		{
			InitPoints(7);
		}

		public override int MinPointsCount => 7;

		public override int MaxPointsCount => 7;

		/// <summary>
		/// Divides the size of the leg after point index by the size of the leg before it, using
		/// the second coordinate of each point, and formats the result to at most three decimals.
		/// Index 0 has no previous leg and a flat previous leg would divide by zero, so both return
		/// empty. Example: values 10, 20 and 15 at indexes 0 to 2 with index 1 give |15-20| /
		/// |20-10| = 0.5, shown as "0.5".
		/// </summary>
		internal string GetRatio(int index)
		{
			if (index < 1) return string.Empty;

			var previousLeg = Points[index][1] - Points[index - 1][1];
			if (previousLeg == 0d) return string.Empty;

			return (Math.Abs(Points[index + 1][1] - Points[index][1]) / Math.Abs(previousLeg)).ToString(@"0.###");
		}

		public override IList<SettingItem> Settings
		{
			get
			{
				var settings = base.Settings;

				settings.Add(new SettingItemFont(TextDataCacheTool.p_font, Font, 2)
				{
					Text = loc._(@"Font", currentLanuageOnly: true)
				});

				settings.Add(new SettingItemPairColor(@"PairColor", new PairColor(FontColor, BilletColor, loc._(TextDataCacheTool.p_text, currentLanuageOnly: true), loc._(@"shapeArea", currentLanuageOnly: true)), 2)
				{
					Text = loc._(@"priceColor", currentLanuageOnly: true)
				});

				return settings;
			}
			set
			{
				base.Settings = value;

				if (value.GetItemByName(TextDataCacheTool.p_font) is SettingItemFont font)
					Font = font.Value;

				// Color1 of the pair becomes the font colour and Color2 the billet colour, in the
				// same order the getter builds them.
				if (value.GetItemByName(@"PairColor") is SettingItemPairColor pairColor)
				{
					var pair = (PairColor)pairColor.Value;
					FontColor = pair.Color1;
					BilletColor = pair.Color2;
				}
			}
		}
	}
}
