/*
 * Draws one executed trade as an arrow marker on a chart, with an optional text billet and a
 * selection ring. UpdateScreenPoints must run first: it turns the trade's time and price into the
 * pixel positions and bar index that Draw reads. Draw then adds the view to a buy or sell
 * dictionary keyed by bar index, which other markers can share. IsSelectCheck hit-tests the arrow,
 * and ProcessClick raises the Clicked event.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using 걼;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradeMarkers
{
    internal class TradeMarkerView : TradingToolViewBase
    {
        public Trade trade;
        public bool isVisible = false;
        /// <summary>
        /// Index of the bar holding the trade's time, or -1 when the trade is off screen or no bar
        /// matches; used as the key into the shared marker dictionaries.
        /// </summary>
        private int barIndex = -1;
        public int markerX;
        public int markerY;
        private int selectionX;
        private int selectionY;
        /// <summary>
        /// Starts as the inverse of the renderer's ShowTradeBillets in the constructor, while Draw
        /// decides billets from markerSettings.ShowTradeBillets.
        /// </summary>
        private bool collapsed = true;
        /// <summary>
        /// Supplied by the caller and possibly shared across views, so markers on the same bar end
        /// up in one list.
        /// </summary>
        private Dictionary<int, List<TradeMarkerView>> buyMarkers;
        private Dictionary<int, List<TradeMarkerView>> sellMarkers;
        private const string BuyMarkerGlyph = "\uE939";
        private const string BuyMarkerAltGlyph = "\uE93B";
        private const string SellMarkerGlyph = "\uE93C";
        private const string SellMarkerAltGlyph = "\uE93A";
        private Brush shadowBrush;
        private Action clickHandlers;
        private readonly ChartTradesDisplaySettings markerSettings;
        /// <summary>
        /// Set only by UpdateScreenPoints after a bar was found; Draw does nothing visible until it
        /// is true.
        /// </summary>
        private bool hasScreenPoints = false;

        public TradeMarkerView(
          Trade trade,
          Dictionary<int, List<TradeMarkerView>> buyMarkers,
          Dictionary<int, List<TradeMarkerView>> sellMarkers,
          ChartTradingToolsRenderer renderer,
          ChartTradesDisplaySettings markerSettings)
        {
            this.trade = trade;
            this.markerSettings = markerSettings;
            this.buyMarkers = buyMarkers;
            this.sellMarkers = sellMarkers;
            myRenderer = renderer;
            Collapsed = !myRenderer.ShowTradeBillets;
            // The anchor point stores the trade time as ticks and the price, and
            // UpdateScreenPoints compares these ticks with the visible bar times.
            dataCacheTool.Points[0][0] = trade.DateTime.Ticks;
            dataCacheTool.Points[0][1] = trade.Price;
            // Run here so shadowBrush is set before the first Draw.
            OnThemeChanged();
        }

        public override void Updated()
        {
        }

        public override void CancelMoving()
        {
        }

        public override bool Collapsed
        {
            get => collapsed;
            set => collapsed = value;
        }

        /// <summary>
        /// The accessors retry Delegate.Combine or Delegate.Remove until CompareExchange confirms
        /// no other change to clickHandlers came in between.
        /// </summary>
        public event Action Clicked
        {
            add
            {
                Action action1 = clickHandlers;
                Action comparand;
                do
                {
                    comparand = action1;
                    Action action2 = (Action)Delegate.Combine(comparand, value);
                    action1 = System.Threading.Interlocked.CompareExchange<Action>(ref clickHandlers, action2, comparand);
                }
                while (action1 != comparand);
            }
            remove
            {
                Action action1 = clickHandlers;
                Action comparand;
                do
                {
                    comparand = action1;
                    Action action2 = (Action)Delegate.Remove(comparand, value);
                    action1 = System.Threading.Interlocked.CompareExchange<Action>(ref clickHandlers, action2, comparand);
                }
                while (action1 != comparand);
            }
        }

        /// <summary>
        /// Yields an empty string when the trade has been released by Dispose.
        /// </summary>
        public override string ID => trade?.Id ?? "";

        public override double Price => trade.Price;

        /// <summary>
        /// One line: the trade quantity formatted by the symbol (in lots if the chart says so), an
        /// asterisk, then the raw price string; Draw uses it as billet text.
        /// </summary>
        public override System.Collections.Generic.List<string> DescriptionText() => new System.Collections.Generic.List<string>()
    {
      ((TradingObject) trade).Symbol.FormatQuantity(trade.Quantity, Chart.DisplayQuantityInLots, false) + "*" + trade.Price.ToString()
    };

        /// <summary>
        /// Drops the trade and both dictionary references before the base cleanup, so members that
        /// read them cannot be used afterwards.
        /// </summary>
        public override void Dispose()
        {
            trade = (Trade)null;
            buyMarkers = (Dictionary<int, List<TradeMarkerView>>)null;
            sellMarkers = (Dictionary<int, List<TradeMarkerView>>)null;
            base.Dispose();
        }

        public override void Draw(
          Graphics gr,
          ChartWindow window,
          ChartRendererDrawingAdvancedParams param)
        {
            // isVisible is recomputed on every draw, and IsSelectCheck relies on it, so hidden
            // markers cannot be clicked.
            if (!myRenderer.ShowTrades || !hasScreenPoints)
            {
                isVisible = false;
            }
            else
            {
                isVisible = true;
                bool flag = trade.Side == Side.Buy;
                Dictionary<int, List<TradeMarkerView>> dictionary = flag ? buyMarkers : sellMarkers;
                // Contains keeps the view from being listed twice when it is redrawn on the same
                // bar.
                if (dictionary.TryGetValue(barIndex, out List<TradeMarkerView> markers))
                {
                    if (!markers.Contains(this))
                        markers.Add(this);
                }
                else
                {
                    markers = new List<TradeMarkerView>();
                    markers.Add(this);
                }
                // Writing the list back is what stores a newly created list in the dictionary.
                dictionary[barIndex] = markers;
                // Horizontal centre for the arrow and billet: with markerX 100 and marker size 16,
                // x is 92.
                int x = markerX - markerSettings.TradeMarkerSize / 2;
                if (markerSettings.ShowTradeBillets)
                {
                    Rectangle rect;
                    Color foreColor;
                    Brush backBrush;
                    string s = DescriptionText()[0];
                    SizeF sizeF = gr.MeasureString(s, markerSettings.TradeBilletFont);
                    if (flag)
                    {
                        // Buy billets sit below the marker; with x 92 and text 50 px wide, width
                        // is 60 and X moves left by (60-5)/2 = 27 to 65.
                        rect = new Rectangle(x, markerY + markerSettings.TradeMarkerSize, (int)sizeF.Width + 10, (int)sizeF.Height + 5);
                        rect.X -= (rect.Width - 5) / 2;
                        foreColor = markerSettings.BuyBilletTextColor;
                        backBrush = markerSettings.BuyBilletBackBrush;
                    }
                    else
                    {
                        // Sell billets sit above the marker, raised by the text height plus marker
                        // size plus 6; X shifts by (width-10)/2, so 25 for width 60.
                        rect = new Rectangle(x, markerY - (int)sizeF.Height - (markerSettings.TradeMarkerSize + 6), (int)sizeF.Width + 10, (int)sizeF.Height + 5);
                        rect.X -= (rect.Width - 10) / 2;
                        foreColor = markerSettings.SellBilletTextColor;
                        backBrush = markerSettings.SellBilletBackBrush;
                    }
                    걼걽.겅(gr, rect, 3, s, backBrush, foreColor, (Pen)null, false, Utils.StringFormatCenterCenter, markerSettings.TradeBilletFont, false, false, 1);
                }
                // The ring appears only on the trade whose Id equals the renderer's active
                // selection; an empty selection draws none.
                if (!string.IsNullOrEmpty(param.EvnorixChart.EvnorixChartTradingToolsRenderer.ActiveSelectionTrade) && trade.Id == param.EvnorixChart.EvnorixChartTradingToolsRenderer.ActiveSelectionTrade)
                {
                    // A 38 px circle starting 13 px up and left of the selection point.
                    Rectangle rect = new Rectangle(selectionX - 13, selectionY - 13, 38, 38);
                    gr.DrawEllipse(new Pen(ThemeManager.Instance.CurrentTheme.AccentColor), rect);
                }
                // Each arrow is drawn twice, first with the shadow brush 1 px lower, then with the
                // marker brush; buy arrows go below markerY and sell arrows above it.
                if (flag)
                {
                    gr.DrawString("\uE939", markerSettings.TradeMarkerIconFont, shadowBrush, (float)x, (float)(markerY + markerSettings.TradeMarkerSize / 2 + 3), Utils.StringFormatCenterCenter);
                    gr.DrawString("\uE939", markerSettings.TradeMarkerIconFont, markerSettings.ArrowMarkerBrush, (float)x, (float)(markerY + markerSettings.TradeMarkerSize / 2 + 2), Utils.StringFormatCenterCenter);
                }
                else
                {
                    gr.DrawString("\uE93C", markerSettings.TradeMarkerIconFont, shadowBrush, (float)x, (float)(markerY - markerSettings.TradeMarkerSize / 3 - 1), Utils.StringFormatCenterCenter);
                    gr.DrawString("\uE93C", markerSettings.TradeMarkerIconFont, markerSettings.ArrowMarkerBrush, (float)x, (float)(markerY - markerSettings.TradeMarkerSize / 3), Utils.StringFormatCenterCenter);
                }
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // The shadow stays black whatever the theme.
            shadowBrush = Brushes.Black;
        }

        /// <summary>
        /// Expects a series with screen data; it reads ChartScreenData without a null check.
        /// </summary>
        public override void UpdateScreenPoints(ChartWindow window, ChartCashItemSeries cashItemSeries = null)
        {
            // Times before the first or after the last visible bar, or an empty series, clear the
            // bar index and hide the marker.
            if (cashItemSeries.ChartScreenData.Count == 0 || dataCacheTool.Points[0][0] < (double)cashItemSeries.ChartScreenData[0].Time || dataCacheTool.Points[0][0] > (double)cashItemSeries.ChartScreenData[cashItemSeries.ChartScreenData.Count - 1].Time)
            {
                barIndex = -1;
                hasScreenPoints = isVisible = false;
            }
            else
            {
                // FindIntervalExactly may still return -1, in which case hasScreenPoints stays
                // false and nothing is drawn.
                barIndex = (int)cashItemSeries.FindIntervalExactly((long)dataCacheTool.Points[0][0]);
                hasScreenPoints = false;
                if (barIndex != -1)
                {
                    double num = double.MaxValue;
                    bool flag = trade.Side == Side.Buy;
                    // The selection ring is anchored to one series value for buys and another for
                    // sells, not to the trade price.
                    if (flag) num = cashItemSeries.GetValue(barIndex, 2);
                    else num = cashItemSeries.GetValue(barIndex, 1);
                    long Time1 = 0L;
                    long Time2 = 0L;
                    cashItemSeries.GetTime(barIndex, ref Time1, ref Time2);
                    // Outside the main window, or without series settings, the type falls back to
                    // enum value 0; for any type not matched below, markerY keeps its previous
                    // value.
                    ChartCashItemSeriesDataType cashItemSeriesDataType = window.IsMainWindow && cashItemSeries.settings != null ? cashItemSeries.settings.DataType : 0;
                    switch (cashItemSeriesDataType)
                    {
                        case ChartCashItemSeriesDataType.Absolute:
                            markerY = (int)window.PointsConverter.GetScreenY(trade.Price);
                            break;
                        case ChartCashItemSeriesDataType.Relative:
                            // Relative and log scales convert the price through the series
                            // converters before mapping it to a screen y.
                            markerY = (int)window.PointsConverter.GetScreenY((cashItemSeries.settings.relativeDataConverter.Calculate(trade.Price)));
                            break;
                        case ChartCashItemSeriesDataType.Log:
                            markerY = (int)window.PointsConverter.GetScreenY(cashItemSeries.settings.logDataConverter.Calculate(trade.Price));
                            break;
                    }
                    // Bar geometry from the price renderer shifts the marker; with bar start 100,
                    // num2 8 and num1 2, markerX is 102 and selectionX is 102+4+2-7 = 101.
                    ChartMainPriceRenderer.ProcessBarWidth(window, out int num2, out int num1);
                    markerX = (int)window.PointsConverter.GetScreenX(Time1) + num1;
                    selectionX = markerX + num2 / 2 + num1;
                    selectionY = (int)window.PointsConverter.GetScreenY(num);
                    // Moves the ring 10 px away from the bar, down for buys and up for sells,
                    // before the final 7 px shift up and left.
                    if (flag)
                        selectionY += 10;
                    else
                        selectionY -= 10;
                    selectionX -= 7;
                    selectionY -= 7;
                    hasScreenPoints = true;
                }
            }
        }

        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            int tradeMarkerSize = markerSettings.TradeMarkerSize;
            Rectangle rectangle;
            // The hit box is one marker size square, ending at markerX, below markerY for buys and
            // above it for sells, matching where Draw puts each arrow.
            if (trade.Side == Side.Buy)
                rectangle = new Rectangle(markerX - tradeMarkerSize, markerY, tradeMarkerSize, tradeMarkerSize);
            else
                rectangle = new Rectangle(markerX - tradeMarkerSize, markerY - tradeMarkerSize, tradeMarkerSize, tradeMarkerSize);
            return isVisible && rectangle.Contains(x, y);
        }

        protected override TradingToolViewBase.ToolSelectionType GetCurrentSelection(
          int x,
          int y)
        {
            // Markers are never moved or resized by mouse, so selection and move checks always say
            // no.
            return ToolSelectionType.None;
        }

        public override bool CheckMinDistanceForStartMoving(int x, int y) => false;

        protected override void ResetMouse()
        {
        }

        /// <summary>
        /// Runs the Clicked handlers and swallows any exception they throw, so a failing handler
        /// does not break click handling.
        /// </summary>
        public override void ProcessClick()
        {
            try
            {
                Action action = clickHandlers;
                if (action == null)
                    return;
                ((Delegate)action).InvokeSafely();
            }
            catch
            {
            }
        }
    }
}
