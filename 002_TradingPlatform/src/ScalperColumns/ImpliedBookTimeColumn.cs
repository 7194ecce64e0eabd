/*
 * Draws a ladder column that shows the quote time of each implied book entry on one side of the
 * book. Draw takes AskItems for an Ask column and BidItems otherwise. For each entry whose Type
 * matches the column, it fills a tick-high row with the entry's background and adds a separator
 * line on a horizontal grid. It then converts the entry's UTC quote time to the selected time zone
 * and writes it as hours, minutes and seconds. OnThemeChanged builds the left-aligned format used
 * for the text, and Localize sets the header and tooltip for each side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;


namespace ScalperColumns // ImpliedBookTimeColumn.cs
{
    /// <summary>
    /// Shows the time of each implied book order in the DOM ladder
    /// </summary>
    internal class ImpliedBookTimeColumn : ColumnBase
    {
        private StringFormat stringFormat;

        public ImpliedBookTimeColumn(ScalperGeneralSettings generalSettings, MDDataModel dataModel,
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

                // The skipped entry's index is still counted, so later rows keep their positions.
                if (mdItem.Type != this.ItemType)
                    continue;

                // With Rectangle.Y 20 and Tick_HeightPixel 19, row 5 begins at 20 + 95 = 115.
                var y = Rectangle.Y + i * Level2Model.Tick_HeightPixel;
                Rectangle r = new Rectangle(Rectangle.X, y, Rectangle.Width, Level2Model.Tick_HeightPixel);

                SolidBrush backgroundBrush = new SolidBrush(mdItem.BackColor);
                gr.FillRectangle(backgroundBrush, r);

                // The line is drawn at Bottom - 1 so that it falls inside this row.
                if (this.GeneralSettings.GridType == GridType.Horizontal)
                {
                    //draw separator
                    gr.DrawLine(mdItem.separatorPen, r.X, r.Bottom - 1, r.Right, r.Bottom - 1);
                }

                SolidBrush textBrush = new SolidBrush(mdItem.FontColor);
                //draw main text
                var time = Core.Instance.TimeUtils.ConvertFromUTCToSelectedTimeZone(mdItem.QuoteDateTime); 
                // HH is the 24-hour clock, so a quote at 2:05:09 pm shows as 14:05:09, and the
                // date is not shown.
                var formattedValue = time.ToString("HH:mm:ss");
                gr.DrawString(formattedValue, GeneralSettings.MainTextFont, textBrush, r, stringFormat);
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            // Near alignment left-aligns the time, and NoClip lets the text draw past the layout
            // rectangle.
            stringFormat = new StringFormat()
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
            // Only Ask gets the ask wording; any other type gets the bid wording.
            bool isAsk = this.ItemType == ScalperDataItemType.Ask;
            this.HeaderText = isAsk ? loc._("Implied Ask time") : loc._("Implied Bid time");
            this.ToolTip = isAsk ? loc._("Implied Ask time shows time of each order in Implied book, where current broker is bid") : loc._("Implied Bid shows time of each order in Implied book, where current broker is offer");
        }
    }
}
