/*
 * Draws a ladder column that shows the price of each implied book entry on one side of the book.
 * Draw chooses AskItems for an Ask column and BidItems otherwise. For every entry whose Type
 * matches, it fills a tick-high row with the entry's background, draws a separator under it on a
 * horizontal grid, and writes the price formatted by the level-2 model's symbol. The centred
 * StringFormat comes from OnThemeChanged, and Localize sets side-specific header and tooltip text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;


namespace ScalperColumns // ImpliedBookPriceColumn.cs
{
    /// <summary>
    ///  Column with implied book orders on ladder, it shows the price
    /// </summary>
    internal class ImpliedBookPriceColumn : ColumnBase
    {
        private StringFormat stringFormat;
        public ImpliedBookPriceColumn(ScalperGeneralSettings generalSettings, MDDataModel dataModel,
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

            if (this.ItemType == ScalperDataItemType.Ask)
                items = DataModel.AskItems;
            else
                items = DataModel.BidItems;

            for (var i = 0; i < items.Count; ++i)
            {
                var mdItem = items[i];

                // A non-matching entry is skipped but keeps its slot, because the row position
                // comes from the list index i.
                if (mdItem.Type != this.ItemType)
                    continue;

                // Row i starts i tick heights below the column top; for example, with Rectangle.Y
                // 10 and a 19-pixel tick, row 4 begins at 86.
                var y = Rectangle.Y + i * Level2Model.Tick_HeightPixel;
                Rectangle r = new Rectangle(Rectangle.X, y, Rectangle.Width, Level2Model.Tick_HeightPixel);

                SolidBrush backgroundBrush = new SolidBrush(mdItem.BackColor);
                gr.FillRectangle(backgroundBrush, r);

                // The separator is drawn on the row's last pixel line, Bottom - 1, so the next
                // row's fill does not cover it.
                if (this.GeneralSettings.GridType == GridType.Horizontal)
                {
                    //draw separator
                    gr.DrawLine(mdItem.separatorPen, r.X, r.Bottom - 1, r.Right, r.Bottom - 1);
                }

                SolidBrush textBrush = new SolidBrush(mdItem.FontColor);
                //draw main text
                var formattedValue = Level2Model.Symbol.FormatPrice(mdItem.Price);
                gr.DrawString(formattedValue, GeneralSettings.MainTextFont, textBrush, r, stringFormat);
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            // Centre alignment puts the price in the middle of the cell, and ellipsis trimming
            // shortens text that is too wide.
            stringFormat = new StringFormat()
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter,
                FormatFlags = StringFormatFlags.NoClip
            };
        }

        public override void Localize()
        {
            base.Localize();
            // Any ItemType other than Ask gets the bid wording.
            bool isAsk = this.ItemType == ScalperDataItemType.Ask;
            this.HeaderText = isAsk ? loc._("Implied Ask price") : loc._("Implied Bid price");
            this.ToolTip = isAsk ? loc._("Implied Ask price where current broker is a bid") : loc._("Implied Bid price where current broker is an offer");
        }
    }
}
