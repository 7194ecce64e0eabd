/*
 * Draws the chart's horizontal time axis and handles mouse input on it. Draw picks a label step
 * from the bar period and zoom, then walks the visible bars from right to left, collecting labels
 * into one list per DateSeparatorType. It paints those lists from the highest type down, using a
 * per-pixel occupancy array so that overlapping labels are dropped. Day, week, month and year
 * boundaries get separator lines across every chart window and small lettered flags when their
 * visibility settings allow. Dragging on the scale zooms the chart, and its context menu offers
 * commands to toggle each separator kind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using System.Windows.Forms;
using TradingPlatform.PresentationLayer.Plugins;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartTimeScaleRenderer : ChartBaseScaleRenderer
    {
        /// <summary>
        /// Minutes in the 30-day month used by MINUTE_PERIODS; dividing a step by it gives how many
        /// months one label step spans.
        /// </summary>
        private const int DAY_SECONDS_MIN = 43200;

        private string tickScaleFormat;
        /// <summary>
        /// MoveDate is set while a left-button drag that began on the scale is in progress;
        /// ProcessMouseUp clears it.
        /// </summary>
        private States state;

        private enum States
        {
            None,
            MoveDate,
        }

        public string TickScaleFormat
        {
            get => tickScaleFormat;
            set => tickScaleFormat = value;
        }

        public int TIMESCALE_HEIGHT = 20;
        /// <summary>
        /// Candidate label steps in minutes, in ascending order; Draw takes the first one that
        /// spans at least 50 pixels.
        /// </summary>
        private readonly int[] MINUTE_PERIODS = new int[] {
            1, 5, 15, 30, 60, 240, 1440, 2880, 4320, 5760, // 2d, 3d, 4d
            7200, 14400, 43200, 86400, 129600, 432000 // 5d, 10d, 30d - month, 60d(2 months), 3 months, 10 months 
        };

        public ChartTimeScaleRendererSettings settings;
        /// <summary>
        /// Hides the base Rectangle; Draw updates only its Width, and the mouse handlers hit-test
        /// against it.
        /// </summary>
        public new Rectangle Rectangle;

        private Point oldLocation;

        /// <summary>
        /// TickScaleFormat starts from the localized str.tickScaleFormat and formats labels for
        /// tick periods.
        /// </summary>
        public ChartTimeScaleRenderer(Chart chart, ChartTimeScaleRendererSettings settings) : base(settings)
        {
            this.settings = settings;
            this.chart = chart;
            TickScaleFormat = str.tickScaleFormat;
        }

        private readonly Chart chart;

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            // Nothing is drawn when the right padding covers the whole window width; this also
            // keeps the Width set below, and so markerPixels, at 2 or more.
            if (window.Rectangle.Width <= window.PaddingRight)
                return;

            Rectangle.Width = window.Rectangle.Width - window.PaddingRight + 1;


            gr.FillRectangle(settings.scaleBackBrush, Rectangle);
            gr.DrawLine(settings.scaleAxisPen, Rectangle.X, Rectangle.Y, Rectangle.Right - 1, Rectangle.Y);

            // Background and axis line are painted for any series, but labels need the screen data
            // of a cash item series.
            if (!(Series is ChartCashItemSeries cashSeries))
                return;

            // Clips to the window's client width over the full container height, because the grid
            // and separator lines below run through every window.
            gr.SetClip(new Rectangle(window.ClientRectangle.Location, new Size(window.ClientRectangle.Width, window.WindowsContainer.Rectangle.Height)));

            var sFormat = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Near };

            var chartScreenData = cashSeries.ChartScreenData;

            #region var

            // One list per DateSeparatorType, indexed by the enum's integer value; that index
            // later sets the drawing priority and the important-dates font.
            var itemsByTypes = new List<ChartTimeScaleRendererItem>[5];
            for (int i = 0; i < itemsByTypes.Length; i++)
                itemsByTypes[i] = new List<ChartTimeScaleRendererItem>();

            // One flag per scale pixel, set by CheckBorders over the span of each label drawn, so
            // later labels that overlap it are skipped.
            bool[] markerPixels = new bool[Rectangle.Width];


            const int TEXT_PADDING_LEFT = 6;
            const int TEXT_PADDING_RIGHT = 14; // space before next (left scene) label

            // min pixels for next marker
            int minMarkerDistDefault = 50;

            int incrementMinutes = -1;

            var period = cashSeries.CashItem.historicalData.Period;
            var periodMinutes = period.Ticks / TimeSpan.TicksPerMinute;


            #endregion var

            // Time-interval scales and second-based time aggregations use step 0, which labels by
            // pixel distance instead of by clock time.
            if (cashSeries.CashItem.historicalData.Aggregation.TimeScaleType == TimeScaleType.TimeInterval || (cashSeries.CashItem.historicalData.Aggregation is HistoryAggregationTime chartTime && chartTime.Period.BasePeriod == BasePeriod.Second))
            {
                incrementMinutes = 0;
            }
            else
            {
                for (int i = 0; i < MINUTE_PERIODS.Length; i++)
                {
                    // Takes the smallest step whose width in pixels, step / periodMinutes *
                    // XScale, reaches 50. Example: 5-minute bars at 8 px give 1.6, 8, 24 and 48 px
                    // for 1, 5, 15 and 30, then 96 px for 60, so labels come every hour.
                    if ((double)MINUTE_PERIODS[i] / (double)periodMinutes * window.XScale >= minMarkerDistDefault)
                    {
                        incrementMinutes = MINUTE_PERIODS[i];
                        break;
                    }
                }
                // When even the largest step is too narrow, it is used anyway, and the step is
                // then raised to at least one bar period.
                if (incrementMinutes == -1)
                {
                    incrementMinutes = MINUTE_PERIODS[MINUTE_PERIODS.Length - 1];
                }
                if (incrementMinutes < periodMinutes)
                    incrementMinutes = (int)periodMinutes;

            }
            // Bars are taken to sit XScale pixels apart with the last one at the client's right
            // edge; the loop moves left by this whole-pixel step.
            int increment = (int)window.XScale;

            double cursorX = window.ClientRectangle.Right;

            int prevX = 0;

            for (int i = chartScreenData.Count - 1; i >= 0; i--)
            {
                ChartCashItemSeriesCacheScreenData item = chartScreenData[i];
                var dateTime = chartScreenData[i].DateTime;

                // Centre of the bar whose right edge is cursorX.
                int xCoordinate = (int)Math.Floor(cursorX - window.XScale / 2.0);

                bool draw = false;
                // A step of exactly one day labels only separator bars. Longer steps label week,
                // month and year boundaries, and otherwise need the day, or for monthly and longer
                // periods the month, to be a multiple of the step in days or 30-day months; below
                // daily periods the bar must also be a day separator. Example: 7200 minutes labels
                // every 5th day and 129600 every 3rd month.
                if (incrementMinutes == 0)
                {
                    // Pixel mode labels every separator bar and otherwise a bar more than 50 px
                    // from the last labelled one; prevX starts at 0, so the rightmost bar is
                    // normally labelled.
                    if (item.DateSeparatorType != DateSeparatorType.None || Math.Abs(xCoordinate - prevX) > minMarkerDistDefault)
                    {
                        draw = true;
                        prevX = xCoordinate;
                    }
                }
                else if (incrementMinutes == periodMinutes)
                    draw = true;
                else if (incrementMinutes < 60 * 24) //if less than days
                {
                    // Minutes since midnight must be a multiple of the step: a 60-minute step
                    // labels 14:00 (840) but not 14:05 (845). Any separator bar is labelled as
                    // well.
                    draw = (((dateTime.Hour) * 60 + dateTime.Minute) % incrementMinutes) == 0;
                    if (!draw && item.DateSeparatorType != DateSeparatorType.None)
                    {
                        draw = true;
                    }
                }
                else if (incrementMinutes == 60 * 24) // if days
                    draw = item.DateSeparatorType != DateSeparatorType.None;
                else if (item.DateSeparatorType != DateSeparatorType.None && item.DateSeparatorType != DateSeparatorType.Day)
                    draw = true;
                else if (period >= Period.MONTH1)
                    draw = dateTime.Month % (incrementMinutes / DAY_SECONDS_MIN) == 0;
                else if (period >= Period.DAY1)
                    draw = dateTime.Day % (incrementMinutes / (60 * 24)) == 0;
                else
                    draw = (dateTime.Day % (incrementMinutes / (60 * 24)) == 0 && item.DateSeparatorType == DateSeparatorType.Day);

                if (draw)
                {
                    string text = string.Empty;
                    var font = settings.ScaleFont;
                    var itemList = itemsByTypes[0];

                    var dateSeparatorTyp = item.DateSeparatorType;

                    // Separators whose kind is hidden are relabelled as a lower kind, so their
                    // text, font and list follow the kind that is shown.
                    dateSeparatorTyp = GetDateSeperatorv3(dateSeparatorTyp);
                    switch (dateSeparatorTyp)
                    {
                        case DateSeparatorType.None:
                            {
                                // Plain labels are formatted by bar period: seconds, tick format,
                                // year, month, short date or short time.
                                if (period < Period.TICK1 || period.BasePeriod == BasePeriod.Second)
                                    text = string.Format(str.timeScaleSecondsFormat, dateTime);
                                else if (period == Period.TICK1)
                                    text = dateTime.ToString(TickScaleFormat);
                                else if (period >= Period.YEAR1)
                                    text = dateTime.AddDays(2).ToString(str.scaleDateFormatYear);
                                else if (period >= Period.MONTH1)
                                    text = dateTime.AddDays(2).ToString(str.timescaleFormat);
                                else if (period >= Period.DAY1)
                                    text = dateTime.ToShortDateString();
                                else
                                    text = dateTime.ToShortTimeString();
                                itemList = itemsByTypes[(int)DateSeparatorType.None];
                                break;
                            }
                        case DateSeparatorType.Day:
                            {
                                text = dateTime.ToShortDateString();
                                font = settings.TimeScaleImportantDatesFont;
                                itemList = itemsByTypes[(int)DateSeparatorType.Day];
                                break;
                            }
                        case DateSeparatorType.Week:
                            {
                                text = dateTime.ToShortDateString();
                                font = settings.TimeScaleImportantDatesFont;
                                itemList = itemsByTypes[(int)DateSeparatorType.Week];
                                break;
                            }
                        case DateSeparatorType.Month:
                            {
                                text = dateTime.ToString(str.timescaleFormat);
                                font = settings.TimeScaleImportantDatesFont;
                                itemList = itemsByTypes[(int)DateSeparatorType.Month];
                                break;
                            }
                        case DateSeparatorType.Year:
                            {
                                text = dateTime.ToString(str.scaleDateFormatYear);
                                font = settings.TimeScaleImportantDatesFont;
                                itemList = itemsByTypes[(int)DateSeparatorType.Year];
                                break;
                            }
                    }

                    // Measured label width plus 6 px of padding.
                    int textSizeWidthWithPadding = (int)Math.Round(gr.MeasureString(text, font).Width) + TEXT_PADDING_LEFT;

                    // Plain labels are centred on the bar and reserve half the width on each side;
                    // separator labels are drawn right of the marker and reserve the full width
                    // plus 14 px on the right. Example: width 60 at x 300 reserves 270 to 330 for
                    // a plain label and 270 to 374 for a separator label.
                    int rightX = xCoordinate + (dateSeparatorTyp == DateSeparatorType.None ? textSizeWidthWithPadding / 2 : textSizeWidthWithPadding + TEXT_PADDING_RIGHT);

                    itemList.Add(new ChartTimeScaleRendererItem(dateSeparatorTyp, xCoordinate - textSizeWidthWithPadding / 2, rightX, text, xCoordinate));

                }
                cursorX -= increment;
            }

            // Finds the highest-index non-empty list. When fewer than two lists have items, the
            // sentinel 100 stays, so no list is drawn in the important-dates font because of its
            // rank.
            var maxDateSeparatorWithText = 100;
            var countMaxWithText = 0;
            for (int i = itemsByTypes.Length - 1; i >= 0; i--)
            {
                var list = itemsByTypes[i];
                if (list.Count > 0)
                {
                    if (maxDateSeparatorWithText == 100)
                        maxDateSeparatorWithText = i;
                    countMaxWithText++;
                }
            }
            if (countMaxWithText < 2)
                maxDateSeparatorWithText = 100;

            // reverse order so we draw lower zorder first
            for (int j = itemsByTypes.Length - 1; j >= 0; j--)
            {
                // Lists are walked from the highest type down, so higher-ranked labels claim
                // markerPixels first and a lower label overlapping them is dropped.
                var itemList = itemsByTypes[j];
                for (int i = 0; i < itemList.Count; i++)
                {
                    // The 3 px tick and the grid lines are drawn for every collected item, even
                    // when its label is dropped below.
                    gr.DrawLine(settings.scaleAxisPen, itemList[i].X, Rectangle.Y, itemList[i].X, Rectangle.Y + 3);
                    if (settings.ScaleGridVisibility)
                    {
                        for (int k = 0; k < windowsContainer.Windows.Count; k++)
                        {
                            gr.DrawLine(settings.scaleGridPen, itemList[i].X, windowsContainer.Windows[k].ClientRectangle.Y, itemList[i].X, windowsContainer.Windows[k].ClientRectangle.Bottom);
                        }
                    }

                    // filter already drawn texts and timescale
                    if (!CheckBorders(itemList[i], markerPixels))
                        continue;

                    // Plain labels are centred on X; separator labels start about 9 px right of X,
                    // which leaves room for the flag.
                    if (itemList[i].DateSeparatorType == DateSeparatorType.None)
                    {
                        gr.DrawString(itemList[i].Text, j == maxDateSeparatorWithText ? settings.TimeScaleImportantDatesFont : settings.ScaleFont, settings.scaleTextBrush,
                            itemList[i].X, Rectangle.Y + 4, sFormat);
                        continue;
                    }

                    // The offset is measured with the important-dates font even when the label is
                    // drawn in the regular font.
                    gr.DrawString(itemList[i].Text, j == maxDateSeparatorWithText ? settings.TimeScaleImportantDatesFont : settings.ScaleFont, settings.scaleTextBrush,
                        itemList[i].X + gr.MeasureString(itemList[i].Text, settings.TimeScaleImportantDatesFont).Width / 2f + 9, Rectangle.Y + 4, sFormat);

                    Pen separatorPen = null;
                    Color accent = Color.Empty;
                    string symbol = null;

                    switch (itemList[i].DateSeparatorType)
                    {
                        case DateSeparatorType.Day:
                            // Day separators are drawn only for periods up to four hours and only
                            // when enabled; the flag symbol is the first letter of the localized
                            // name of the kind.
                            if (period <= Period.HOUR4 && settings.DaySeparatorsVisibility) //no day separators for daily and weekly
                            {
                                separatorPen = settings.daySeparatorsPen;
                                _ = settings.dayBorderSeparatorsPen;
                                accent = ThemeManager.Instance.CurrentTheme.AccentColor;
                                symbol = loc._(str.dateOptionDay)[0].ToString();
                            }
                            break;
                        case DateSeparatorType.Week:
                            if (settings.WeekSeparatorsVisibility)
                            {
                                separatorPen = settings.weekSeparatorsPen;
                                _ = settings.weekBorderSeparatorsPen;
                                accent = ThemeManager.Instance.CurrentTheme.AccentColor;
                                symbol = loc._(str.dateOptionWeek)[0].ToString();
                            }
                            break;
                        case DateSeparatorType.Month:
                            if (settings.MonthSeparatorsVisibility)
                            {
                                separatorPen = settings.monthSeparatorsPen;
                                _ = settings.monthBorderSeparatorsPen;
                                accent = ThemeManager.Instance.CurrentTheme.AccentColor;
                                symbol = loc._(str.dateOptionMonth)[0].ToString();
                            }
                            break;
                        case DateSeparatorType.Year:
                            if (settings.YearSeparatorsVisibility)
                            {
                                separatorPen = settings.yearSeparatorsPen;
                                _ = settings.yearBorderSeparatorsPen;
                                accent = ThemeManager.Instance.CurrentTheme.AccentColor;
                                symbol = loc._(str.dateOptionYear)[0].ToString();
                            }
                            break;
                    }

                    // draw periods as flag and line
                    if (separatorPen != null)
                    {
                        for (int k = 0; k < windowsContainer.Windows.Count; k++) 
                        {
                            gr.DrawLine(separatorPen, itemList[i].X, windowsContainer.Windows[k].ClientRectangle.Y, itemList[i].X, windowsContainer.Windows[k].ClientRectangle.Bottom);
                        }

                        // make a little flag of the correct kind
                        var flagRectangle = new Rectangle(itemList[i].X - 8, Rectangle.Y + 1, 17, 17);
                        // The 17x17 flag spans X-8 to X+8 at the top of the scale. It is filled
                        // with the theme accent at alpha 102 and topped with a line in the
                        // separator colour.
                        gr.FillRectangle(new SolidBrush(Color.FromArgb(102, accent)), flagRectangle);

                        gr.DrawLine(new Pen(separatorPen.Color), flagRectangle.X, flagRectangle.Y, flagRectangle.Right - 1, flagRectangle.Y);
                        gr.DrawString(symbol, settings.ScaleFont, new SolidBrush(settings.textSeparatoeColor), flagRectangle, Utils.StringFormatCenterCenter);
                    }
                }
            }

            // Removes the clip set before the labels were collected.
            gr.ResetClip();
        }

        /// <summary>
        /// Hidden week and month separators become day separators. A hidden year becomes a month
        /// and is resolved again, so it ends as a day separator when months are hidden too. Day and
        /// None come back unchanged.
        /// </summary>
        private DateSeparatorType GetDateSeperatorv3(DateSeparatorType dateSeparatorTyp)
        {
            var result = dateSeparatorTyp;
            switch (dateSeparatorTyp)
            {
                case DateSeparatorType.Week:
                    if (!settings.WeekSeparatorsVisibility)
                        result = DateSeparatorType.Day;
                    break;
                case DateSeparatorType.Month:
                    if (!settings.MonthSeparatorsVisibility)
                        result = DateSeparatorType.Day;
                    break;

                case DateSeparatorType.Year:
                    if (!settings.YearSeparatorsVisibility)
                    {
                        result = DateSeparatorType.Month;
                        return GetDateSeperatorv3(result);
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Height of the taller of the regular and important-dates fonts plus 4 px; if reading
        /// either font throws, the current Rectangle height is returned.
        /// </summary>
        public int GetPreferredHeight()
        {
            try
            {
                int height = settings.ScaleFont.Height;
                int impDateHeight = settings.TimeScaleImportantDatesFont.Height;
                if (height < impDateHeight)
                    height = impDateHeight;
                return height + 4;
            }
            catch (Exception)
            {
                return Rectangle.Height;
            }
        }
        #region date separator

        /// <summary>
        /// Clamps the item's borders into the pixel array and rejects the item when either end
        /// pixel, or any pixel from LeftBorder+1 to RightBorder-2, is taken; otherwise it marks
        /// LeftBorder to RightBorder-1 as taken. Example: on a 100 px scale, borders -10 and 30
        /// become 0 and 30, and pixels 0 to 29 are claimed.
        /// </summary>
        private static bool CheckBorders(ChartTimeScaleRendererItem timeScaleRendererItem, bool[] markerPixels)
        {
            // A label starting past the last pixel is rejected outright; one that only runs past
            // an edge is clamped and kept.
            if (timeScaleRendererItem.LeftBorder > markerPixels.Length - 1)
                return false;

            if (timeScaleRendererItem.LeftBorder < 0)
                timeScaleRendererItem.LeftBorder = 0;

            if (timeScaleRendererItem.RightBorder < 0)
                timeScaleRendererItem.RightBorder = 0;

            if (timeScaleRendererItem.RightBorder > markerPixels.Length - 1)
                timeScaleRendererItem.RightBorder = markerPixels.Length - 1;

            if (markerPixels[timeScaleRendererItem.LeftBorder] || markerPixels[timeScaleRendererItem.RightBorder])
                return false;

            for (int i = timeScaleRendererItem.LeftBorder + 1; i < timeScaleRendererItem.RightBorder - 1; i++)
            {
                if (markerPixels[i])
                    return false;
            }

            for (int i = timeScaleRendererItem.LeftBorder; i < timeScaleRendererItem.RightBorder; i++)
            {
                markerPixels[i] = true;
            }
            return true;
        }

        #endregion date separator
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
        }

        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {

            if (!Visible || e.Button != NativeMouseButtons.Left)
                return false;

            // Any left click resets the drag state; only a click inside the scale starts a drag
            // and asks for mouse capture.
            state = States.None;
            if (Rectangle.Contains(e.Location))
            {
                state = States.MoveDate;
                oldLocation = e.Location;
                e.NeedMouseCapture = true;
                return true;
            }
            return false;
        }

        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            if (!Visible)
                return false;

            if (state == States.MoveDate)
            {
                var startX = oldLocation.X;
                var currentX = e.Location.X;
                var delta = currentX - startX;
                // Each drag of more than 15 px zooms one step, in when moving right and out when
                // moving left, then moves the reference point so a longer drag zooms again.
                if (Math.Abs(delta) > 15)
                {
                    if (delta > 0) // right
                        chart.CommandProcessor.ExecuteCommand(new ZoomInChartCommand(chart, false, false));
                    else
                        chart.CommandProcessor.ExecuteCommand(new ZoomOutChartCommand(chart, false, false));

                    oldLocation = e.Location;


                }
                // While dragging, every move is consumed and asks for a redraw, even when it stays
                // below the threshold.
                e.NeedRedraw = true;
                return true;
            }

            return base.ProcessMouseMove(e);
        }

        public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
        {
            // Always ends the drag and returns false, so the event is not reported as handled
            // here.
            state = States.None;
            base.ProcessMouseUp(e);
            return false;
        }

        public override NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chartBase)
        {
            // The separator menu is offered only over a visible scale on a Chart; its commands act
            // on the chart given to the constructor, not on chartBase.
            if (!Visible || !Rectangle.Contains(e.Location) || 
                !(chartBase is Chart))
                return base.GetContextMenu(e, chartBase); 

            return new NativeContextMenu(new NativeMenuItem[0])
            {
                Items = new List<NativeMenuItem> { 
                    new ShowTimeSeparatorChartCommand(this.chart, DateSeparatorType.Day).ToNativeMenuItem(this.chart.CommandProcessor),
                    new ShowTimeSeparatorChartCommand(this.chart, DateSeparatorType.Week).ToNativeMenuItem(this.chart.CommandProcessor),
                    new ShowTimeSeparatorChartCommand(this.chart, DateSeparatorType.Month).ToNativeMenuItem(this.chart.CommandProcessor),
                    new ShowTimeSeparatorChartCommand(this.chart, DateSeparatorType.Year).ToNativeMenuItem(this.chart.CommandProcessor)}
            };
        }
    }

    /// <summary>
    /// Timeline
    /// </summary>
    public class ChartTimeScaleRendererItem
    {

        /// <summary>
        /// LeftBorder and RightBorder are the pixel span reserved in markerPixels and may be
        /// clamped by CheckBorders; X is the bar's marker position.
        /// </summary>
        public DateSeparatorType DateSeparatorType;
        public int LeftBorder;
        public int RightBorder;
        public string Text;
        public int X;
        public ChartTimeScaleRendererItem(DateSeparatorType dateSeparatorType, int LeftBorder, int RightBorder, string Text, int x)
        {
            this.DateSeparatorType = dateSeparatorType;
            this.LeftBorder = LeftBorder;
            this.RightBorder = RightBorder;
            this.Text = Text;
            this.X = x;
        }

    }
}
