/*
 * Builds a market depth model from a temporary feed file and checks the rows it derives from the
 * book. The file is written first and a connection is made from it. The model then gets its symbol
 * and height before RecalculateItems fills the ask and bid rows. The finally block undoes all
 * three steps in reverse order.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using Xunit;

namespace TradingPlatform.Tests.Ladder
{
    public class MarketDepthRowsTests
    {
        /// <summary>
        /// The market depth model lists each side of the book from the best price, with the running
        /// total size and the size-weighted average price down to each row, one level colour per row.
        /// </summary>
        [Fact]
        public void RowsCarryRunningTotalAndAveragePriceFromTheBestPrice()
        {
            string feed = Path.GetTempFileName();
            File.WriteAllLines(feed, new[]
            {
                "# symbol=MDTEST tick=0.25 account=MdDemo balance=100000",
                "2026-12-07T14:30:00Z,buy,100.00,1",
                "2026-12-07T14:30:01Z,ask,100.50,3",
                "2026-12-07T14:30:01Z,ask,100.25,2",
                "2026-12-07T14:30:01Z,bid,100.00,4",
                "2026-12-07T14:30:01Z,bid,99.75,6"
            });
            var connection = Core.Instance.Connections.Connect(feed);
            var model = new MDDataModel();
            try
            {
                model.Symbol = Core.Instance.Symbols.First(s => s.Name == "MDTEST");
                model.Height = 95;
                model.RecalculateItems();

                Assert.Equal(new[] { 100.25, 100.50 }, model.AskItems.Select(i => i.Price));
                // Running totals on the ask side: 2 at 100.25, then 2 + 3 = 5 at 100.50.
                Assert.Equal(new[] { 2.0, 5.0 }, model.AskItems.Select(i => i.valTL));
                // 100.4 is (100.25 × 2 + 100.50 × 3) / 5 = 502 / 5, compared to six decimal
                // places.
                Assert.Equal(100.4, model.AskItems[1].valTR, 6);
                Assert.Equal(new[] { 100.00, 99.75 }, model.BidItems.Select(i => i.Price));
                // 99.85 is (100.00 × 4 + 99.75 × 6) / 10 = 998.5 / 10, and BidsTotal is the same 4
                // + 6.
                Assert.Equal(99.85, model.BidItems[1].valTR, 6);
                Assert.Equal(10, model.BidsTotal);
                // Each bid row gets its own colour, and the row further from the best price gets a
                // darker one.
                Assert.Equal(Color.FromArgb(101, 41, 0), model.BidItems[0].BackColor);
                Assert.Equal(Color.FromArgb(87, 35, 0), model.BidItems[1].BackColor);
            }
            finally
            {
                // Cleanup runs in reverse of setup: the model first, then the connection, then the
                // feed file.
                model.Dispose();
                Core.Instance.Connections.RemoveConnection(connection);
                File.Delete(feed);
            }
        }
    }
}
