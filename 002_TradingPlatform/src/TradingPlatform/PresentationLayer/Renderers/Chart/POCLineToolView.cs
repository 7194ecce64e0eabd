/*
 * Draws a point-of-control line tool on the chart: the base horizontal line at the POC price, an
 * optional second POC line, and two clickable menus for choosing the volume field and the time
 * range the POC is computed over. The view takes its chart from the first Draw call, then
 * subscribes to chart mouse events that feed both menus, and unsubscribes in Dispose. Menu choices
 * write the new field or range into the POCLineDataCacheTool, ask it to recache or reload, and
 * raise its DisplayedParametersChanged event, which runs UpdateTexts to refresh the menu captions.
 * TickAsync re-checks rolling ranges and reloads when their start shifts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TimeZone = TradingPlatform.BusinessLayer.TimeZone;
using Application = TradingPlatform.PresentationLayer.Plugins.Application;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class POCLineToolView : HorizontalLineToolView
    {
        /// <summary>
        /// Menu for picking the volume field; its items are rebuilt by GetNativeMenuItemsDownArrow
        /// each time they are requested.
        /// </summary>
        private Menu menu;
        /// <summary>
        /// Menu for picking the time range; it is drawn to the right of the field menu.
        /// </summary>
        private Menu rangeMenu;

        /// <summary>
        /// The same object as the base class's dataCacheTool, held as its POC-specific type so POC
        /// members can be reached without casting.
        /// </summary>
        private POCLineDataCacheTool pocLineCacheTool;

        /// <summary>
        /// Set on the first Draw from the render parameters and null until then; the menu item
        /// builders and UpdateTexts return early or return empty lists while it is null.
        /// </summary>
        protected Chart chart;

        public override string Title => DrawingType.POCLine.GetDescription();

        private bool allowChangeRange = false;
        protected bool AllowChangeRange { get => allowChangeRange; set => allowChangeRange = value; }

        private bool allowChangeDataType = false;
        protected bool AllowChangeDataType { get => allowChangeDataType; set => allowChangeDataType = value; }

        public POCLineToolView(DataCacheTool dataCacheTool) : base(dataCacheTool)
        {
            pocLineCacheTool = dataCacheTool as POCLineDataCacheTool;
            // Any change raised by the cache tool, including those from this view's own menu
            // actions, runs UpdateTexts again.
            pocLineCacheTool.DisplayedParametersChanged += CacheTool_DisplayedParametersChanged;

            AllowChangeRange = true;
            AllowChangeDataType = true;

            // Items come from handlers, so the checked states follow the cache tool's current
            // field and range each time the menu builds its items.
            menu = new Menu
            {
                GetNativeMenuItemsHandler = GetNativeMenuItemsDownArrow,
            };
            rangeMenu = new Menu
            {
                GetNativeMenuItemsHandler = GetNativeMenuItemsUpArrow,
            };
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            base.Draw(gr, ww, param);
            // On the first draw the view captures the chart, hooks the mouse events once, and
            // fills the menu captions now that the symbol is known.
            if (chart == null)
            {
                chart = param.EvnorixChart;
                SubsribeChart(chart);
                UpdateTexts();
            }
            var pocLineCacheTool = (this.dataCacheTool as POCLineDataCacheTool);
            // The second POC line is considered only when it is enabled and its price has been
            // computed, meaning it is not NaN.
            if (pocLineCacheTool != null && pocLineCacheTool.ShowPOC2 && !double.IsNaN(pocLineCacheTool.POC2Price))
            {
                bool needDraw = true;
                if (needDraw && pocLineCacheTool.MaximumAllowedDeviationFromPOCPercent > 0)
                {
                    // Percent by which the second POC's value falls short of the main POC's: with
                    // POCValue 1000 and POC2Value 800, 100 - 80 = 20, so a maximum of 15 hides the
                    // line. A maximum of zero or less skips this check.
                    var deviationPercent = 100 - pocLineCacheTool.POC2Value / pocLineCacheTool.POCValue * 100;
                    if (deviationPercent > pocLineCacheTool.MaximumAllowedDeviationFromPOCPercent)
                    {
                        needDraw = false;
                    }
                }
                if (needDraw && pocLineCacheTool.MinimumDeviationPOCTicks > 1)
                {
                    // Distance between the two POC prices in ticks: a POC of 100.00, a POC2 of
                    // 99.75 and a tick size of 0.25 give 1 tick, which is below a minimum of 3, so
                    // the line is skipped. Minimums of 1 or less skip this check.
                    if (Math.Abs(pocLineCacheTool.POCPrice - pocLineCacheTool.POC2Price) / chart.Model.CurrentSymbolTickSize < pocLineCacheTool.MinimumDeviationPOCTicks)
                    {
                        needDraw = false;
                    }
                }
                if (needDraw)
                {
                    // The second line runs from the anchor x to the window's right edge at the
                    // screen y of POC2Price, and extends left only when LeftRay is set.
                    var y = (int)Math.Round(ww.PointsConverter.GetScreenY(pocLineCacheTool.POC2Price));
                    var rayType = pocLineCacheTool.LeftRay ? DrawingRayType.LeftRay : DrawingRayType.NoRay;
                    DrawLineWithRay(gr, ww, screenPoints[0][0], y, ww.ClientRectangle.Right, y, rayType, pocLineCacheTool.poc2Pen, pocLineCacheTool.poc2Pen, false, dataCacheTool.PenHalo);
                    // The caption reads "price - value" and is placed by the same billet rules as
                    // the main line's caption.
                    var poc2Text = chart.Model.Symbol.FormatPrice(pocLineCacheTool.POC2Price) + " - " + VolumeAnalysisUtils.GetValueString(pocLineCacheTool.POC2Value, pocLineCacheTool.Field, chart.Model.Symbol, chart.FormattedValueProvider);
                    CalculatePosForBillet(gr, ww, ww.ClientRectangle, pocLineCacheTool.BilletPosition, poc2Text, pocLineCacheTool.RayType, pocLineCacheTool.Font,
                        screenPoints[0][0], y, 0, floatingRightDeltaX, out int posX, out int posY);
                    DrawBilletWithText(gr, poc2Text, pocLineCacheTool.Font, new Point(posX, posY));
                }
            }

            // Menus sit 10 px in from the window's left edge when the line has a left ray;
            // otherwise they start at the anchor point, and they are not drawn once that x is at
            // or past the right edge.
            int xPos = ww.ClientRectangle.Left + 10;
            var hlTool = this.dataCacheTool as HorizontalLineDataCacheTool;
            if (hlTool != null && !hlTool.LeftRay)
                xPos = screenPoints[0][0];
            if (xPos < ww.ClientRectangle.Right)
            {
                if (AllowChangeDataType)
                {
                    menu.Draw(gr, xPos, screenPoints[0][1] + 10);
                }
                if (AllowChangeRange)
                {
                    // The range menu is placed 5 px to the right of the field menu's rectangle,
                    // level with its top.
                    rangeMenu.Draw(gr, menu.ClientRectangle.Right + 5, menu.ClientRectangle.Y);
                }
            }
        }

        /// <summary>
        /// Attaches the three mouse handlers that UnsubsribeChart detaches, using the chart field;
        /// it does nothing while that field is null.
        /// </summary>
        private void SubsribeChart(Chart oldChart)
        {
            if (chart == null)
            {
                return;
            }
            chart.MouseClick += Chart_MouseClick;
            chart.MouseMove += Chart_MouseMove;
            chart.MouseDown += Chart_MouseDown;
        }

        private void UnsubsribeChart(Chart oldChart)
        {
            if (chart == null)
            {
                return;
            }
            chart.MouseClick -= Chart_MouseClick;
            chart.MouseMove -= Chart_MouseMove;
            chart.MouseDown -= Chart_MouseDown;
        }

        /// <summary>
        /// Mouse events reach only the enabled menus, and none of them while PreventDrawMenu
        /// returns true.
        /// </summary>
        private void Chart_MouseMove(object sender, ChartMouseNativeEventArgs e)
        {
            if (PreventDrawMenu())
                return;
            if (AllowChangeDataType)
                menu.HandleMouseMove(e);
            if (AllowChangeRange)
                rangeMenu.HandleMouseMove(e);
        }
        private void Chart_MouseDown(object sender, ChartMouseNativeEventArgs e)
        {
            if (PreventDrawMenu())
                return;
            if (AllowChangeDataType)
                menu.HandleMouseDown(e);
            if (AllowChangeRange)
                rangeMenu.HandleMouseDown(e);
        }
        private void Chart_MouseClick(object sender, ChartMouseNativeEventArgs e)
        {
            if (PreventDrawMenu())
                return;
            if (AllowChangeDataType)
                menu.HandleMouseClick(e);
            if (AllowChangeRange)
                rangeMenu.HandleMouseClick(e);
        }

        /// <summary>
        /// Returns true when the tool is selected; otherwise it returns true only if the tool has
        /// no symbol or its symbol differs from the chart's instrument. So the menus respond to the
        /// mouse only for an unselected tool drawn on its own instrument.
        /// </summary>
        private bool PreventDrawMenu()
        {
            return !IsSelected ? dataCacheTool?.Symbol == null || !dataCacheTool.Symbol.Equals(chart.Instrument) : true;
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            menu.UpdateTheme();
            rangeMenu.UpdateTheme();
        }

        /// <summary>
        /// The field menu shows the localized field name. The range menu shows a generic POC
        /// caption before any load; after that it shows the name of the predefined range equal to
        /// the current one, or else "From - To" in the selected time zone.
        /// </summary>
        private void UpdateTexts()
        {
            if (chart == null)
                return;
            menu.Text = VolumeAnalysisUtils.GetLocalized(pocLineCacheTool.Field, chart.Model.Symbol.VolumeType);

            // Any exception here is swallowed, and the range menu keeps its previous caption.
            try
            {
                if (!pocLineCacheTool.LoadingTaskWasInitiazed)
                {
                    rangeMenu.Text = DataCacheStrings.POCLine();
                }
                else
                {
                    string nameOfTimeRange = null;
                    foreach (KeyValuePair<string, DateTimeRange> pair in POCLineDataCacheTool.GetRanges())
                    {
                        // Each predefined range is refreshed before the comparison, so a rolling
                        // range still matches the tool's range after time has moved on.
                        pair.Value.Update();
                        if (pair.Value == pocLineCacheTool.Range)
                        {
                            nameOfTimeRange = pair.Key;
                            break;
                        }
                    }
                    if (string.IsNullOrEmpty(nameOfTimeRange))
                        rangeMenu.Text = string.Format(DataCacheStrings.TimeonlyDateFormat(), pocLineCacheTool.Range.From.ToSelectedTimeZone())
                        + " - " + string.Format(DataCacheStrings.TimeonlyDateFormat(), pocLineCacheTool.Range.To.ToSelectedTimeZone());
                    else
                        rangeMenu.Text = nameOfTimeRange;
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns one checkable item per entry in PriceFields, with the current Field checked.
        /// </summary>
        private List<NativeMenuItem> GetNativeMenuItemsDownArrow()
        {
            if (chart == null)
                return new List<NativeMenuItem>();
            return POCLineDataCacheTool.PriceFields.Select(GetTableTypeMenuItem).ToList();
        }

        /// <summary>
        /// Builds the range menu: one checkable item per predefined range, a separator, a
        /// custom-range item that opens the date picker, and for futures a submenu of recent
        /// periods between expirations.
        /// </summary>
        private List<NativeMenuItem> GetNativeMenuItemsUpArrow()
        {
            if (chart == null || chart.Model.Symbol == null)
                return new List<NativeMenuItem>();

            var list = new List<NativeMenuItem>();

            foreach (var pair in POCLineDataCacheTool.GetRanges())
            {
                // This local function captures the pair from its own iteration, so each item
                // applies its own range; it reloads the data and then raises the change event to
                // refresh the captions.
                void OnRangeMenuItemClick(NativeMenuItem s)
                {
                    pocLineCacheTool.Range = pair.Value;
                    pocLineCacheTool.ReloadData(chart.Model.SessionsContainer, false, false, chart.Model.CurrentTimeZone);
                    pocLineCacheTool.CallDisplayedParametersChanged();
                }
                // An item is checked only after a load has started, so nothing is checked on a new
                // tool.
                list.Add(new NativeMenuItem { Text = loc._(pair.Key), Checked = pocLineCacheTool.Range == pair.Value && pocLineCacheTool.LoadingTaskWasInitiazed, IsCheckable = true, Action = OnRangeMenuItemClick });
            }

            list.Add(new NativeMenuSeparator());
            list.Add(new NativeMenuItem { Text = loc._(DataCacheStrings.File()), Checked = false, IsCheckable = true, Action = AskPathToExcelFile });

            Symbol symbol = chart.Model.Symbol;
            if (POCLineDataCacheTool.IsFutureSymbol(symbol))
            {
                List<NativeMenuItem> targets = new List<NativeMenuItem>();
                // The first boundary is three months before expiration, adjusted by
                // GetFridayStartOfTheDay; each pass then steps back another three months, giving
                // four consecutive periods.
                DateTime currentExpDate = symbol.ExpirationDate.AddMonths(-3);
                currentExpDate = POCLineDataCacheTool.GetFridayStartOfTheDay(currentExpDate);
                for (int i = 1; i <= 4; i++)
                {
                    DateTime prevExpDate = currentExpDate.AddMonths(-3);
                    prevExpDate = POCLineDataCacheTool.GetFridayStartOfTheDay(prevExpDate);
                    // A period runs from the day after the earlier boundary through the later
                    // boundary, so neighbouring periods do not overlap.
                    var dateFrom = prevExpDate.AddDays(1);
                    var dateTo = currentExpDate;
                    targets.Add(new NativeMenuItem { Text = $"{currentExpDate.ToString(DataCacheStrings.DateonlyDateFormat())}\t  {prevExpDate.AddDays(1).ToShortDateString()} - {currentExpDate.ToShortDateString()}", Action = OnTimeFrameMenuItemClick });
                    currentExpDate = prevExpDate;
                    // On the first pass dateTo is still the boundary nearest expiration, so the
                    // top item covers the day after it through the expiration date itself,
                    // followed by a separator.
                    if (i == 1)
                    {
                        targets.Insert(0, new NativeMenuSeparator());
                        targets.Insert(0, new NativeMenuItem { Text = $"{symbol.ExpirationDate.ToString(DataCacheStrings.DateonlyDateFormat())}\t  {dateTo.AddDays(1).ToShortDateString()} - {symbol.ExpirationDate.ToShortDateString()}", Action = OnLastWeekMenuItemClick });
                    }

                    void OnLastWeekMenuItemClick(NativeMenuItem s)
                    {
                        DateTime currentExpDate = symbol.ExpirationDate;
                        // The expiration time is cut down to a whole minute and marked as UTC
                        // before it becomes the end of the range.
                        currentExpDate = new DateTime((int)(symbol.ExpirationDate.Ticks /
                            TimeSpan.FromMinutes(1).Ticks) *
                            TimeSpan.FromMinutes(1).Ticks,
                            DateTimeKind.Utc);
                        pocLineCacheTool.Range = new DateTimeRange(dateTo.AddDays(1), currentExpDate);
                        pocLineCacheTool.ReloadData(chart.Model.SessionsContainer, false, false, chart.Model.CurrentTimeZone);
                        pocLineCacheTool.CallDisplayedParametersChanged();
                    }
                    void OnTimeFrameMenuItemClick(NativeMenuItem s)
                    {
                        pocLineCacheTool.Range = new DateTimeRange(dateFrom, dateTo);
                        pocLineCacheTool.ReloadData(chart.Model.SessionsContainer, false, false, chart.Model.CurrentTimeZone);
                        pocLineCacheTool.CallDisplayedParametersChanged();
                    }
                }
                list.Add(new NativeMenuItem { Text = loc._(DataCacheStrings.LastFourWeeks()), Items = targets });
            }
            return list;
        }

        public override void Dispose()
        {
            UnsubsribeChart(chart);
            base.Dispose();
        }


        /// <summary>
        /// Opens the date-picker plugin just below the line's left side, seeded with the current
        /// range and the predefined ranges; when the picker closes, the chosen range is applied,
        /// the data is reloaded and the captions are refreshed.
        /// </summary>
        private void AskPathToExcelFile(NativeMenuItem obj)
        {
            Point chartLocation = chart.PointToScreen(chart.MainWindow.ClientRectangle.Left + 10, this.screenPoints[0][1] + 10);
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
            {
                Name = DataCacheStrings.DatePicker(),
                Parameters = new PluginParameters()
                .Add(DataCacheStrings.Location(), new Point(chartLocation.X, chartLocation.Y))
                .Add(DataCacheStrings.Parameters(), new DatePickerParams()
                {
                    Callback = AfterPopupCalendarClosed,
                    Format = DatePickerPluginFormat.DateTime,
                    RangeSelector = this.pocLineCacheTool.Range,
                    Ranges = POCLineDataCacheTool.GetRanges()
                })
            });

            void AfterPopupCalendarClosed(DatePickerParams obj)
            {
                pocLineCacheTool.Range = obj.RangeSelector;
                pocLineCacheTool.ReloadData(chart.Model.SessionsContainer, false, false, chart.Model.CurrentTimeZone);
                pocLineCacheTool.CallDisplayedParametersChanged();
            }
        }

        /// <summary>
        /// The main line's caption is empty without a POC cache tool or before any load, shows an
        /// in-process text while loading, and otherwise reads "[custom text - ]price - value",
        /// where a POCValue of double.MinValue shows the no-data text.
        /// </summary>
        protected override string PrepareText(ChartWindow ww, ChartRendererDrawingAdvancedParams param, HorizontalLineDataCacheTool cacheTool)
        {
            if (this.pocLineCacheTool == null)
            {
                return string.Empty;
            }
            if (!pocLineCacheTool.LoadingTaskWasInitiazed)
            {
                return string.Empty;
            }
            if (pocLineCacheTool.LoadingTaskInProcess)
            {
                return DataCacheStrings.InProcess();
            }
            string value = pocLineCacheTool.POCValue == double.MinValue ? DataCacheStrings.NoData() : VolumeAnalysisUtils.GetValueString(pocLineCacheTool.POCValue, pocLineCacheTool.Field, chart.Model.Symbol, chart.FormattedValueProvider);
            return (string.IsNullOrEmpty(pocLineCacheTool.CustomText) ? string.Empty : pocLineCacheTool.CustomText + " - ") +
                 chart.Model.Symbol.FormatPrice(pocLineCacheTool.POCPrice) + " - " + value;
        }

        /// <summary>
        /// For a loaded tool, this refreshes its range and compares the start before and after. If
        /// the start moved by more than a minute and has been reached, the data is reloaded, so a
        /// range whose start rolls forward to a new day triggers one reload while small drifts
        /// between ticks do not.
        /// </summary>
        public override void TickAsync()
        {
            base.TickAsync();
            if (chart != null && pocLineCacheTool.LoadingTaskWasInitiazed)
            {
                var dateBeforeItemUpdate = pocLineCacheTool.Range.From;
                pocLineCacheTool.Range.Update();
                if (pocLineCacheTool.Range != null && Core.Instance.TimeUtils.DateTimeUtcNow >= pocLineCacheTool.Range.From)
                {
                    var minuteDifference = Math.Abs(((pocLineCacheTool.Range.From) - dateBeforeItemUpdate).TotalMinutes);
                    if (minuteDifference > 1)
                    {
                        pocLineCacheTool.Range.Update();
                        pocLineCacheTool.ReloadData(chart.Model.SessionsContainer, false, false, chart.Model.CurrentTimeZone);
                    }
                }
            }
            // The cache tool ticks on every call, whether or not it has loaded.
            pocLineCacheTool?.TickAsync();
        }

        /// <summary>
        /// Forwards to the cache tool, whose ReloadData takes the sessions container first and the
        /// time zone last.
        /// </summary>
        public void ReloadData(bool reload, bool forceReload, ISessionsContainer sessionContainer, TradingPlatform.BusinessLayer.TimeZone currentTimeZone)
        {
            pocLineCacheTool?.ReloadData(sessionContainer, reload, forceReload, currentTimeZone);
        }

        public override void ProcessNewPosition(ChartWindow window, double x, double y, ChartCashItemSeries cashItemSeries = null)
        {
            // Replaces the incoming y with the line's current screen y, so a drag moves the line
            // only horizontally, and stores that y on the cache tool.
            if (pocLineCacheTool != null && screenPoints != null && screenPoints.Length != 0)
            {
                y = screenPoints[0][1];
                pocLineCacheTool.screenY = (int)y;
            }
            base.ProcessNewPosition(window, x, y, cashItemSeries);
        }
        private void CacheTool_DisplayedParametersChanged()
        {
            UpdateTexts();
        }

        /// <summary>
        /// The local action captures targetField, so each item switches to its own field; a field
        /// change recaches the values instead of reloading the data.
        /// </summary>
        private NativeMenuItem GetTableTypeMenuItem(VolumeAnalysisField targetField)
        {
            return new NativeMenuItem
            {
                Text = VolumeAnalysisUtils.GetLocalized(targetField, chart.Model.Symbol.VolumeType),
                IsCheckable = true,
                Checked = targetField == pocLineCacheTool.Field,
                Action = ChangeTableTypeMenuAction
            };

            void ChangeTableTypeMenuAction(NativeMenuItem mi)
            {
                pocLineCacheTool.Field = targetField;
                pocLineCacheTool.RecacheValues();
                pocLineCacheTool.CallDisplayedParametersChanged();
            }
        }
    }
}
