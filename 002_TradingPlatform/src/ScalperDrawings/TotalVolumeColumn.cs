/*
 * Draws a summary row for a scalper ladder, painting each visible drawing column's total text in
 * line with that column. Draw walks the drawings list passed in at construction and keeps only the
 * columns that carry a total. It colours each total by that drawing's filter thresholds and falls
 * back to this row's own font, brushes and string format. OnThemeChanged resets the font and is
 * the only place the row's string format is built. The Settings getter offers visibility, font and
 * a text/back colour pair, and the setter reads them back under the same keys.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.PresentationLayer.Plugins.DOM.ColumnsV2;
using TradingPlatform.PresentationLayer.Plugins.Model.Columns;

namespace ScalperDrawings
{
    internal sealed class TotalVolumeColumn : ScalperColumns.ScalperColumn
    {
        private System.Drawing.Font customFont;
        private System.Drawing.StringFormat stringFormat;
        /// <summary>
        /// Only the reference is stored, so columns the caller later adds to or removes from its
        /// list show up on the next Draw.
        /// </summary>
        private readonly List<ScalperColumnBase> drawings;

        public TotalVolumeColumn(ScalperGeneralSettings generalSettings, Level2ModelBase model, List<ScalperColumnBase> drawings)
            : base(generalSettings, model)
        {
            this.drawings = drawings;
        }
        public override void Draw(System.Drawing.Graphics gr)
        {
            if (!this.Visible)
                return;
            base.Draw(gr);
            if (this.Model == null)
                return;
            // A null customFont means no font was picked, so the general settings' main text font
            // is used.
            System.Drawing.Font font = this.customFont ?? this.GeneralSettings.MainTextFont;
            // The row background is filled first so that per-total backgrounds and text are
            // painted over it.
            gr.FillRectangle(this.backBrush, this.Rectangle);
            for (int index = 0; index < this.drawings.Count; ++index)
            {
                ScalperColumnBase drawingBase = this.drawings[index];
                if (drawingBase.Visible)
                {
                    TotalColumnBase totalVolumeDrawing = drawingBase as TotalColumnBase;
                    if (totalVolumeDrawing != null)
                    {
                        string totalText = totalVolumeDrawing.TotalText;
                        if (!string.IsNullOrEmpty(totalText))
                        {
                            System.Drawing.Rectangle drawingRectangle = drawingBase.Rectangle;
                            // The cell takes its X and width from the drawing column and its Y and
                            // height from this row. For example, a drawing at X=120 with width 60
                            // and a row at Y=400 with height 20 gives the cell (120, 400, 60, 20).
                            System.Drawing.Rectangle roundingRectangle = new System.Drawing.Rectangle(drawingRectangle.X, this.Rectangle.Y, drawingRectangle.Width, this.Rectangle.Height);
                            System.Drawing.Brush brush1 = this.foreBrush;
                            System.Drawing.Brush backgroundBrush = null;
                            double totalValue = totalVolumeDrawing.TotalValue;
                            // With the filter off or the total NaN, the text uses this row's fore
                            // brush and gets no extra background. The upper threshold is tested
                            // first. With filter 100 and less-than 10, a total of 150 gets the
                            // filter brushes, 5 gets the less-than brushes, and 50 keeps the
                            // defaults.
                            if (totalVolumeDrawing.UseTotalFilter && !double.IsNaN(totalValue))
                            {
                                if (totalValue >= totalVolumeDrawing.TotalFilterValue)
                                {
                                    brush1 = totalVolumeDrawing.TotalFilterTextBrush;
                                    backgroundBrush = totalVolumeDrawing.TotalFilterBackBrush;
                                }
                                else if (totalValue < totalVolumeDrawing.TotalFilterLessValue)
                                {
                                    brush1 = totalVolumeDrawing.TotalFilterLessTextBrush;
                                    backgroundBrush = totalVolumeDrawing.TotalFilterLessBackBrush;
                                }
                            }
                            // This is set only when one of the filter branches matched.
                            if (backgroundBrush != null)
                                gr.FillRectangle(backgroundBrush, roundingRectangle);
                            // A drawing's own alignment overrides the row's centred, no-wrap,
                            // ellipsis format when it is set.
                            gr.DrawString(totalText, font, brush1, (System.Drawing.RectangleF)roundingRectangle, totalVolumeDrawing.TotalAlignment ?? this.stringFormat);
                        }
                    }
                }
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // A theme change drops any picked font, so the row goes back to the general font until
            // settings are applied again.
            this.customFont = null;
            this.ForeColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            this.BackColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
            this.stringFormat = new System.Drawing.StringFormat()
            {
                Alignment = System.Drawing.StringAlignment.Center,
                LineAlignment = System.Drawing.StringAlignment.Center,
                Trimming = System.Drawing.StringTrimming.EllipsisCharacter,
                FormatFlags = System.Drawing.StringFormatFlags.NoWrap
            };
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settings = base.Settings;
                // The font and colour items are shown only while the Visible item is true.
                SettingItemRelationVisibility relationVisibility = new SettingItemRelationVisibility(nameof(Visible), new object[1]
                {
                    true
                });
                // All three items share one separator group, so they are shown together.
                SettingItemSeparatorGroup separatorGroup = new SettingItemSeparatorGroup(string.Empty, 27);
                settings.Add(new SettingItemBoolean(nameof(Visible), this.Visible, 10)
                {
                    Text = loc._("Visible", null, EncodedStrings.LocalizationGroup()),
                    SeparatorGroup = separatorGroup
                });
                settings.Add(new SettingItemFont("피겇겘겆겱겵겾겳겲겪겮겯겸겿겵겴겪경겾", this.customFont, 0)
                {
                    Text = loc._("Font", null, EncodedStrings.LocalizationGroup()),
                    Relation = relationVisibility,
                    SortIndex = 15,
                    UseGeneral = true,
                    SeparatorGroup = separatorGroup
                });
                settings.Add(new SettingItemPairColor("겊겸겼결겶겷겭겟결겨겴기겖겔겊겔겤겳겴겴겸겔겺겤겜겾겳", new PairColor(this.ForeColor, this.BackColor, loc._("Text", null, EncodedStrings.LocalizationGroup()), loc._("Back", null, EncodedStrings.LocalizationGroup())), 0)
                {
                    Text = loc._("Colors", null, EncodedStrings.LocalizationGroup()),
                    Relation = relationVisibility,
                    SortIndex = 20,
                    SeparatorGroup = separatorGroup
                });
                return settings;
            }
            set
            {
                // Base settings are applied first. Any of this row's items that is missing is
                // skipped and its current value is kept.
                base.Settings = value;
                SettingItemBoolean itemByName = value.GetItemByName(nameof(Visible)) as SettingItemBoolean;
                if (itemByName != null)
                    this.Visible = (bool)itemByName.Value;
                SettingItemPairColor itemByName1 = value.GetItemByName("겊겸겼결겶겷겭겟결겨겴기겖겔겊겔겤겳겴겴겸겔겺겤겜겾겳") as SettingItemPairColor;
                // Color1 becomes the text colour and Color2 the back colour, in the same order the
                // getter builds the pair.
                if (itemByName1 != null && itemByName1.Value is PairColor pairColor)
                {
                    this.ForeColor = pairColor.Color1;
                    this.BackColor = pairColor.Color2;
                }
                SettingItem itemByName2 = value.GetItemByName("피겇겘겆겱겵겾겳겲겪겮겯겸겿겵겴겪경겾");
                if (itemByName2 == null)
                    return;
                // A present font item with a null value clears customFont, so Draw falls back to
                // the general font.
                this.customFont = (System.Drawing.Font)itemByName2.Value;
            }
        }
    }
}
