/*
 * Draws a ladder column that shows the size of each implied book entry on one side of the book.
 * Draw picks the ask or bid list from the data model according to the column's ItemType. For each
 * entry of that type it fills one tick-high row with the entry's background colour, adds a
 * separator line when the grid is horizontal, and writes the formatted quantity. The text is
 * aligned with the StringFormat that OnThemeChanged builds, and Localize sets the header and
 * tooltip for the chosen side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;


namespace ScalperColumns // ImpliedBookAsksColumn.cs
{
    internal class ImpliedBookAsksColumn : ColumnBase
    {
        private StringFormat stringFormat;
        public bool IsImplied;
        public ImpliedBookAsksColumn(ScalperGeneralSettings generalSettings, MDDataModel dataModel,
            ScalperDataItemType Type)
            : base(generalSettings, dataModel, Type)
        {
        }

        public override void Draw(Graphics gr)
        {
            if (!Visible)
                return;
            base.Draw(gr);

            if (Level2Model == null)
                return;

            List<MDDataItem> items;

            // Only Ask reads AskItems; every other ItemType reads BidItems.
            if (this.ItemType == ScalperDataItemType.Ask)
                items = DataModel.AskItems;
            else
                items = DataModel.BidItems;

            for (var i = 0; i < items.Count; ++i)
            {
                var mdItem = items[i];

                // A skipped entry still uses up its index, so its row stays blank and the rows
                // after it stay on the same ladder positions.
                if (mdItem.Type != this.ItemType)
                    continue;

                // Row i starts i tick heights below the column top; with Rectangle.Y 40 and
                // Tick_HeightPixel 19, row 3 starts at 40 + 3 * 19 = 97.
                var y = Rectangle.Y + i * Level2Model.Tick_HeightPixel;
                Rectangle r = new Rectangle(Rectangle.X, y, Rectangle.Width, Level2Model.Tick_HeightPixel);

                SolidBrush backgroundBrush = new SolidBrush(mdItem.BackColor);
                gr.FillRectangle(backgroundBrush, r);

                // The line sits at Bottom - 1 so it stays inside this row rather than on the first
                // pixel of the next one.
                if (this.GeneralSettings.GridType == GridType.Horizontal)
                {
                    //draw separator
                    gr.DrawLine(mdItem.separatorPen, r.X, r.Bottom - 1, r.Right, r.Bottom - 1);
                }

                SolidBrush textBrush = new SolidBrush(mdItem.FontColor);
                //draw main text
                var formattedValue = GeneralSettings.FormattedValueProvider.FormatQuantity(mdItem.Size, DataModel.Symbol, ScalperRendererBase.DisplayQuantityInLots);
                // The size goes through FormatQuantity, which also receives the renderer-wide
                // DisplayQuantityInLots flag.
                gr.DrawString(formattedValue, GeneralSettings.MainTextFont, textBrush, r, stringFormat);
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            // Far alignment right-aligns the quantity, and NoClip lets long text run past the cell
            // instead of being cut.
            stringFormat = new StringFormat
            {
                Alignment = StringAlignment.Far,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter,
                FormatFlags = StringFormatFlags.NoClip
            };
        }

        public override void Localize()
        {
            base.Localize();
            bool isAsk = this.ItemType == ScalperDataItemType.Ask;
            this.HeaderText = isAsk ? loc._("Implied Ask volume") : loc._("Implied Bid volume");
            this.ToolTip = isAsk ? loc._("Ask implied book orders shows broker") : loc._("Bid implied book orders shows broker");
        }
    }
}
