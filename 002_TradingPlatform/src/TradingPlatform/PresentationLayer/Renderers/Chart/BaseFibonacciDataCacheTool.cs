/*
 * Abstract base for Fibonacci-style tools that holds per-level options used for both drawing and
 * settings. InitFibLines builds the options array, and GetFibLineStyle turns one entry into pens
 * and a font. Settings exposes the array as one "Structure" item, handing out clones and taking
 * the edited list back on set.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public abstract class BaseFibonacciDataCacheTool : DataCacheTool
	{
		/// <summary>
		/// Default level values in percent; the base version builds a new array on every read.
		/// </summary>
		protected virtual double[] FibonacciLevels
		{
			get
			{
				return new double[] { 0, 23.6, 38.2, 50, 61.8, 76.4, 100, 138.2, 161.8, 261.8, 423.6 };
			}
		}

		public string[] fibLevelText;
        /// <summary>
        /// Starts empty so the Settings getter works before InitFibLines is called.
        /// </summary>
        public FibonacciLevelOptions[] levelsOptions = new FibonacciLevelOptions[0];

        protected BaseFibonacciDataCacheTool()
		{
		}
        /// <summary>
        /// Replaces all existing levels. Each gets a solid width-2 line and a caption in the
        /// theme's warning color, plus a font rebuilt from the tool font's name, size and unit,
        /// which drops its style.
        /// </summary>
        protected void InitFibLines(double[] lines)
        {
            this.levelsOptions = new FibonacciLevelOptions[lines.Length];
            for (int i = 0; i < lines.Length; i++)
            {
                FibonacciLevelOptions item = this.CreateLevel(lines[i]);
                item.Line = new ColorStyleWidth(ThemeManager.Instance.CurrentTheme.WarningColor, LineStyle.Solid, 2);
                item.CaptionFont = new Font(this.Font.Name, this.Font.Size, this.Font.Unit);
                item.CaptionFontColor = ThemeManager.Instance.CurrentTheme.WarningColor;
                this.levelsOptions[i] = item;
            }
        }
        protected virtual FibonacciLevelOptions CreateLevel(double value)
        {
            return new FibonacciLevelOptions(value) { IsEnabled = true};
        }

        /// <summary>
        /// When options is non-null, index must be within it. Only UseCustom levels get their own
        /// pens: highlight lightens the line color, while the ray pen uses the unlightened color
        /// with the tool's StyleRay.
        /// </summary>
        public FibLineStyle GetFibLineStyle(
          bool highlight,
          FibonacciLevelOptions[] options,
          int index)
        {
            if (options != null && options[index] != null && options[index].UseCustom)
            {
                Pen linePen = new Pen(highlight ? GetLighterColor(options[index].Line.Color) : options[index].Line.Color, options[index].Line.Width);
                Pen rayPen = Utils.ProcessPen(options[index].Line.Color, options[index].Line.Width, this.StyleRay);
                Utils.ProcessPen(linePen, options[index].Line.Style);
                return new FibLineStyle(linePen, options[index].CaptionFont, options[index].CaptionFontColor, rayPen);
            }
            return new FibLineStyle(highlight ? PenHighlight : Pen, Font, FontColor, PenRay);
        }

        /// <summary>
        /// Base version returns 0 for any level and ignores roundPrice.
        /// </summary>
        public virtual double CalculatePriceByLevel(double level, bool roundPrice = false) => 0;

        public override IList<SettingItem> Settings
		{
			get
			{
				IList<SettingItem> settings = base.Settings;

                List<FibonacciLevelOptions> levelOptions = this.levelsOptions.Select(x => x.Clone()).ToList();
                SettingItemFibonacciLevelOptions settingItemLevels = this.CreateFibonacciLevelsSettingItem("Structure", levelOptions);
				settingItemLevels.Text = loc._("Levels");
				settingItemLevels.DefaultFont = Font;
				settingItemLevels.VisualGroup = new SettingItemVisualGroup(loc._("Visual parameters"), 10);

				settings.Add(settingItemLevels);

				return settings;
			}
			set
			{
				base.Settings = value;

				SettingsHolder holder = new SettingsHolder(value);

				SettingItem item;

                if (holder.TryGetValue("Structure", out item))
                {
					// The value must be a List of level options or the cast throws; the whole
					// array is replaced.
					this.levelsOptions = ((List<FibonacciLevelOptions>)item.Value).ToArray();
				}
			}
		}

        protected virtual SettingItemFibonacciLevelOptions CreateFibonacciLevelsSettingItem(string name, List<FibonacciLevelOptions> items)
        {
            return new SettingItemFibonacciLevelOptions(name, items, 0);
        }

        /// <summary>
        /// Read-only holder of the pens, caption font and color for drawing one level.
        /// </summary>
        public class FibLineStyle
		{
			public Pen LinePen { get; private set; }

			public Pen RayPen { get; private set; }

			public Font CaptionFont { get; private set; }

			public Color CaptionFontColor { get; private set; }

			public FibLineStyle(Pen linePen, Font captionFont, Color captionFontColor, Pen rayPen)
			{
				LinePen = linePen;
				RayPen = rayPen;
				CaptionFont = captionFont;
				CaptionFontColor = captionFontColor;
			}
		}
	}
}
