using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers;
using TradingPlatform.PresentationLayer.Renderers.Table;
using TradingPlatform.Start;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class TableAlertTests
    {
        private static readonly Color Blue = Color.FromArgb(33, 150, 243);

        /// <summary>
        /// A time and sales panel's settings: an alert added with the Alerts group's button, whose
        /// condition is a price above 100 and whose action (the one Add makes) colours the row, colours
        /// the row of a trade at 100.25 once it is switched on and applied, and no row once its
        /// condition is a price above 200 and applied.
        /// </summary>
        [Fact]
        public void AnAlertAddedOnTheSettingsScreenColoursTheRowsItsConditionMeets()
        {
            WithAlert((page, pick, table) =>
            {
                page.Check(j.ll.걎걯() + ".Value", true);
                page.Click("settings_apply");

                Assert.True(NativeControlStub.WaitFor(() => table.RowsArray.Any(r => r.BackColor.ToArgb() == Blue.ToArgb()), 10));

                page.Edit(page.Elements.Single(e => e.Id.EndsWith("valueTextField.Value")).Id, "200");
                page.Click("settings_apply");

                Assert.True(NativeControlStub.WaitFor(() => table.RowsArray.All(r => r.BackColor == Color.Empty && r.ForeColor == Color.Empty)));
            });
        }

        /// <summary>
        /// An alert whose condition is a price crossing 100 upwards colours the row of a price that
        /// rises from 99 to 101.
        /// </summary>
        [Fact]
        public void ACrossUpAlertColoursARowWhosePriceRisesThroughItsValue()
        {
            Resources.Initialize();
            var columns = new[] { ObjectColumn<double[]>.Of("Price", TableComparingType.Double, t => t[0]) };
            using var table = new Table(new NativeControlStub(), null);
            table.Initialize(new ObjectItem<double[]>(columns), null);
            List<ColumnBaseInformation> catalog = table.GetAletrsData().Single(a => a.FilterAlert).Columns;
            var coloring = FillAction.ColoringRowDefaultSettings.ToList();
            coloring.Add(new SettingItemInteger(ConditionItem.ACTION_CODE, (int)TableAlertActionCodes.ColoringRow));
            var condition = new ConditionItem { Column = catalog.Single(), ConditionType = TableConditionType.CrossUp, ConditionValue = 100d };
            table.SetAlertsData(new List<AlertData>
            {
                new AlertData { Name = "cross", Enabled = true, Columns = catalog, Groups = { new ConditionGroup { ConditionItems = { condition } } }, Actions = { new ActionWrapper { Items = coloring } } }
            });
            var price = new[] { 99d };
            var item = new ObjectItem<double[]>(columns, price);
            table.AddItem(item);

            price[0] = 101;
            item.QuickTableRow.FillRowByItem(item);

            Assert.True(NativeControlStub.WaitFor(() => item.QuickTableRow.BackColor.ToArgb() == Blue.ToArgb()));
        }

        /// <summary>
        /// An alert's condition group of ten rows, populated a second time, counts its rows once: a row
        /// added then leaves its add button enabled, as the cap is twenty rows.
        /// </summary>
        [Fact]
        public void AConditionGroupPopulatedAgainCountsItsRowsOnce()
        {
            Resources.Initialize();
            using var table = new Table(new NativeControlStub(), null);
            table.Initialize(new ObjectItem<double[]>(new[] { ObjectColumn<double[]>.Of("Price", TableComparingType.Double, t => t[0]) }), null);
            List<ColumnBaseInformation> catalog = table.GetAletrsData().Single(a => a.FilterAlert).Columns;
            var conditionGroup = new ConditionGroup();
            conditionGroup.ConditionItems.AddRange(Enumerable.Range(0, 10).Select(i => new ConditionItem { Column = catalog[0] }));
            var page = new PageModel();
            var group = new ConditionGroupViewController(page, conditionGroup, catalog, null);
            group.Initialize();
            group.Populate();
            group.Populate();
            string add = page.Elements.Single(e => e.Kind == ElementKind.Button && e.Id.StartsWith(group.ElementId + "add")).Id;

            page.Click(add);

            Assert.Equal(11, conditionGroup.ConditionItems.Count);
            Assert.False(page.Elements.Single(e => e.Id == add).Disabled);
        }

        /// <summary>
        /// A condition added to a positions panel's alert starts on the table's first column, the
        /// text column Symbol, without a fault, and offers the comparisons of text.
        /// </summary>
        [Fact]
        public void AConditionOnATextColumnOffersTheComparisonsOfText()
        {
            WithScreen(Plugin.POSITIONS_PANEL, new string[0], (page, pick, panel) =>
            {
                Assert.Equal(string.Empty, NativeControlStub.Logged(() => AddCondition(page)));

                var comparisons = pick("conditionCombobox.Value", null).Parameters.Values.OfType<List<ComboItem>>().Single();
                Assert.Equal(new[] { "Equals", "NotEquals", "Contains", "NotContains" }, comparisons.Select(i => i.Title));
            });
        }

        /// <summary>
        /// The alert's Clone button adds to the table a copy of the alert (applied) with its condition on Price.
        /// </summary>
        [Fact]
        public void CloneCopiesTheAlertWithItsCondition()
        {
            WithAlert((page, pick, table) =>
            {
                page.Click("settings_apply");
                Assert.Equal(string.Empty, NativeControlStub.Logged(() => page.Click(page.Elements.Single(e => e.Text == "Clone").Id)));

                AlertData clone = table.GetAletrsData().Single(a => a.Name == "Action 1 - clone");
                Assert.Equal("Price", clone.Groups.Single().ConditionItems.Single().Column.Name);
            });
        }

        /// <summary>
        /// An alert named "A&amp;B", applied, and applied again with a message "Tom's &amp; Co", shows its
        /// name as typed; its Clone opens the clone, whose name and message show as typed.
        /// </summary>
        [Fact]
        public void AnAlertsNameAndMessageStayAsTypedThroughApplyAndClone()
        {
            WithScreen(Plugin.TIMES_SALES, new string[0], (page, pick, panel) =>
            {
                page.Click(page.Elements.Single(e => e.Text == "Add alert").Id);
                string name = page.Elements.Single(e => e.Kind == ElementKind.Edit && e.Value == "Action 1").Id;
                page.Edit(name, "A&B");
                page.Click("settings_apply");
                page.Click(page.Elements.Single(e => e.Text == "Actions_Container_Add").Id);
                pick(".actionType.Value", "Message");
                Func<PageElement> text = () => page.Elements.Single(e => e.Id.EndsWith(j.ll.걎검() + ".Value"));
                page.Edit(text().Id, "Tom's & Co");
                page.Click("settings_apply");
                Assert.Equal("A&B", page.Elements.Single(e => e.Id == name).Value);
                page.Click(page.Elements.Single(e => e.Text == "Clone").Id);

                Assert.Equal("A&B - clone", page.Elements.Single(e => e.Id == name).Value);
                Assert.Equal("Tom's & Co", text().Value);
            });
        }

        /// <summary>
        /// Each kind the action's list offers can be picked: its editor shows without a fault, and the
        /// table's alert then holds an action of that kind once applied.
        /// </summary>
        [Fact]
        public void EveryOfferedActionKindCanBePickedAndTheTableTakesIt()
        {
            WithAlert((page, pick, table) =>
            {
                string logged = NativeControlStub.Logged(() =>
                {
                    foreach (TableAlertActionCodes code in ActionsContainerTemplateViewController.RegisteredActions)
                    {
                        pick(".actionType.Value", code.GetDescription());
                        page.Click("settings_apply");

                        AlertData alert = table.GetAletrsData().Single(a => a.Name == "Action 1");
                        Assert.Equal((int)code, alert.Actions.Single().Items.GetItemByName(ConditionItem.ACTION_CODE).Value);
                    }
                });
                Assert.Equal(string.Empty, logged);
            });
        }

        /// <summary>
        /// A cell colouring with the Size column also picked in its column list colours the row's
        /// Size cell.
        /// </summary>
        [Fact]
        public void ACellColouringColoursTheColumnPickedInItsList()
        {
            WithAlert((page, pick, table) =>
            {
                pick(".actionType.Value", "Coloring cell");
                var menu = (TableStringFilterMenu)pick(j.ll.걎겈(), null).Parameters.Values.OfType<TableFilterMenu>().Single();
                TableStringFilterMenuItem size = menu.Items.Single(i => i.Key == "Size");
                size.IsChecked = true;
                menu.ItemCheckedChanged(size);
                page.Check(j.ll.걎걯() + ".Value", true);
                page.Click("settings_apply");

                Assert.True(NativeControlStub.WaitFor(() => table.RowsArray.Any(r => r.cells[2].BackColorRecover.ToArgb() == Blue.ToArgb()), 10));
            });
        }

        /// <summary>
        /// A time and sales panel with one trade replayed at 100.25, its Panel Settings on the page with an alert
        /// added with the Alerts group's button: condition Price MoreThan 100, one action (the colouring of the row
        /// that the action list's Add makes), not switched on; the trade is replayed two seconds later. The test
        /// gets the page, a pick (as WithScreen's) and the panel's table.
        /// </summary>
        private static void WithAlert(Action<PageModel, Func<string, string, ApplicationCommandOpenPlugin>, Table> test)
        {
            WithScreen(Plugin.TIMES_SALES, new[] { "2026-12-07T14:29:00Z,buy,100.00,1", "2026-12-07T14:30:02Z,buy,100.25,2" }, (page, pick, panel) =>
            {
                AddCondition(page);
                pick("columnCombobox.Value", "Price");
                pick("conditionCombobox.Value", "MoreThan");
                page.Edit(page.Elements.Single(e => e.Id.EndsWith("valueTextField.Value")).Id, "100");
                page.Click(page.Elements.Single(e => e.Text == "Actions_Container_Add").Id);
                Core.Instance.Connections.StartReplays();
                test(page, pick, panel.Table);
            });
        }

        /// <summary>
        /// The table panel of that name (as WithPanel's) with its Panel Settings screen on the page. The test gets the
        /// page, a pick (a click on the element whose id ends so, and the item of that title, if one is given,
        /// taken from the list it opens; the open command is given back) and the panel.
        /// </summary>
        private static void WithScreen(string name, IEnumerable<string> lines, Action<PageModel, Func<string, string, ApplicationCommandOpenPlugin>, TablePlugin> test)
        {
            WithPanel(name, lines, (panel, symbol, account, application) =>
            {
                var page = new PageModel();
                Plugin screen = NativeWindowStub.Open(Plugin.SETTINGS_SCREEN, new PluginParameters(PluginArgNames.plugin, new PanelSettingsPlugin(panel)), page);
                try
                {
                    ApplicationCommandOpenPlugin Pick(string id, string title)
                    {
                        page.Click(page.Elements.Single(e => e.Id.EndsWith(id)).Id);
                        ApplicationCommandOpenPlugin opened = application.Opened.Last();
                        if (title != null)
                            opened.Parameters.Values.OfType<List<ComboItem>>().SingleOrDefault()?.Single(i => i.Title == title).Action();
                        return opened;
                    }
                    test(page, Pick, panel);
                }
                finally
                {
                    screen.Window.Close();
                }
            });
        }

        /// <summary>An alert added with the Alerts group's button, and a condition row added to it.</summary>
        private static void AddCondition(PageModel page)
        {
            page.Click(page.Elements.Single(e => e.Text == "Add alert").Id);
            page.Click(page.Elements.Single(e => e.Kind == ElementKind.Button && e.Id.StartsWith(j.ll.걎겲() + "_") && e.Id.Contains(j.ll.걮검())).Id);
        }

        /// <summary>
        /// The start's table panel of that name on the symbol ALERTS (tick 0.25, account AlertsDemo) of a feed of
        /// the lines given, replayed from 14:30 on 2026-12-07 once the test starts the replays, with the start's
        /// IApplication in place; gives the panel, the symbol, the account and the application, which keeps what
        /// the program opens.
        /// </summary>
        internal static void WithPanel(string name, IEnumerable<string> lines, Action<TablePlugin, Symbol, Account, OpeningApplication> test)
        {
            string feed = Path.GetTempFileName();
            File.WriteAllLines(feed, new[] { "# symbol=ALERTS tick=0.25 account=AlertsDemo balance=100000 replay=2026-12-07T14:30:00Z" }.Concat(lines));
            Resources.Initialize();
            IApplication host = Application.Instance;
            Connection connection = Core.Instance.Connections.Connect(feed);
            Symbol symbol = Core.Instance.Symbols.First(s => s.Name == "ALERTS");
            OpeningApplication application = OpeningApplication.Install(new SettingsStore(symbol));
            var panel = (TablePlugin)NativeWindowStub.Open(name, new PluginParameters("symbol", symbol));
            try
            {
                test(panel, symbol, Core.Instance.Accounts.First(a => a.Name == "AlertsDemo"), application);
            }
            finally
            {
                panel.Window.Close();
                typeof(Application).GetProperty(nameof(Application.Instance)).SetValue(null, host);
                Core.Instance.Connections.RemoveConnection(connection);
                File.Delete(feed);
            }
        }

        /// <summary>
        /// An enabled message alert whose condition an orders panel's working order meets, its text
        /// edited on the Panel Settings: nothing is said on the edit, nor when Add alert shows the page again
        /// with the edit still pending; the alert's Clone applies it first, so the alert and its clone say the new text.
        /// The clone, renamed and applied, keeps its editor open, and its button shows the new name. Renamed to the
        /// first alert's name and applied, it stays the one open; the first's button opens the first, which takes an edit and Apply.
        /// </summary>
        [Fact]
        public void AnEnabledAlertsEditWaitsThroughAddAlertAndCloneAppliesIt()
        {
            WithScreen(Plugin.ORDERS_PANEL, new string[0], (page, pick, panel) =>
            {
                Symbol symbol = Core.Instance.Symbols.First(s => s.Name == "ALERTS");
                Core.Instance.PlaceOrder(new PlaceOrderRequestParameters { Symbol = symbol, Account = Core.Instance.Accounts.First(a => a.Name == "AlertsDemo"), Side = Side.Buy, OrderTypeId = symbol.GetAlowedOrderTypes(OrderTypeUsage.Order).First(t => t.Behavior == OrderTypeBehavior.Limit).Id, Price = 90, Quantity = 1 });
                Assert.True(NativeControlStub.WaitFor(() => panel.Table.RowsArray.Count == 1));
                AddCondition(page);
                pick("columnCombobox.Value", "Price");
                pick("conditionCombobox.Value", "MoreThan");
                page.Edit(page.Elements.Single(e => e.Id.EndsWith("valueTextField.Value")).Id, "0");
                page.Click(page.Elements.Single(e => e.Text == "Actions_Container_Add").Id);
                pick(".actionType.Value", "Message");
                page.Check(j.ll.걎걯() + ".Value", true);
                page.Click("settings_apply");
                string text = page.Elements.Single(e => e.Id.EndsWith(j.ll.걎검() + ".Value")).Id;

                Assert.Equal(string.Empty, NativeControlStub.Logged(() => page.Edit(text, "m1")));
                Assert.DoesNotContain("m1", NativeControlStub.Logged(() => page.Click(page.Elements.Single(e => e.Text == "Add alert").Id)));
                string logged = NativeControlStub.Logged(() => page.Click(page.Elements.Single(e => e.Text == "Action 1").Id.Replace(".name", ".action0")));
                Assert.Contains("Alert Action 1: m1", logged);
                Assert.Contains("Alert Action 1 - clone: m1", logged);

                string name = page.Elements.Single(e => e.Kind == ElementKind.Edit && e.Value == "Action 1 - clone").Id;
                page.Edit(name, "Zed");
                page.Click("settings_apply");
                Assert.Equal(new[] { "Alerts", "Action 1", "Action 2", "Zed", "Filter" }, page.Elements.Where(e => e.Id.EndsWith(".name")).Select(e => e.Text));
                Assert.Equal("Zed", page.Elements.Single(e => e.Id == name).Value);

                page.Edit(name, "Action 1");
                page.Click("settings_apply");
                Assert.Equal(3, page.Elements.Count(e => e.Template == "Setting.ClosedAlert"));
                page.Click(page.Elements.First(e => e.Text == "Action 1").Id);
                page.Edit(name, "Drei");
                page.Click("settings_apply");
                Assert.Equal(new[] { "Alerts", "Drei", "Action 2", "Action 1", "Filter" }, page.Elements.Where(e => e.Id.EndsWith(".name")).Select(e => e.Text));
                Assert.Equal("Drei", page.Elements.Single(e => e.Id == name).Value);
            });
        }
    }
}
