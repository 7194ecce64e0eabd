/*
 * Shows the model's imbalance for each non-spread row as a percent with at most one decimal. It
 * fills the cell with a translucent bid or ask colour when the value's magnitude reaches
 * HighlightValue. The threshold is offered as a settings item between 0 and 100, grouped under
 * HighlightValueSeparator, and is read back when settings are applied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Imbalance of the book at each price in percent, as the model computed it from the Level 2
    /// sizes; values beyond the highlight threshold are marked in the side's colour.
    /// </summary>
    internal class ImbalanceRenderer : DOMRendererBase
    {
        private readonly ColorResource bidColor = new ColorResource();
        private readonly ColorResource askColor = new ColorResource();

        private const string HighlightValueSettingName = "ImbalanceHighlightValue";

        public ImbalanceRenderer(ScalperGeneralSettings generalSettings, DOMDataModelBase model, IRenderingNativeControl nativeControl)
            : base(generalSettings, model)
        {
            // The default threshold is 70 percent.
            this.HighlightValue = 70;
            this.HighlightValueSeparator = new SettingItemSeparatorGroup(string.Empty, 20);
        }

        /// <summary>
        /// Imbalance in percent from which a row is highlighted.
        /// </summary>
        public double HighlightValue { get; set; }

        /// <summary>
        /// Group that keeps the imbalance settings together in the ladder's settings.
        /// </summary>
        public SettingItemSeparatorGroup HighlightValueSeparator { get; }

        protected override void DrawCell(Graphics gr, int index, ScalperDataItemBase item, Rectangle cell)
        {
            // Spread rows, zero values and NaN leave the cell empty.
            if (item.Type == ScalperDataItemType.Spread || item.Imbalance == 0 || double.IsNaN(item.Imbalance))
                return;

            // The magnitude is compared, so negative and positive values are highlighted alike:
            // with the threshold at 70, -75 is marked and 69.9 is not. The colour comes from the
            // row's type, not from the sign.
            if (Math.Abs(item.Imbalance) >= this.HighlightValue)
                gr.FillRectangle(item.Type == ScalperDataItemType.Ask ? this.askColor.Brush : this.bidColor.Brush, cell);

            // The "0.#" format writes 12.34 as 12.3 and 12 as 12.
            this.DrawText(gr, item.Imbalance.ToString("0.#") + "%", this.textColor.Brush, cell);
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = base.Settings;
                // The item limits input to whole percents from 0 to 100, and the separator group
                // shown with it keeps it next to related items.
                settings.Add(new SettingItemDouble(HighlightValueSettingName, this.HighlightValue, 10)
                {
                    Text = loc._("Highlight from, %"),
                    Minimum = 0,
                    Maximum = 100,
                    DecimalPlaces = 0,
                    SeparatorGroup = this.HighlightValueSeparator
                });
                return settings;
            }
            set
            {
                base.Settings = value;
                // If the item is missing or of another type, the current threshold is kept.
                if (value?.GetItemByName(HighlightValueSettingName) is SettingItemDouble highlight)
                    this.HighlightValue = (double)highlight.Value;
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.bidColor.Color = Color.FromArgb(64, ThemeManager.Instance.CurrentTheme.BuyColor);
            this.askColor.Color = Color.FromArgb(64, ThemeManager.Instance.CurrentTheme.SellColor);
        }

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("Imbalance");
        }

        public override void Dispose()
        {
            this.bidColor.Dispose();
            this.askColor.Dispose();
            base.Dispose();
        }
    }
}
