/*
 * Tests the table parts behind a panel's menu. It covers the alerts a table reads from its
 * settings, the alert condition editor, grouping rows as the feed adds them, position rows across
 * two connections, and templates saved to and read from file. Most tests build a bare table
 * through NewTable over a NativeControlStub with the shared two-column layout and dispose it at
 * the end. The alert condition test swaps Application.Instance for a recording application and
 * puts the old one back. The positions test runs inside a panel from TableAlertTests.WithPanel.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Renderers.Table;
using TradingPlatform.Start;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class TablePanelMenuTests
    {
        /// <summary>
        /// Shared by every table NewTable makes: column 0 is Time and column 1 is Side, both
        /// compared as strings.
        /// </summary>
        private static readonly ObjectColumn<string[]>[] Columns =
        {
            ObjectColumn<string[]>.Of("Time", TableComparingType.String, t => t[0]),
            ObjectColumn<string[]>.Of("Side", TableComparingType.String, t => t[1]),
        };

        /// <summary>
        /// Resources are initialized before the table is built, and the table is initialized with
        /// an item that has columns but no data; the caller disposes the table.
        /// </summary>
        private static Table NewTable()
        {
            Resources.Initialize();
            var table = new Table(new NativeControlStub(), null);
            table.Initialize(new ObjectItem<string[]>(Columns), null);
            return table;
        }

        /// <summary>
        /// A table's alerts (its filter and search alert, which every table holds) are read back from
        /// the settings they are written under, as Duplicate, Save Template and Save panel as default do.
        /// </summary>
        [Fact]
        public void ATablesAlertsAreReadFromTheSettingsTheyAreWrittenUnder()
        {
            using Table table = NewTable();
            List<AlertData> alerts = table.GetAletrsData();

            Assert.Single(alerts, a => a.FilterAlert);
            Assert.Single(alerts, a => a.SearchAlert);
            // Both alerts list the table's columns in the table's order.
            Assert.All(alerts, a => Assert.Equal(new[] { "Time", "Side" }, a.Columns.Select(c => c.Name)));
        }

        /// <summary>
        /// A condition of a table's alert: the Price column picked in its column list offers the number
        /// comparisons, and the group hands the change on.
        /// </summary>
        [Fact]
        public void ThePriceColumnPickedInAnAlertConditionOffersTheNumberComparisons()
        {
            Resources.Initialize();
            var columns = new[]
            {
                ObjectColumn<object[]>.Of("Time", TableComparingType.DateTime, t => t[0]),
                ObjectColumn<object[]>.Of("Price", TableComparingType.Double, t => t[1]),
            };
            using var table = new Table(new NativeControlStub(), null);
            table.Initialize(new ObjectItem<object[]>(columns), null);
            // The filter alert's columns serve as the condition's column list; catalog[0] is Time,
            // so the condition starts on Time.
            List<ColumnBaseInformation> catalog = table.GetAletrsData().Single(a => a.FilterAlert).Columns;
            var page = new PageModel();
            // The current application is kept so the finally block can restore it after Install
            // replaces it.
            IApplication host = Application.Instance;
            OpeningApplication application = OpeningApplication.Install(new SettingsStore(null));
            try
            {
                var group = new ConditionGroupViewController(page, new ConditionGroup { ConditionItems = { new ConditionItem { Column = catalog[0] } } }, catalog, null);
                int changes = 0;
                // ValueChanged is counted from before Initialize, so any change raised during
                // setup is counted too.
                group.ValueChanged += v => changes++;
                group.Initialize();
                group.Populate();
                // Clicks the list whose element Id ends in the list name plus ".Value", then takes
                // the items from the last plugin that click opened.
                List<ComboItem> Open(string list)
                {
                    page.Click(page.Elements.Single(e => e.Id.EndsWith(list + ".Value")).Id);
                    return application.Opened.Last().Parameters.Values.OfType<List<ComboItem>>().Single();
                }

                // Invoking the Price item's Action stands for picking it.
                Open("columnCombobox").Single(i => i.Title == "Price").Action();

                // Once Price is picked, the condition list offers number comparisons such as
                // MoreThan.
                Assert.Contains("MoreThan", Open("conditionCombobox").Select(i => i.Title));
                // Exactly one change: picking the column raises ValueChanged once, and setup
                // raises none.
                Assert.Equal(1, changes);
            }
            finally
            {
                typeof(Application).GetProperty(nameof(Application.Instance)).SetValue(null, host);
            }
        }

        /// <summary>
        /// Rows the feed adds to a grouped table go under their own group's header row.
        /// </summary>
        [Fact]
        public void RowsAddedToAGroupedTableGoUnderTheirOwnGroup()
        {
            using Table table = NewTable();
            // One row exists before grouping and the rest come after it, so the test covers both
            // Regroup and adding rows to a grouped table.
            table.AddItem(new ObjectItem<string[]>(Columns, new[] { "17:30:01", "Sell" }));
            // GroupIndex 1 groups by Side.
            table.GroupIndex = 1;
            table.Regroup();
            foreach (string[] trade in new[] { new[] { "17:30:02", "Buy" }, new[] { "17:30:03", "Sell" }, new[] { "17:30:04", "Buy" } })
                table.AddItem(new ObjectItem<string[]>(Columns, trade));

            string group = null;
            // Each data row must match the Side of the nearest header above it; a row before any
            // header compares with null and fails.
            foreach (TableRow row in table.RowsArray)
            {
                if (row is TableGroupRow header)
                    group = header.GroupValue;
                else
                    Assert.Equal(group, row.cells[1].FormattedValue);
            }
            // Two Buy and two Sell rows give two headers, with Buy first even though the first row
            // added was Sell.
            Assert.Equal(new[] { "Buy", "Sell" }, table.RowsArray.OfType<TableGroupRow>().Select(g => g.GroupValue));
        }

        /// <summary>
        /// A positions panel on two connections that shows the first's position P1: the second's position,
        /// numbered P1 too, gets a row of its own.
        /// </summary>
        [Fact]
        public void ThePositionOfASecondConnectionHasItsOwnRow()
        {
            // Thirty buys of 1 at 50.00, one per second from 14:30:01 to 14:30:30; the "00" format
            // pads the seconds.
            var trades = Enumerable.Range(1, 30).Select(i => "2026-12-07T14:30:" + i.ToString("00") + "Z,buy,50.00,1").ToList();
            TableAlertTests.WithPanel(Plugin.POSITIONS_PANEL, trades, (panel, symbol, account, application) =>
            {
                string feed = Path.GetTempFileName();
                // The second feed has its own symbol and account but the same trades.
                File.WriteAllLines(feed, new[] { "# symbol=OTHER tick=0.25 account=OtherDemo balance=100000 replay=2026-12-07T14:30:00Z" }.Concat(trades));
                Connection connection = Core.Instance.Connections.Connect(feed);
                try
                {
                    Core.Instance.Connections.StartReplays();
                    // Places a market buy of 1, using the first market order type the symbol
                    // allows.
                    void Buy(Symbol traded, Account owner) => Core.Instance.PlaceOrder(new PlaceOrderRequestParameters { Symbol = traded, Account = owner, Side = Side.Buy, OrderTypeId = traded.GetAlowedOrderTypes(OrderTypeUsage.Order).First(t => t.Behavior == OrderTypeBehavior.Market).Id, Quantity = 1 });
                    Buy(symbol, account);
                    // Waiting for the first row before the second buy keeps the two positions
                    // apart.
                    Assert.True(NativeControlStub.WaitFor(() => panel.Table.GetItems<Position>().Count == 1));
                    Buy(Core.Instance.Symbols.Single(s => s.Name == "OTHER"), Core.Instance.Accounts.Single(a => a.Name == "OtherDemo"));
                    // Both connections number their positions P1, so the test waits until two
                    // positions with that Id exist before checking the panel.
                    Assert.True(NativeControlStub.WaitFor(() => Core.Instance.Positions.Count(p => p.Id == "P1") == 2));

                    // Two rows show that the panel does not merge positions by Id alone.
                    Assert.True(NativeControlStub.WaitFor(() => panel.Table.GetItems<Position>().Count == 2));
                }
                finally
                {
                    // The second connection is removed in finally, and its feed file is deleted
                    // after it.
                    Core.Instance.Connections.RemoveConnection(connection);
                    File.Delete(feed);
                }
            });
        }

        /// <summary>
        /// A template saved from a table's settings is kept in the program's templates folder and,
        /// read back from there, applies to another table.
        /// </summary>
        [Fact]
        public void ATemplateSavedFromATableAppliesToAnotherReadBackFromItsFile()
        {
            using Table saved = NewTable();
            // Asc false and GroupIndex 1 are the values the applied table must show below.
            saved.Asc = false;
            saved.GroupIndex = 1;

            // Saved under the panel name and the template name, with the table's settings wrapped
            // in one group named "Settings".
            PanelTemplates.Save("TemplateTestPanel", "descending", new List<SettingItem> { new SettingItemGroup("Settings", saved.Settings) });
            using Table applied = NewTable();
            // The single group read back holds the list of setting items, which is given to a
            // fresh table.
            applied.Settings = (IList<SettingItem>)PanelTemplates.Settings("TemplateTestPanel", "descending").Single().Value;

            Assert.Contains("descending", PanelTemplates.Names("TemplateTestPanel"));
            Assert.False(applied.Asc);
            Assert.Equal(1, applied.GroupIndex);
            // The template file is named after the panel and kept in the templates folder.
            File.Delete(Path.Combine(FilesHelper.PathTemplatesFolder, "TemplateTestPanel.xml"));
        }
    }
}
