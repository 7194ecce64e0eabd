/*
 * Text drawing tool of type Comment using two points, a width-2 line, and a fill brush and border
 * pen built from one color. Its settings replace the inherited "Color" item with a "Text color"
 * item and a "Line" options item; this class's setter reads back only the text color. On a theme
 * change, the color, brush and pen all switch to the theme's accent color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class CommentDataCacheTool : TextDataCacheTool
	{
		internal const string CommentColor = "CommentColor";
		internal const string LineItemName = "Line";

		public override DrawingType Type
		{
			get { return DrawingType.Comment; }
		}

		public CommentDataCacheTool()
        {
            this.Width = 2;
            this.Color = Color.FromArgb(7, 130, 160);
            // The brush uses the Color just assigned and the pen the same RGB, so both start out
            // equal.
            this.UpdateColors(this.Color, Color.FromArgb(7, 130, 160));
			InitPoints(2);
		}

        /// <summary>
        /// Each call creates a new brush and pen instead of changing the existing ones.
        /// </summary>
        internal override void UpdateColors(Color brushColor, Color penColor)
        {
            this.BackGroundBrush = new SolidBrush(brushColor);
            this.BorderPen = new Pen(penColor);
        }

		public override int MinPointsCount
		{
			get { return 2; }
		}

		public override int MaxPointsCount
		{
			get { return 2; }
		}

		public override IList<SettingItem> Settings
		{
			get
			{
				var modifSettings = base.Settings;
				var groupVisualParameters = new SettingItemSeparatorGroup("Visual parameters", 0);
				var groupLine = new SettingItemSeparatorGroup("Line", 20);

				var holder = new SettingsHolder(modifSettings);

				SettingItem item;

				// The found instance is removed. If the base has no "Color" item, the list is left
				// as is.
				if (holder.TryGetValue("Color", out item))
				{
					modifSettings.Remove(item);
				}

				modifSettings.Add(new SettingItemColor("Text color", FontColor, 20)
				{
					ColorText = loc._("Visual parameters"),
					Text = loc._("Colors"),
					SeparatorGroup = groupVisualParameters
				});

				modifSettings.Add(new SettingItemLineOptions("Line", new LineOptions
				{
					Color = Color,
					LineStyle = Style,
					Width = Width,
					WithCheckBox = false
				}, 30)
				{
					Text = loc._("Line"),
					SeparatorGroup = groupLine
				});

				return modifSettings;
			}
			set
			{
				base.Settings = value;

				var holder = new SettingsHolder(value);

				SettingItem item;

				if (holder.TryGetValue("Text color", out item))
				{
					FontColor = (Color)item.Value;
				}
			}
		}

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            this.Color = ThemeManager.Instance.CurrentTheme.AccentColor;
            this.UpdateColors(this.Color, ThemeManager.Instance.CurrentTheme.AccentColor);
        }
    }
}
