using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Table;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class TableFilterTests
    {
        /// <summary>
        /// A text column's filter on the filter popup's page: the value checked there is the only one
        /// the table's rows keep.
        /// </summary>
        [Fact]
        public void TheValueCheckedOnTheFilterPageIsTheOnlyOneTheRowsKeep()
        {
            WithFilterPage("Side", (page, shown) =>
            {
                PageElement buy = page.Elements.SkipWhile(e => e.Text != "Buy").First(e => e.Kind == ElementKind.Check);
                page.Check(buy.Id, true);

                Assert.Equal(new[] { 100.0, 100.5 }, shown());
            });
        }

        /// <summary>
        /// A number column's range typed on the filter page: the rows keep the prices at least the
        /// From value and less than the To value.
        /// </summary>
        [Fact]
        public void TheRangeTypedOnTheFilterPageIsTheOnlyOneTheRowsKeep()
        {
            WithFilterPage("Price", (page, shown) =>
            {
                page.Edit(page.Elements.SkipWhile(e => e.Text != "From (at least)").First(e => e.Kind == ElementKind.Edit).Id, "100.25");
                page.Edit(page.Elements.SkipWhile(e => e.Text != "To (less than)").First(e => e.Kind == ElementKind.Edit).Id, "100.75");

                Assert.Equal(new[] { 100.25, 100.5 }, shown());
            });
        }

        /// <summary>
        /// The start's time and sales panel on a buy at 100.00, a sell at 100.25, a buy at 100.50 and a sell at
        /// 100.75: the filter popup that a press on the column header's filter zone opens, on its page; gives the
        /// page and the prices of the rows shown, lowest first.
        /// </summary>
        private static void WithFilterPage(string column, Action<PageModel, Func<IEnumerable<double>>> test)
        {
            string[] trades = { "2026-12-07T14:30:00Z,buy,100.00,1", "2026-12-07T14:30:00Z,sell,100.25,1", "2026-12-07T14:30:00Z,buy,100.50,1", "2026-12-07T14:30:00Z,sell,100.75,1" };
            TableAlertTests.WithPanel(Plugin.TIMES_SALES, trades, (panel, symbol, account, application) =>
            {
                Core.Instance.Connections.StartReplays();
                Assert.True(NativeControlStub.WaitFor(() => panel.Table.RowsArray.Count == 4));
                // The table's frames lay out the header's filter zones once its control is shown; the zone is pressed.
                var native = (NativeControlStub)typeof(Renderer).GetProperty("NativeControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel.Table);
                native.Displayed = true;
                panel.Table.OnResize();
                Point zone = default;
                Assert.True(NativeControlStub.WaitFor(() =>
                {
                    Rectangle filter = panel.Table.columns.Single(c => c.HeaderText == column).FilterRect;
                    zone = new Point(filter.Left + filter.Width / 2, filter.Top + filter.Height / 2);
                    return panel.Table.HitTest(zone).Zone == TableZone.HeaderFilter;
                }));
                native.Click(zone);
                Assert.Equal(Plugin.TABLE_FILTER_MENU, application.Opened.LastOrDefault()?.Name);
                var page = new PageModel();
                Plugin popup = NativeWindowStub.Open(application.Opened.Last().Name, application.Opened.Last().Parameters, page);
                try
                {
                    test(page, () => panel.Table.RowsArray.Where(r => r.Visible).Select(r => ((Last)r.item.DataObject).Price).OrderBy(p => p));
                }
                finally
                {
                    popup.Window.Close();
                }
            });
        }
    }
}
