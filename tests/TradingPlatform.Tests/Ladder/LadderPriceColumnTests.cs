using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Controls;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.Tests.Views;
using Xunit;
using static TradingPlatform.Tests.Ladder.LadderClickOrderTests;

namespace TradingPlatform.Tests.Ladder
{
    /// <summary>
    /// The ladder's price column, the platform's own (겱것) as the DOM control places it.
    /// </summary>
    public class LadderPriceColumnTests
    {
        /// <summary>
        /// After the ladder was scrolled away, a double click on the price column centres it on the
        /// price again, for the control's height, and its rows show the centred prices at once,
        /// without a quote coming (the feed is quiet).
        /// </summary>
        [Fact]
        public void DoubleClickOnPriceColumnCentresTheLadder()
        {
            WithPriceColumn((dom, native, model, price) =>
            {
                dom.ResetScale();
                double centred = model.Tick_Top, centredRow = Rows(model)[0].Price;
                model.ScrollUp(10);
                model.RecalculateItems();
                Assert.NotEqual(centred, model.Tick_Top);

                native.Click(Row(price, model, 3));
                native.Click(Row(price, model, 3), clicks: 2);

                Assert.Equal(centred, model.Tick_Top, 6);
                NativeControlStub.WaitFor(() => Rows(model)[0].Price == centredRow, 1);
                Assert.Equal(centredRow, Rows(model)[0].Price);
            });
        }

        /// <summary>
        /// Dragging down over the price column by three rows shows prices three ticks higher at the
        /// top; once the button is up, moving the mouse scrolls no more.
        /// </summary>
        [Fact]
        public void DragOnPriceColumnScrollsByTheRowsCrossed()
        {
            WithPriceColumn((dom, native, model, price) =>
            {
                double top = model.Tick_Top;

                native.Click(Row(price, model, 5), Row(price, model, 8));
                Assert.Equal(top + 3 * 0.25, model.Tick_Top, 6);

                native.Move(Row(price, model, 2));
                Assert.Equal(top + 3 * 0.25, model.Tick_Top, 6);
            });
        }

        /// <summary>
        /// Shift+click on the price column marks the price under the mouse; another Shift+click on it
        /// takes the mark off.
        /// </summary>
        [Fact]
        public void ShiftClickOnPriceColumnTogglesTheMarkOfThatPrice()
        {
            WithPriceColumn((dom, native, model, price) =>
            {
                var column = Field(price, typeof(PriceColumnRenderer), "column");
                var marks = (HashSet<double>)column.GetType().GetField("markedPrices", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(column);
                native.ModifierKeys = NativeModifierKeys.Shift;

                native.Click(Row(price, model, 4));
                Assert.Equal(new[] { Rows(model)[4].Price }, marks.ToArray());

                native.Click(Row(price, model, 4));
                Assert.Empty(marks);
            });
        }

        /// <summary>
        /// A price marked with Shift+click: the entry of the price column's context menu for the price under the
        /// mouse takes that mark off.
        /// </summary>
        [Fact]
        public void ThePriceColumnsMenuEntryForTheMarkedPriceTakesItsMarkOff()
        {
            WithPriceColumn((dom, native, model, price) =>
            {
                var column = Field(price, typeof(PriceColumnRenderer), "column");
                var marks = (HashSet<double>)column.GetType().GetField("markedPrices", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(column);
                native.ModifierKeys = NativeModifierKeys.Shift;
                native.Click(Row(price, model, 4));
                Assert.Single(marks);

                NativeMenuItem entry = price.GenerateContextMenu().First().Items.First();
                entry.Action(entry);

                Assert.Empty(marks);
            });
        }

        /// <summary>
        /// The row of the session's high is drawn in the theme's high colour while the ladder shows
        /// the day's high and low, and plainly once it doesn't.
        /// </summary>
        [Fact]
        public void SessionHighRowIsMarkedWhileHighLowIsShown()
        {
            WithPriceColumn((dom, native, model, price) =>
            {
                int row = Rows(model).FindIndex(it => it.Price == 100.50);
                var accent = ThemeManager.Instance.CurrentTheme.AccentColor.ToArgb();
                Func<int> pixel = () =>
                {
                    using (var bitmap = new Bitmap(native.Size.Width, native.Size.Height))
                    {
                        using (var gr = Graphics.FromImage(bitmap))
                            price.Draw(gr);
                        return bitmap.GetPixel(price.Rectangle.X + 8, price.Rectangle.Y + row * model.Tick_HeightPixel + 4).ToArgb();
                    }
                };

                Assert.True(row >= 0);
                Assert.Equal(accent, pixel());
                dom.DayHighLowVisible = false;
                Assert.NotEqual(accent, pixel());
            });
        }

        /// <summary>
        /// The ladder of LadderClickOrderTests, its rows built, with its price column and model.
        /// </summary>
        private static void WithPriceColumn(Action<DOMControl, NativeControlStub, DOMDataModelBase, PriceColumnRenderer> test)
        {
            WithLadder((dom, native, symbol, bidColumn, level2) =>
            {
                var model = (DOMDataModelBase)level2;
                NativeControlStub.WaitFor(() => Rows(model).Any(it => it.Price == 100.50));
                test(dom, native, model, (PriceColumnRenderer)Field(dom, typeof(DOMControl), "_priceColumnRenderer"));
            });
        }

        /// <summary>
        /// The middle of the price column's row.
        /// </summary>
        private static Point Row(PriceColumnRenderer price, Level2ModelBase model, int row) =>
            new Point(price.Rectangle.X + price.Rectangle.Width / 2, price.Rectangle.Y + row * model.Tick_HeightPixel + model.Tick_HeightPixel / 2);
    }
}
