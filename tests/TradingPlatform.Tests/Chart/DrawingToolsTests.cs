using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;
using TradingPlatform.Start;
using TradingPlatform.Tests.Views;
using Xunit;
using PlatformChart = TradingPlatform.PresentationLayer.Renderers.Chart.Chart;

namespace TradingPlatform.Tests.Chart
{
    public class DrawingToolsTests
    {
        /// <summary>
        /// A finished line ends its drawing command: one press of the next tool starts that tool.
        /// </summary>
        [Fact]
        public void AfterADrawingOnePressStartsTheNextTool()
        {
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                Draw(feed, DrawingType.Line);

                chart.CommandProcessor.ExecuteCommand(new CreationDrawingChartCommand(chart, DrawingType.Line));

                Assert.Equal(DrawingType.Line, chart.NewToolStrategy.CurrentTool?.Type);
            }
        }

        /// <summary>
        /// Ctrl+Z takes back a drawing, and Ctrl+Y puts it back at the price it was drawn at (rebuilt from the kind its
        /// tool reports, which for the Drawings menu's Fibonacci arcs is not the menu's kind).
        /// </summary>
        [Fact]
        public void UndoTakesBackADrawingAndRedoRestoresIt()
        {
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                int before = chart.Drawings.GetAll(null).Count;
                double price = Draw(feed, DrawingType.FibonacciArcs);

                chart.ProcessKeyDown(new NativeKeyEventArgs(NativeKey.Z, NativeModifierKeys.Control));
                Assert.True(NativeControlStub.WaitFor(() => DrawingsOf(chart).Count == before));
                chart.ProcessKeyDown(new NativeKeyEventArgs(NativeKey.Y, NativeModifierKeys.Control));
                Assert.True(NativeControlStub.WaitFor(() => DrawingsOf(chart).Count == before + 1));

                Assert.Equal(price, ((DataCacheTool)chart.Drawings.GetAll(null).Last()).Points[0][1]);
            }
        }

        /// <summary>
        /// A drag undone with the line's adding is redone on the line that Ctrl+Y rebuilt, which keeps the line's id.
        /// </summary>
        [Fact]
        public void ADragRedoneAfterItsLinesAddingMovesTheLineAgain()
        {
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                DataCacheTool Line() => (DataCacheTool)chart.Drawings.GetAll(null).Last();
                Draw(feed, DrawingType.HorizontalLine);
                feed.Frame().Dispose();
                var at = new Point(ScreenPoint(feed, Line(), 0).X + 60, ScreenPoint(feed, Line(), 0).Y);
                feed.Native.Click(at, new Point(at.X, at.Y + 30));
                double moved = Line().Points[0][1];

                chart.CommandProcessor.Undo();
                chart.CommandProcessor.Undo();
                chart.CommandProcessor.Redo();
                chart.CommandProcessor.Redo();

                Assert.Equal(moved, Line().Points[0][1]);
            }
        }

        /// <summary>
        /// Delete removes the selected drawings and Ctrl+Z brings them back (rebuilt from the kind their tools report).
        /// </summary>
        [Fact]
        public void UndoBringsBackADeletedDrawing()
        {
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                Draw(feed, DrawingType.FibonacciTimeZones);
                int drawn = chart.Drawings.GetAll(null).Count;
                chart.ProcessKeyDown(new NativeKeyEventArgs(NativeKey.A, NativeModifierKeys.Control));
                chart.ProcessKeyDown(new NativeKeyEventArgs(NativeKey.Delete, default));
                Assert.True(drawn > chart.Drawings.GetAll(null).Count);

                chart.ProcessKeyDown(new NativeKeyEventArgs(NativeKey.Z, NativeModifierKeys.Control));

                Assert.True(NativeControlStub.WaitFor(() => chart.Drawings.GetAll(null).Count == drawn));
            }
        }

        /// <summary>
        /// Each kind the tools' factory makes a tool for (the Drawings menu's names) and each kind the objects toolbar
        /// offers (the kind its tool reports), drawn with a click for each of its points, is added with its first point
        /// at the clicked price, and a frame of the chart then logs no error. The TPA strategy tool is left out: it runs
        /// on the host's strategy, which the program doesn't have.
        /// </summary>
        [Fact]
        public void EveryToolIsDrawnAtTheClickedPriceWithoutAnError()
        {
            Program.LoadTheme();
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                feed.Frame().Dispose();
                var toolbar = ((Lazy<DrawingType[]>)typeof(Program).Assembly.GetType("TradingPlatform.Start.ChartPanel").GetField("ObjectsToolbarTools", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Value;
                var failures = Enum.GetValues(typeof(DrawingType)).Cast<DrawingType>().Where(type => DataCacheTool.Create(type) != null)
                    .Concat(toolbar).Distinct().Where(type => type != DrawingType.TPAStrategy)
                    .Select(type => type + ": " + DrawLogged(feed, type)).Where(result => !result.EndsWith(": ")).ToList();

                Assert.Empty(failures);
            }
        }

        /// <summary>
        /// Of the 45 kinds of the chart's Drawings menu, the 29 that have a tool in the program start drawing it
        /// (22 of them have it under another name); the rest start nothing.
        /// </summary>
        [Fact]
        public void DrawingsMenuItemsStartTheirTools()
        {
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                var menu = (List<NativeMenuItem>)typeof(PlatformChart).GetMethod("GetDefaultChartMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(chart, null);
                var items = menu.Single(item => item.Text == "ChartDrawings").Items.Where(group => group.Items != null).SelectMany(group => group.Items).ToList();
                int started = 0;
                foreach (var item in items)
                {
                    item.ExecuteAction();
                    if (chart.NewToolStrategy.CurrentTool != null)
                        started++;
                    chart.CancelAction(CancelReason.Unknown);
                }

                Assert.Equal((45, 29), (items.Count, started));
            }
        }

        /// <summary>
        /// The ABC pattern's legs, which its view draws as its general lines, are drawn between its points.
        /// </summary>
        [Fact]
        public void AbcPatternLegsAreDrawn()
        {
            Program.LoadTheme();
            using (var feed = new FeedChart())
            {
                Draw(feed, DrawingType.ABCPattern);
                var tool = (DataCacheTool)feed.Chart.Drawings.GetAll(null).Last();
                using (var bitmap = feed.Frame())
                {
                    var converter = feed.Chart.MainWindow.PointsConverter;
                    int x = (int)((converter.GetScreenX(tool.Points[0][0]) + converter.GetScreenX(tool.Points[1][0])) / 2);
                    int y = (int)((converter.GetScreenY(tool.Points[0][1]) + converter.GetScreenY(tool.Points[1][1])) / 2);
                    Assert.Contains(Enumerable.Range(-2, 5), dx => Close(bitmap.GetPixel(x + dx, y), tool.Pen.Color));
                }
            }
        }

        /// <summary>
        /// A custom profile is placed with its two anchors: the second click ends it, at the price clicked, also when
        /// the chart draws it between the clicks.
        /// </summary>
        [Fact]
        public void ACustomProfileIsPlacedWithTwoClicks()
        {
            Program.LoadTheme();
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                double price = chart.MainWindow.PointsConverter.GetDataY(ClickPoint(feed, 1).Y);
                chart.CommandProcessor.ExecuteCommand(new CreationDrawingChartCommand(chart, DrawingType.CustomProfile));
                feed.Native.Click(ClickPoint(feed, 0));
                feed.Frame().Dispose();
                feed.Native.Click(ClickPoint(feed, 1));

                Assert.Null(chart.NewToolStrategy.CurrentTool);
                Assert.Equal(price, ((DataCacheTool)chart.Drawings.GetAll(null).Last()).Points[1][1]);
            }
        }

        /// <summary>
        /// The Fibonacci fans' 100 level runs level with the first point: its ray ends at that point's height.
        /// </summary>
        [Fact]
        public void TheFibonacciFansLevel100IsLevelWithTheFirstPoint()
        {
            Program.LoadTheme();
            using (var feed = new FeedChart())
            {
                Draw(feed, DrawingType.FibonacciFans);
                var fans = (FibonacciFansDataCacheTool)feed.Chart.Drawings.GetAll(null).Last();
                feed.Frame().Dispose();

                int y = ScreenPoint(feed, fans, 0).Y;
                Assert.InRange(fans.levelsOptions.Single(level => level.Level == 100).screenPoints[0], y - 1, y + 1);
            }
        }

        /// <summary>
        /// A selected circle has handles on the points placed, and its edge's handle resizes it; its outline has none
        /// (a handle's fill would hide the outline there), and a drag from its outline moves the whole circle.
        /// </summary>
        [Fact]
        public void ASelectedCircleHasHandlesOnlyOnItsPlacedPoints()
        {
            Program.LoadTheme();
            using (var feed = new FeedChart())
            {
                feed.Frame().Dispose();
                Draw(feed, DrawingType.Circle);
                var tool = (DataCacheTool)feed.Chart.Drawings.GetAll(null).Last();
                feed.Frame().Dispose();
                Point edge = ClickPoint(feed, 1);
                double edgeTime = tool.Points[1][0];
                feed.Native.Click(ClickPoint(feed, 0));
                feed.Native.Click(edge, new Point(edge.X + 20, edge.Y));
                Assert.NotEqual(edgeTime, tool.Points[1][0]);

                using (var bitmap = feed.Frame())
                {
                    var converter = feed.Chart.MainWindow.PointsConverter;
                    var screen = tool.Points.Select(p => new Point((int)Math.Round(converter.GetScreenX(p[0])), (int)Math.Round(converter.GetScreenY(p[1])))).ToList();
                    var window = feed.Chart.MainWindow.ClientRectangle;
                    // Clear of the window's edges, of the info line at its top and of the placed points' handles.
                    var inside = new Rectangle(window.Left + 20, window.Top + 40, window.Width - 40, window.Height - 60);
                    var outline = screen.Skip(tool.PointLevel).Where(p => inside.Contains(p) && screen.Take(tool.PointLevel).All(q => Math.Abs(p.X - q.X) + Math.Abs(p.Y - q.Y) > 12)).ToList();
                    Assert.All(outline, p => Assert.Contains(Enumerable.Range(0, 9), i => Close(bitmap.GetPixel(p.X + i % 3 - 1, p.Y + i / 3 - 1), tool.Pen.Color)));

                    double centre = tool.Points[0][1];
                    feed.Native.Click(outline[0], new Point(outline[0].X, outline[0].Y + 30));
                    Assert.NotEqual(centre, tool.Points[0][1]);
                }
            }
        }

        /// <summary>
        /// A label placed as the objects toolbar places it shows its text at its corner, the top left one, below the info
        /// line docked at the chart's top.
        /// </summary>
        [Fact]
        public void ALabelShowsItsTextAtItsCorner()
        {
            Program.LoadTheme();
            using (var feed = new FeedChart())
            {
                feed.Native.Move(ClickPoint(feed, 0));
                using (var before = feed.Frame())
                {
                    Draw(feed, DrawingType.Label);
                    var label = (LabelDataCacheTool)feed.Chart.Drawings.GetAll(null).Last();
                    var window = feed.Chart.MainWindow.ClientRectangle;
                    var corner = new Point(window.Left + label.XDistance, window.Top + feed.Chart.InfoWindowRenderer.LastBounds.Height + label.YDistance);
                    using (var after = feed.Frame())
                        Assert.True(Enumerable.Range(0, 30 * 15).Count(i => after.GetPixel(corner.X + i % 30, corner.Y + i / 30) != before.GetPixel(corner.X + i % 30, corner.Y + i / 30)) > 20);
                }
            }
        }

        /// <summary>
        /// A chart given another's settings (as a duplicate or a template gives them) takes its drawings, its line and
        /// those the symbol's charts share, with nothing logged.
        /// </summary>
        [Fact]
        public void AChartGivenAnothersSettingsTakesItsLine()
        {
            using (var feed = new FeedChart())
            using (var other = new FeedChart())
            {
                Draw(feed, DrawingType.Line);
                int expected = other.Chart.Drawings.GetAll(null).Count + feed.Chart.Drawings.GetAll(null).Count;

                Assert.Equal(string.Empty, NativeControlStub.Logged(() => other.Chart.Settings = feed.Chart.Settings));
                Assert.Equal(expected, other.Chart.Drawings.GetAll(null).Count);
            }
        }

        /// <summary>
        /// A chart template saved with a line, an alert line, a Fibonacci retracement, fans and price expansion (a level of each
        /// disabled, one with its own caption colour) and applied (read back from its file) brings all back at their price,
        /// drawn, the Fibonacci drawings with their levels, with nothing logged, also when the mouse moves beside them.
        /// </summary>
        [Fact]
        public void AnAppliedChartTemplateBringsBackItsLines()
        {
            Program.LoadTheme();
            using (var feed = new FeedChart())
            {
                void RemoveAll() => feed.Chart.Drawings.GetAll(null).ForEach(feed.Chart.Drawings.Remove);
                RemoveAll();
                double price = Draw(feed, DrawingType.HorizontalLine);
                Draw(feed, DrawingType.AlertHorizontalLine);
                Draw(feed, DrawingType.FibonacciRetracement);
                Draw(feed, DrawingType.FibonacciFans);
                Draw(feed, DrawingType.FiboPriceExpansion);
                string Levels() => string.Join("; ", feed.Chart.Drawings.GetAll(null).OfType<BaseFibonacciDataCacheTool>().SelectMany(f => f.levelsOptions)
                    .Select(l => $"{l.Level} {l.IsEnabled} {l.UseCustom} {l.Line.Color.ToArgb()} {l.Line.Style} {l.Line.Width} {l.CaptionFont} {l.CaptionFontColor.ToArgb()}"));
                var fibonacci = feed.Chart.Drawings.GetAll(null).OfType<BaseFibonacciDataCacheTool>().ToList();
                fibonacci.ForEach(f => f.levelsOptions[1].IsEnabled = false);
                fibonacci[0].levelsOptions[2].CaptionFontColor = Color.Red;
                string levels = Levels();
                PanelTemplates.Save(feed.Panel.PluginInfo.Name, "lines", feed.Panel.SettingsToDuplicate);
                RemoveAll();
                using (var empty = feed.Frame())
                {
                    string logged = NativeControlStub.Logged(() =>
                    {
                        typeof(Plugin).GetMethod("ApplyTemplateClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(feed.Panel, new object[] { new NativeMenuItem { Text = "lines" } });
                        // The mouse left of the drawings, which hit-test each level, the disabled ones never drawn.
                        feed.Native.Move(new Point(ClickPoint(feed, 0).X - 50, ClickPoint(feed, 0).Y));
                    });
                    File.Delete(Path.Combine(FilesHelper.PathTemplatesFolder, feed.Panel.PluginInfo.Name + ".xml"));

                    Assert.Equal(string.Empty, logged);
                    Assert.Equal(new[] { price, price, price, price, price }, feed.Chart.Drawings.GetAll(null).Select(d => ((DataCacheTool)d).Points[0][1]));
                    Assert.Equal(levels, Levels());
                    int y = ClickPoint(feed, 0).Y;
                    using (var after = feed.Frame())
                        Assert.True(Enumerable.Range(0, after.Width).Count(x => after.GetPixel(x, y) != empty.GetPixel(x, y)) > after.Width / 2);
                }
            }
        }

        /// <summary>
        /// A right click on a line that the mouse is over but that is not selected opens the line's menu with its entries:
        /// its settings, set as default, remove, a separator, lock and availability; its Lock locks that line.
        /// </summary>
        [Fact]
        public void AHoveredLinesMenuHoldsItsEntries()
        {
            using (var feed = new FeedChart())
            {
                Draw(feed, DrawingType.Line);
                feed.Frame().Dispose();
                var drawn = (DataCacheTool)feed.Chart.Drawings.GetAll(null).Last();
                Point a = ScreenPoint(feed, drawn, 0), b = ScreenPoint(feed, drawn, 1);
                feed.Native.Click(new Point(a.X, b.Y + 40));
                feed.Native.Click(new Point((a.X + b.X) / 2, (a.Y + b.Y) / 2), button: NativeMouseButtons.Right);

                var menu = ((OpeningApplication)Application.Instance).Opened.Last().Parameters.GetValue<NativeContextMenu>(PluginArgNames.sender);
                Assert.Empty(feed.Chart.AllWindowsSelectedTools);
                Assert.Equal(6, menu.Items.Count(item => item.Visible));
                var line = feed.Chart.AllWindowsHoverAndSelectedTools.Single();
                menu.Items.Single(item => item.Visible && item.Text?.EndsWith("Lock") == true).Action(null);
                Assert.True(line.Locked);
            }
        }

        /// <summary>
        /// A line set to All, with its All and its adding undone and redone, is on both charts once, and Ctrl+Z takes it
        /// off both. A line is on its chart alone; its menu's Availability entry All, then ticked, shows it on a second chart of its
        /// symbol, and OnlyThis takes it back. With the chart's default All a new line shows there at once, and Ctrl+Z
        /// takes that line, not the chart's own one. A copy, pasted after the line moved, lands where the line was at the
        /// copy, on this chart alone (OnlyThis ticked), and deleted it is not in the chart's settings. Ctrl+Z of All on the
        /// chart's own line, after the undone delete of its toolbar, takes it back off the second chart.
        /// </summary>
        [Fact]
        public void AvailabilityShowsALineOnTheSymbolsChartsAndACopyKeepsItsPlace()
        {
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                var panel = NativeWindowStub.Open(Plugin.CHART);
                var second = (PlatformChart)typeof(ChartPanel).GetField("chart", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
                bool OnSecond(DataCacheTool tool) => second.ToolsRenderer.AllTools.Any(view => view.dataCacheTool == tool);
                Point On(DataCacheTool tool) => new Point(ScreenPoint(feed, tool, 0).X + 60, ScreenPoint(feed, tool, 0).Y);
                DataCacheTool Drawn()
                {
                    var before = chart.Drawings.GetAll(null);
                    Draw(feed, DrawingType.HorizontalLine);
                    return (DataCacheTool)chart.Drawings.GetAll(null).Except(before).Single();
                }
                List<NativeMenuItem> Availability(DataCacheTool tool)
                {
                    feed.Frame().Dispose();
                    feed.Native.Click(On(tool), button: NativeMouseButtons.Right);
                    var menu = ((OpeningApplication)Application.Instance).Opened.Last().Parameters.GetValue<NativeContextMenu>(PluginArgNames.sender);
                    return menu.Items.Single(item => item.Text == "Availability.Key").Items;
                }

                try
                {
                    // All, Ctrl+Z twice and Ctrl+Y twice: the line that Ctrl+Y of its adding rebuilt takes back its number, and
                    // Ctrl+Y of All moves that line, once; Ctrl+Z until the history is spent leaves no line on either chart.
                    var line = Drawn();
                    Availability(line)[0].Action(null);
                    chart.CommandProcessor.Undo();
                    chart.CommandProcessor.Undo();
                    chart.CommandProcessor.Redo();
                    chart.CommandProcessor.Redo();
                    var redone = (DataCacheTool)chart.Drawings.GetAll(null).Single();
                    Assert.True(redone.Id == line.Id && OnSecond(redone));
                    while (chart.CommandProcessor.CanUndo())
                        chart.CommandProcessor.Undo();
                    Assert.Empty(chart.Drawings.GetAll(null));
                    Assert.Empty(second.ToolsRenderer.AllTools);

                    line = Drawn();
                    Assert.False(OnSecond(line));
                    Assert.Equal(new[] { ("All", false), ("OnlyThis", true) }, Availability(line).Select(item => (item.Text, item.Checked)));
                    Availability(line)[0].Action(null);
                    Assert.True(OnSecond(line) && Availability(line)[0].Checked);
                    Availability(line)[1].Action(null);
                    Assert.False(OnSecond(line));
                    // Out of the way of the lines drawn next.
                    feed.Frame().Dispose();
                    feed.Native.Click(On(line), new Point(On(line).X, On(line).Y - 40));

                    chart.DefaultDrawingAvailability = DrawingAvailability.All;
                    Drawn();
                    chart.CommandProcessor.Undo();
                    Assert.Equal(new[] { line }, chart.Drawings.GetAll(null));
                    var shared = Drawn();
                    Assert.True(OnSecond(shared));
                    double price = shared.Points[0][1];
                    feed.Frame().Dispose();
                    feed.Native.Click(On(shared));
                    chart.CommandProcessor.ExecuteCommand(new CopySelectedDrawingsChartCommand(chart));
                    feed.Native.Click(On(shared), new Point(On(shared).X, On(shared).Y + 30));
                    var before = chart.Drawings.GetAll(null);
                    chart.CommandProcessor.ExecuteCommand(new PasteSelectedDrawingsChartCommand(chart));

                    Assert.NotEqual(price, shared.Points[0][1]);
                    var copy = (DataCacheTool)chart.Drawings.GetAll(null).Except(before).Single();
                    Assert.Equal(price, copy.Points[0][1]);
                    feed.Frame().Dispose();
                    feed.Native.Click(On(copy));
                    Assert.Equal(new[] { false, true }, Availability(copy).Select(item => item.Checked));
                    chart.Drawings.Remove(copy);
                    var settings = new SettingsHolder((IList<SettingItem>)new SettingsHolder(feed.Panel.SettingsToDuplicate).GetValueOrDefault("Settings").Value);
                    Assert.DoesNotContain(Resources._drawing + copy.Id, ((List<SettingItem>)settings.GetValueOrDefault(Resources.Drawings).Value).Select(item => item.Name));

                    // All, then the drawing toolbar's delete, undone: the line rebuilt keeps its id, and Ctrl+Z of All finds it.
                    Availability(line)[0].Action(null);
                    chart.CommandProcessor.ExecuteCommand(new RemoveDrawingChartCommand(line.GetRelatedCollection(chart), line));
                    chart.CommandProcessor.Undo();
                    line = (DataCacheTool)chart.Drawings.FindById(line.Id);
                    Assert.NotNull(line);
                    Assert.NotSame(shared, line);
                    chart.CommandProcessor.Undo();
                    Assert.False(OnSecond(line));
                }
                finally
                {
                    // The symbol's charts share them beyond this test's charts.
                    foreach (var drawing in chart.Drawings.GetAll(null))
                        chart.Drawings.Remove(drawing);
                    panel.Window.Close();
                }
            }
        }

        /// <summary>
        /// A press takes a line of width 1 (a horizontal line, a trend line's handle) within a few pixels of it, and
        /// not 20 px beside it; a drag moves the line as far as the mouse goes.
        /// </summary>
        [Fact]
        public void APressTakesALineOnlyAFewPixelsBesideIt()
        {
            using (var feed = new FeedChart())
            {
                Draw(feed, DrawingType.Line);
                var line = (DataCacheTool)feed.Chart.Drawings.GetAll(null).Last();
                Draw(feed, DrawingType.HorizontalLine);
                feed.Frame().Dispose();
                Point a = ScreenPoint(feed, line, 0), b = ScreenPoint(feed, line, 1);
                // 20 px below the horizontal line, and 20 px each way past the trend line's end (28 px from it).
                foreach (var beside in new[] { new Point(a.X + 60, a.Y + 20), new Point(b.X + 20, b.Y + 20) })
                {
                    feed.Native.Click(beside);
                    Assert.Empty(feed.Chart.AllWindowsSelectedTools);
                }

                feed.Native.Click(new Point(a.X + 60, a.Y + 2));
                Assert.Single(feed.Chart.AllWindowsSelectedTools);
                // Dragged, it goes as far as the mouse from the press, the way before the drag starts too.
                var level = (DataCacheTool)feed.Chart.Drawings.GetAll(null).Last();
                feed.Native.Click(new Point(a.X + 60, a.Y + 2), new Point(a.X + 60, a.Y + 32));
                Assert.InRange(ScreenPoint(feed, level, 0).Y, a.Y + 29, a.Y + 31);
                double price = line.Points[1][1];
                feed.Native.Click(new Point(b.X + 3, b.Y + 3));
                feed.Native.Click(new Point(b.X + 3, b.Y + 3), new Point(b.X, b.Y + 40));
                Assert.NotEqual(price, line.Points[1][1]);
            }
        }

        /// <summary>
        /// A press takes an extended line on its ray past its second point, as it is drawn there, and not 20 px beside it.
        /// </summary>
        [Fact]
        public void APressTakesALineOnItsRay()
        {
            using (var feed = new FeedChart())
            {
                Draw(feed, DrawingType.ExtendedLine);
                var line = (DataCacheTool)feed.Chart.Drawings.GetAll(null).Last();
                feed.Frame().Dispose();
                Point a = ScreenPoint(feed, line, 0), b = ScreenPoint(feed, line, 1);
                // Half the line's length past b; the line is steep, so beside it is to the right.
                var ray = new Point(b.X + (b.X - a.X) / 2, b.Y + (b.Y - a.Y) / 2);
                feed.Native.Click(new Point(ray.X + 20, ray.Y));
                Assert.Empty(feed.Chart.AllWindowsSelectedTools);
                feed.Native.Click(new Point(ray.X + 2, ray.Y));
                Assert.Single(feed.Chart.AllWindowsSelectedTools);
            }
        }

        /// <summary>The chart's drawings, read again where Ctrl+Z or Ctrl+Y, which run on a worker thread, changed them meanwhile.</summary>
        private static List<IDrawing> DrawingsOf(PlatformChart chart)
        {
            while (true)
            {
                try
                {
                    return chart.Drawings.GetAll(null);
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>Draws a tool of the kind with a click for each of its points; gives the price of the first click.</summary>
        internal static double Draw(FeedChart feed, DrawingType type, Action afterFirstClick = null)
        {
            var chart = feed.Chart;
            double price = chart.MainWindow.PointsConverter.GetDataY(ClickPoint(feed, 0).Y);
            chart.CommandProcessor.ExecuteCommand(new CreationDrawingChartCommand(chart, type));
            for (int i = 0; chart.NewToolStrategy.CurrentTool != null && i < 10; i++)
            {
                feed.Native.Click(ClickPoint(feed, i));
                if (i == 0)
                    afterFirstClick?.Invoke();
            }
            return price;
        }

        /// <summary>What went wrong drawing a tool of the kind and painting it; empty when nothing did.</summary>
        private static string DrawLogged(FeedChart feed, DrawingType type)
        {
            var chart = feed.Chart;
            try
            {
                int before = chart.Drawings.GetAll(null).Count;
                double price = 0;
                string logged = NativeControlStub.Logged(() =>
                {
                    // A frame while the tool is being drawn, its next point under the mouse: the chart draws it as it will be.
                    price = Draw(feed, type, () =>
                    {
                        feed.Native.Move(ClickPoint(feed, 1));
                        feed.Frame().Dispose();
                    });
                    // The mouse over the drawing just made, as it is after the last click.
                    feed.Native.Move(ClickPoint(feed, 0));
                    feed.Frame().Dispose();
                });
                var drawings = chart.Drawings.GetAll(null);
                if (drawings.Count != before + 1)
                    return "not added";
                if (((DataCacheTool)drawings.Last()).Points[0][1] != price)
                    return "first point at " + ((DataCacheTool)drawings.Last()).Points[0][1] + ", clicked " + price;
                // Errors of the drawing's own code (the chart's other work may log its own meanwhile).
                return logged.Contains("ToolView") || logged.Contains("DataCacheTool") ? logged.Split('\n').First(line => line.Contains("Exception")) : string.Empty;
            }
            finally
            {
                foreach (var drawing in chart.Drawings.GetAll(null).ToList())
                    chart.Drawings.Remove(drawing);
            }
        }

        /// <summary>
        /// The i-th point of a drawing: left of the chart's trading panels, 25 px apart, up and down in turn.
        /// </summary>
        private static Point ClickPoint(FeedChart feed, int i)
        {
            var window = feed.Chart.MainWindow.ClientRectangle;
            return new Point(window.Left + 60 + 25 * i, window.Top + window.Height * (i % 2 + 1) / 3);
        }

        /// <summary>Where the drawing's i-th point is on the screen (its time is that of the bar clicked).</summary>
        private static Point ScreenPoint(FeedChart feed, DataCacheTool tool, int i)
        {
            var converter = feed.Chart.MainWindow.PointsConverter;
            return new Point((int)Math.Round(converter.GetScreenX(tool.Points[i][0])), (int)Math.Round(converter.GetScreenY(tool.Points[i][1])));
        }

        private static bool Close(Color a, Color b) => Math.Abs(a.R - b.R) + Math.Abs(a.G - b.G) + Math.Abs(a.B - b.B) < 120;

        /// <summary>
        /// A label at the top left corner is drawn below the info line docked at the chart's top (which takes the clicks
        /// on it), and a click on it there selects it.
        /// </summary>
        [Fact]
        public void ALabelAtTheTopIsSelectedBelowTheInfoLine()
        {
            Program.LoadTheme();
            using (var feed = new FeedChart())
            {
                Draw(feed, DrawingType.Label);
                var label = (LabelDataCacheTool)feed.Chart.Drawings.GetAll(null).Last();
                feed.Frame().Dispose();
                var info = feed.Chart.InfoWindowRenderer;
                Assert.Equal(InfoWindowDockingType.Top, info.Docked);
                Assert.Empty(feed.Chart.AllWindowsSelectedTools);

                feed.Native.Click(new Point(feed.Chart.MainWindow.ClientRectangle.Left + label.XDistance + 5, info.LastBounds.Bottom + label.YDistance + 5));

                Assert.Single(feed.Chart.AllWindowsSelectedTools);
            }
        }
    }
}
