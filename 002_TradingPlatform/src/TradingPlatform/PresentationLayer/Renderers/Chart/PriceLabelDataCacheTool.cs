/*
 * Defines a one-point price label drawing whose settings show only a font and a background/border
 * color pair. The getter removes the design group and the price label style items from the base
 * list and adds those two items. The setter reads them back by name, so the Colors pair
 * round-trips through SetColors in the same order.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Collections.Generic;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;

    using Font = System.Drawing.Font;

    internal class PriceLabelDataCacheTool : FillableDataCacheTool
    {
        public override DrawingType Type => DrawingType.PriceLabel;


        public string FormatedPrice { get; internal set; }

        public Brush PricePointBrush { get; private set; }
        internal double LastExtendedPrice = double.NaN;
        internal double ThresholdPriceUp = 1E-05;
        internal double ThresholdPriceDown = 1E-05;
        internal int StatusMinHeight = 10;
        public PriceLabelDataCacheTool()
        {
            this.InitPoints(1);
            this.InitBlock();
            this.ColorAlpha = 255;
            // SetColors puts its first argument into FillColor and its second into Color, so the
            // label starts with a gray FillColor and a white Color.
            this.SetColors(Color.FromArgb(112, 112, 112), Color.White);
            // Fixed color set once here; it is not exposed in Settings.
            this.PricePointBrush = new SolidBrush(Color.FromArgb(8, 118, 145));
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                
                var settings = base.Settings;

                // The holder is built from the list before any removal. Each item it finds is then
                // taken out of that same list, so neither group is in what the getter returns.
                var dict = new SettingsHolder(settings);

                if (dict.TryGetValue(Constants.DesignGroup, out var item))
                    settings.Remove(item); 

                if (dict.TryGetValue(Constants.PriceLabelStyle, out var itemClip))
                    settings.Remove(itemClip);

                settings.Add(
                    new SettingItemFont(
                        Constants.Font,
                        this.Font,
                        sortIndex: 33)
                    {
                        Text = loc._(Constants.FontTool, comment: Constants.PriceLabel)
                    });

                // Color1 is FillColor, captioned as background, and Color2 is Color, captioned as
                // border. The setter passes them back to SetColors in that order.
                settings.Add(
                    new SettingItemPairColor(
                        Constants.Colors,
                        new PairColor(this.FillColor, this.Color, loc._(Constants.BackgroundColor, comment: Constants.PriceLabel), loc._(Constants.Border, comment: Constants.PriceLabel)),
                        35)
                    {
                        Text = loc._(Constants.ColorsTitle, comment: Constants.PriceLabel)
                    });
                return settings;
            }

            set
            {
                base.Settings = value;

                var dict = new SettingsHolder(value);

                // GetValueOrDefault yields null for a missing name, so an absent item leaves the
                // current font or colors untouched.
                var fontItem = dict.GetValueOrDefault(Constants.Font);
                if (fontItem != null)
                    this.Font = (Font)fontItem.Value;

                var colorsItem = dict.GetValueOrDefault(Constants.Colors);
                if (colorsItem != null)
                {
                    var pairColor = (PairColor)colorsItem.Value;
                    this.SetColors(pairColor.Color1, pairColor.Color2);
                }
            }
        }
        public override int MaxPointsCount => 1;

        public override int MinPointsCount => 1;
        /// <summary>
        /// Whatever the parameter names suggest, backColor goes to FillColor and fillColor goes to
        /// Color.
        /// </summary>
        private void SetColors(Color backColor, Color fillColor)
        {
            this.FillColor = backColor;
            this.Color = fillColor;
        }
    }
}
