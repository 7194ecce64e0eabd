/*
 * Draws a ladder column that shows the broker of each implied book entry on one side of the book.
 * Draw picks the ask or bid list by ItemType. For each entry of that type it paints a tick-high
 * row with the entry's colours and an optional horizontal separator, then writes the broker name.
 * Names are left-aligned with the StringFormat that OnThemeChanged builds, and Localize gives the
 * same header and tooltip to both sides.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace ScalperColumns // ImpliedBookBidColumn.cs
{
    internal class ImpliedBookBidColumn : ColumnBase
    {
        private StringFormat stringFormat;
        public ImpliedBookBidColumn(ScalperGeneralSettings generalSettings, MDDataModel dataModel,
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

            // Only Ask reads AskItems; any other ItemType falls back to BidItems.
            if (this.ItemType == ScalperDataItemType.Ask)
                items = DataModel.AskItems;
            else
                items = DataModel.BidItems;

            for (var i = 0; i < items.Count; ++i)
            {
                var mdItem = items[i];

                // A skipped entry still takes up its index, so the rows stay aligned with their
                // list positions.
                if (mdItem.Type != this.ItemType)
                    continue;

                // With Rectangle.Y 0 and a 19-pixel tick, row 2 starts at y 38.
                var y = Rectangle.Y + i * Level2Model.Tick_HeightPixel;
                Rectangle r = new Rectangle(Rectangle.X, y, Rectangle.Width, Level2Model.Tick_HeightPixel);

                SolidBrush backgroundBrush = new SolidBrush(mdItem.BackColor);
                gr.FillRectangle(backgroundBrush, r);

                if (this.GeneralSettings.GridType == GridType.Horizontal)
                {
                    //draw separator
                    gr.DrawLine(mdItem.separatorPen, r.X, r.Bottom - 1, r.Right, r.Bottom - 1);
                }

                // A row whose Broker is null or empty still gets its background and separator, but
                // no text.
                SolidBrush textBrush = new SolidBrush(mdItem.FontColor);
                //draw main text
                if (!string.IsNullOrEmpty(mdItem.Broker))
                    gr.DrawString(mdItem.Broker, GeneralSettings.MainTextFont, textBrush, r, stringFormat);
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            // Near alignment puts broker names at the left edge, and ellipsis trimming shortens
            // names that are too long for the cell.
            stringFormat = new StringFormat
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter,
                FormatFlags = StringFormatFlags.NoClip
            };
        }

        public override void Localize()
        {
            base.Localize();
            bool isAsk = this.ItemType == ScalperDataItemType.Ask;
            // Both branches give the same text, so ask and bid columns share one header and
            // tooltip.
            this.HeaderText = isAsk ? loc._("Best offer broker") : loc._("Best offer broker");
            this.ToolTip = isAsk ? loc._("Best offer broker") : loc._("Best offer broker");
        }
    }
}
