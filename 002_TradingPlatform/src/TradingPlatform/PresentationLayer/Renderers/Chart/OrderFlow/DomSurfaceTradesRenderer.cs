/*
 * Draws trade markers for a DOM surface chart. Each bar that has a trade gets one circle, sized by
 * trade size and coloured by aggressor. A step line can optionally join the traded prices. Draw
 * walks the main series' screen data from newest to oldest, stepping one bar width left from the
 * window's right edge, so marker positions follow the order of ChartScreenData. Brushes and pens
 * come from the settings object and from ThemeChanged, which the constructor calls so they exist
 * before the first Draw. HoveredItems is rebuilt on every Draw from the cursor position passed in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;

public class DomSurfaceTradesRenderer : ChartBaseRenderer
{
	private DomSurfaceSettings tradesOrderFlowRendererSettings;

	private DomSurfaceHistoricalData historicalData;

	private readonly DomSurfaceChart chart;

	private Pen lastLineBackgroundPen;

	private SolidBrush lastPointerBrush;

	private List<DomSurfaceHistoryItem> hoveredItems;

	public DomSurfaceSettings TradesOrderFlowRendererSettings
	{
		get
		{
			return tradesOrderFlowRendererSettings;
		}
		private set
		{
			tradesOrderFlowRendererSettings = value;
		}
	}

	public DomSurfaceHistoricalData HistoricalData
	{
		get
		{
			return historicalData;
		}
		set
		{
			historicalData = value;
		}
	}

	public List<DomSurfaceHistoryItem> HoveredItems
	{
		get
		{
			return hoveredItems;
		}
		set
		{
			hoveredItems = value;
		}
	}

	public DomSurfaceTradesRenderer(DomSurfaceChart chart)
	{
		HoveredItems = new List<DomSurfaceHistoryItem>();
		this.chart = chart;
		TradesOrderFlowRendererSettings = new DomSurfaceSettings();
		UseInAutoScale = false;
		// ThemeChanged has to run after the settings object is created, because it also calls the
		// settings' own ThemeChanged.
		ThemeChanged(true);
	}

	/// <summary>
	/// Nothing is drawn when HistoricalData is null or advParams carries no chart. Any exception is
	/// logged at Trace level, and the finally block restores the caller's smoothing mode and clears
	/// the clip, so a failed frame leaves the Graphics state as it found it.
	/// </summary>
	public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
	{
		SmoothingMode smoothingMode = gr.SmoothingMode;
		try
		{
			if (HistoricalData == null)
			{
				return;
			}
			if (!(advParams is ChartRendererDrawingAdvancedParams chartRendererDrawingAdvancedParams) || chartRendererDrawingAdvancedParams.EvnorixChart == null)
			{
				return;
			}
			Chart evnorixChart = chartRendererDrawingAdvancedParams.EvnorixChart;
			Rectangle clientRectangle = window.ClientRectangle;
			gr.SetClip(clientRectangle);
			gr.SmoothingMode = SmoothingMode.AntiAlias;
			List<ChartCashItemSeriesCacheScreenData> chartScreenData = chartRendererDrawingAdvancedParams.EvnorixChart.MainCashItemSeries.ChartScreenData;
			IPointsConverter pointsConverter = evnorixChart.MainWindow.PointsConverter;
			// Half the main window's bar width, added to a slot's x so a marker sits in the middle
			// of its bar; e.g. XScale 10 gives 5.
			int num = (int)Math.Round(evnorixChart.MainWindow.XScale / 2.0);
			Math.Round(evnorixChart.MainWindow.i1 - evnorixChart.MainWindow.im);
			// When the size mode has its default value, the reference size becomes the largest
			// LastSize among visible trades, so that trade gets a diameter of TradeMarkerSize and
			// the others scale down from it. Other modes keep whatever CustomTradeSize the
			// settings hold.
			if (TradesOrderFlowRendererSettings.TradesSizeMode == default)
			{
				double num2 = 0.0;
				for (int num3 = chartScreenData.Count - 1; num3 >= 0; num3--)
				{
					if (chartScreenData[num3].HistoryItem is DomSurfaceHistoryItem domSurfaceHistoryItem && !domSurfaceHistoryItem.Gap && domSurfaceHistoryItem.Last > 0.0)
					{
						num2 = Math.Max(num2, domSurfaceHistoryItem.LastSize);
					}
				}
				TradesOrderFlowRendererSettings.CustomTradeSize = num2;
			}
			int num4 = (int)window.XScale;
			// Start of the newest bar's slot. Every entry moves it one bar width left, gaps
			// included, so slots stay aligned with bars.
			int num5 = clientRectangle.Right - num4;
			if (TradesOrderFlowRendererSettings.ShowLastLine)
			{
				// The line starts at the symbol's current Last price at the newest slot. Each
				// trade then adds a vertical step at the previous trade's x to the new price,
				// followed by a horizontal run to this trade's x. E.g. trades at 101 (x=500) and
				// then 100 (x=480) add (500,101), (500,100) and (480,100).
				List<PointF> list = new List<PointF>();
				int num6 = -1;
				for (int num7 = chartScreenData.Count - 1; num7 >= 0; num7--)
				{
					if (!(chartScreenData[num7].HistoryItem is DomSurfaceHistoryItem domSurfaceHistoryItem2) || domSurfaceHistoryItem2.Gap)
					{
						num5 -= num4;
						continue;
					}
					if (list.Count == 0)
					{
						list.Add(new PointF(num5, (int)pointsConverter.GetScreenY(chartRendererDrawingAdvancedParams.Symbol.Last)));
					}
					if (domSurfaceHistoryItem2.Last > 0.0)
					{
						if (num6 != -1)
						{
							list.Add(new PointF(num6, (int)pointsConverter.GetScreenY(domSurfaceHistoryItem2.Last)));
						}
						list.Add(new PointF(num5, (int)pointsConverter.GetScreenY(domSurfaceHistoryItem2.Last)));
						num6 = num5;
					}
					// Anchors the line at the first non-gap bar even when that bar has no trade,
					// so the first traded price is reached by a vertical step at that bar.
					if (domSurfaceHistoryItem2 != null && num6 == -1)
					{
						num6 = num5;
					}
					num5 -= num4;
				}
				// After the loop the x is one slot left of the oldest entry; the line is extended
				// there horizontally at the oldest traded price.
				if (list.Count > 0)
				{
					PointF pointF = list.Last();
					list.Add(new PointF(num5, pointF.Y));
				}
				if (list.Count > 1)
				{
					// The 3-pixel background pen is drawn first and the configured pen on top of
					// it, giving the line an outline in the theme's secondary background colour.
					gr.DrawLines(lastLineBackgroundPen, list.ToArray());
					gr.DrawLines(TradesOrderFlowRendererSettings.LastLineColor.Pen, list.ToArray());
				}
				// Adds a price-axis pointer for the symbol's Last price, but only when that price
				// is set.
				if (chartRendererDrawingAdvancedParams.Symbol != null && !chartRendererDrawingAdvancedParams.Symbol.Last.IsNanOrDefault())
				{
					chartRendererDrawingAdvancedParams.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.BidAsk, chartRendererDrawingAdvancedParams.Symbol.Last, lastPointerBrush, null, chartRendererDrawingAdvancedParams.Symbol.FormatPrice(chartRendererDrawingAdvancedParams.Symbol.Last, chart.Model), null, null, null, -1, 10));
				}
			}
			List<DomSurfaceHistoryItem> list2 = new List<DomSurfaceHistoryItem>();
			num4 = (int)window.XScale;
			num5 = clientRectangle.Right - num4;
			// Second pass draws the markers. Entries that are gaps, are not DOM surface items, or
			// have no positive Last get no marker but still use up a slot.
			for (int num8 = chartScreenData.Count - 1; num8 >= 0; num8--)
			{
				if (!(chartScreenData[num8].HistoryItem is DomSurfaceHistoryItem domSurfaceHistoryItem3) || domSurfaceHistoryItem3.Gap || domSurfaceHistoryItem3.Last <= 0.0)
				{
					num5 -= num4;
					continue;
				}
				// Diameter scales with trade size relative to CustomTradeSize; e.g. LastSize 50,
				// CustomTradeSize 200 and TradeMarkerSize 20 give 5. In Fixed mode half the fixed
				// size is used instead. In either mode the result is at least 5 pixels.
				int num9 = (int)Math.Round(domSurfaceHistoryItem3.LastSize / TradesOrderFlowRendererSettings.CustomTradeSize * TradesOrderFlowRendererSettings.TradeMarkerSize);
				if (TradesOrderFlowRendererSettings.TradeMarkerSizeType == TradesMarkerSizeType.Fixed)
				{
					num9 = TradesOrderFlowRendererSettings.TradeMarkerFixedSize / 2;
				}
				num9 = Math.Max(5, num9);
				// The right edge is the bar centre plus half the diameter. The width is then
				// capped at TradeMarkerSize; e.g. a fixed size of 60 gives 30, which is cut to 20
				// when TradeMarkerSize is 20.
				int num10 = num5 + num + num9 / 2;
				int num11 = num10 - num9;
				if (num10 - num11 > TradesOrderFlowRendererSettings.TradeMarkerSize)
				{
					num11 = num10 - TradesOrderFlowRendererSettings.TradeMarkerSize;
				}
				int num12 = (int)pointsConverter.GetScreenY(domSurfaceHistoryItem3.Last);
				// Square bounding box centred on the trade price's y, so the ellipse is drawn as a
				// circle.
				Rectangle rectangle = new Rectangle(num11, num12 - (num10 - num11) / 2, num10 - num11, num10 - num11);
				// Starts from the "none" colours and replaces them with the buy or sell colours by
				// aggressor. An empty colour means no fill, or no border, respectively.
				Brush brush = (TradesOrderFlowRendererSettings.TradeNoneColor.Color.IsEmpty ? null : TradesOrderFlowRendererSettings.TradeNoneColor.Brush);
				Pen pen = (TradesOrderFlowRendererSettings.TradeNoneBorderColor.Color.IsEmpty ? null : TradesOrderFlowRendererSettings.TradeNoneBorderColor.Pen);
				if (domSurfaceHistoryItem3.Aggressor == AggressorFlag.Buy)
				{
					if (!TradesOrderFlowRendererSettings.TradeBuyColor.Color.IsEmpty)
					{
						brush = TradesOrderFlowRendererSettings.TradeBuyColor.Brush;
					}
					else
					{
						brush = null;
					}
					if (!TradesOrderFlowRendererSettings.TradeBuyBorderColor.Color.IsEmpty)
					{
						pen = TradesOrderFlowRendererSettings.TradeBuyBorderColor.Pen;
					}
					else
					{
						pen = null;
					}
				}
				else if (domSurfaceHistoryItem3.Aggressor == AggressorFlag.Sell)
				{
					if (!TradesOrderFlowRendererSettings.TradeSellColor.Color.IsEmpty)
					{
						brush = TradesOrderFlowRendererSettings.TradeSellColor.Brush;
					}
					else
					{
						brush = null;
					}
					if (!TradesOrderFlowRendererSettings.TradeSellBorderColor.Color.IsEmpty)
					{
						pen = TradesOrderFlowRendererSettings.TradeSellBorderColor.Pen;
					}
					else
					{
						pen = null;
					}
				}
				if (brush != null)
				{
					gr.FillEllipse(brush, rectangle);
				}
				// A cheap bounding-box test runs before the exact circle test. A hovered marker
				// gets a dashed outline in the warning colour instead of its normal border, and is
				// collected into the list that replaces HoveredItems after the loop.
				if (rectangle.Contains(chartRendererDrawingAdvancedParams.CursorPosition) && IsPointInCircle(rectangle.Left + rectangle.Width / 2, rectangle.Top + rectangle.Height / 2, rectangle.Width / 2, chartRendererDrawingAdvancedParams.CursorPosition.X, chartRendererDrawingAdvancedParams.CursorPosition.Y))
				{
					gr.DrawEllipse(new Pen(ThemeManager.Instance.CurrentTheme.WarningColor)
					{
						Width = 1f,
						DashStyle = DashStyle.Dash
					}, rectangle);
					list2.Add(domSurfaceHistoryItem3);
				}
				else if (pen != null)
				{
					gr.DrawEllipse(pen, rectangle);
				}
				num5 -= num4;
			}
			HoveredItems = list2;
		}
		catch (Exception exceptionObject)
		{
			Core.Instance.Loggers.Log(exceptionObject, null, LoggingLevel.Trace);
		}
		finally
		{
			gr.SmoothingMode = smoothingMode;
			gr.ResetClip();
		}
	}

	public override void ThemeChanged(bool applyToTable)
	{
		base.ThemeChanged(applyToTable);
		TradesOrderFlowRendererSettings.ThemeChanged();
		lastLineBackgroundPen = new Pen(ThemeManager.Instance.CurrentTheme.SecondaryBackColor)
		{
			Width = 3f
		};
		lastPointerBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);
	}

	/// <summary>
	/// The getter returns true whatever is assigned, so the constructor's false only reaches the
	/// base property. The autoscale range comes from FindMinMax, which defers to the chart's
	/// CalculateAutoFit.
	/// </summary>
	public override bool UseInAutoScale
	{
		get
		{
			return true;
		}
		set
		{
			base.UseInAutoScale = value;
		}
	}

	public override bool FindMinMax(out double min, out double max, ChartWindow window)
	{
		return chart.CalculateAutoFit(out min, out max);
	}

	/// <summary>
	/// Compares squared distance with squared radius, so no square root is needed; a point on the
	/// edge counts as inside. E.g. centre (10,10), radius 5 and point (13,14) give 9+16=25 ≤ 25,
	/// which is true.
	/// </summary>
	private static bool IsPointInCircle(int centerX, int centerY, int radius, int pointX, int pointY)
	{
		if ((pointX - centerX) * (pointX - centerX) + (pointY - centerY) * (pointY - centerY) <= radius * radius)
		{
			return true;
		}
		return false;
	}

	public override IList<SettingItem> Settings
	{
		get
		{
			return base.Settings;
		}
		set
		{
			base.Settings = value;
		}
	}
}
