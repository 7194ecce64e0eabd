/*
 * Draws a set of overlay windows over the chart's main window and passes mouse and context-menu
 * input on to their renderers. In Draw, each overlay that does not use a separate scale is pinned
 * to the main window's vertical range and data type, and every overlay takes the chart's basis
 * type. Each overlay is drawn with its own clone of the drawing parameters, which carries that
 * overlay's symbol and price renderer. A current-price marker is added to the clone for
 * separate-scale overlays, or to the caller's shared parameters for overlays on the main scale.
 * Mouse move, down, up and context-menu requests stop at the first handler that takes them, while
 * enter and leave reach every overlay renderer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartOverlayStorageRenderer : ChartBaseRenderer
{
	private Chart ownerChart;

	public List<ChartOverlayWindow> OverlaysWindows = new List<ChartOverlayWindow>();

	/// <summary>
	/// The getter always reports true, so this renderer always takes part in auto-scaling; the
	/// setter still forwards the value to the base.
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

	public ChartOverlayStorageRenderer(Chart chart)
	{
		ownerChart = chart;
	}

	public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
	{
		// The direct cast means advParams must be a ChartRendererDrawingAdvancedParams, and the
		// chart to draw on comes from it rather than from ownerChart.
		Chart chart = ((ChartRendererDrawingAdvancedParams)advParams).EvnorixChart;
		ChartWindow mainWindow = chart.MainWindow;
		new List<DrawPointer>();
		for (int i = 0; i < OverlaysWindows.Count; i++)
		{
			if (!OverlaysWindows[i].Overlay.SeparateScale)
			{
				// Main-scale overlays copy the main window's max and min Y, so their prices line
				// up with the main series.
				OverlaysWindows[i].SetMinMaxScale(mainWindow.FmaxFloatY, mainWindow.FminFloatY, null, setForBorders: false);
				OverlaysWindows[i].Overlay.CashItemSeriesSettings.DataType = chart.cashItemSeriesSettings.DataType;
			}
			OverlaysWindows[i].Overlay.CashItemSeriesSettings.BasisType = chart.cashItemSeriesSettings.BasisType;
			ChartRendererDrawingAdvancedParams chartRendererDrawingAdvancedParams = null;
			if (advParams is ChartRendererDrawingAdvancedParams)
			{
				// A clone per overlay lets Symbol and MainPriceRenderer be set for this overlay
				// without writing them onto advParams itself.
				chartRendererDrawingAdvancedParams = (ChartRendererDrawingAdvancedParams)((ICloneable)advParams).Clone();
				chartRendererDrawingAdvancedParams.Symbol = OverlaysWindows[i].Overlay.Symbol;
				chartRendererDrawingAdvancedParams.MainPriceRenderer = OverlaysWindows[i].Overlay.MainPriceRenderer;
			}
			// A marker needs an allowed overlay with its marker on and a symbol. A separate-scale
			// overlay also shows it only while it is its chart's active overlay, and a main-scale
			// overlay shows it always.
			if (OverlaysWindows[i].Overlay.Allowed && OverlaysWindows[i].Overlay.ShowMarker && chartRendererDrawingAdvancedParams.Symbol != null && (OverlaysWindows[i].Overlay == OverlaysWindows[i].Overlay.Chart.ActiveOverlay || !OverlaysWindows[i].Overlay.SeparateScale))
			{
				ChartHistoryType chartHistoryType = OverlaysWindows[i].Overlay.HistoryType;
				// Default defers to the symbol's own history type, cast to the chart enum.
				if (chartHistoryType == ChartHistoryType.Default)
				{
					chartHistoryType = (ChartHistoryType)chartRendererDrawingAdvancedParams.Symbol.HistoryType;
				}
				// For example, bid 100.0 and ask 100.2 under ByBidAskAverage give 100.1; any
				// unlisted type falls back to Bid.
				double num = chartHistoryType switch
				{
					ChartHistoryType.ByBid => chartRendererDrawingAdvancedParams.Symbol.Bid, 
					ChartHistoryType.ByAsk => chartRendererDrawingAdvancedParams.Symbol.Ask, 
					ChartHistoryType.ByTrades => chartRendererDrawingAdvancedParams.Symbol.Last, 
					ChartHistoryType.ByMark => chartRendererDrawingAdvancedParams.Symbol.Mark, 
					ChartHistoryType.ByBidAskAverage => (chartRendererDrawingAdvancedParams.Symbol.Ask + chartRendererDrawingAdvancedParams.Symbol.Bid) / 2.0, 
					_ => chartRendererDrawingAdvancedParams.Symbol.Bid, 
				};
				// The label is formatted from the raw price, so for Log the marker is placed at
				// the converted value but keeps the raw price as its text.
				string text = chartRendererDrawingAdvancedParams.Symbol.FormatPrice(num);
				ChartCashItemSeries obj = OverlaysWindows[i].Overlay.MainPriceRenderer.Series as ChartCashItemSeries;
				ChartCashItemSeriesDataType? chartCashItemSeriesDataType = ((obj != null) ? new ChartCashItemSeriesDataType?(obj.settings.DataType) : null);
				ChartCashItemSeriesDataType? chartCashItemSeriesDataType2 = chartCashItemSeriesDataType;
				if (chartCashItemSeriesDataType2.HasValue)
				{
					switch (chartCashItemSeriesDataType2.GetValueOrDefault())
					{
					case ChartCashItemSeriesDataType.Relative:
						num = obj.settings.relativeDataConverter.Calculate(num);
						// Relative replaces both value and label; 0.05 is shown as a percentage
						// (five percent) with culture-dependent formatting.
						text = $"{num:P}{string.Empty}";
						break;
					case ChartCashItemSeriesDataType.Log:
						num = obj.settings.logDataConverter.Calculate(num);
						break;
					}
				}
				// Separate-scale markers go into the clone so the overlay window draws them
				// against its own scale. Main-scale markers go into the shared parameters so they
				// are drawn with the main window's pointers.
				if (OverlaysWindows[i].Overlay.SeparateScale)
				{
					chartRendererDrawingAdvancedParams.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.Overlay, num, OverlaysWindows[i].Overlay.MarkerBrush, null, text, null, null, null, -1, -1));
				}
				else if (advParams is ChartRendererDrawingAdvancedParams)
				{
					((ChartRendererDrawingAdvancedParams)advParams).DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.Overlay, num, OverlaysWindows[i].Overlay.MarkerBrush, null, text, null, null, null, -1, -1));
				}
			}
			OverlaysWindows[i].Draw(gr, chart.windowsContainer, chartRendererDrawingAdvancedParams);
		}
	}

	/// <summary>
	/// Each overlay window recomputes its own range; this method only walks the list.
	/// </summary>
	public void CalculateMinMax()
	{
		for (int i = 0; i < OverlaysWindows.Count; i++)
		{
			OverlaysWindows[i].CalculateMinMax();
		}
	}

	/// <summary>
	/// The base gets the event first. If it declines, overlay renderers are tried in list order and
	/// the first that returns true ends the search.
	/// </summary>
	public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
	{
		bool flag = base.ProcessMouseMove(e);
		if (!flag)
		{
			for (int i = 0; i < OverlaysWindows.Count; i++)
			{
				for (int j = 0; j < OverlaysWindows[i].Renderers.Count; j++)
				{
					flag = OverlaysWindows[i].Renderers[j].ProcessMouseMove(e);
					if (flag)
					{
						return flag;
					}
				}
			}
		}
		return flag;
	}

	/// <summary>
	/// Same first-claim order as ProcessMouseMove: the base first, then overlay renderers until one
	/// returns true.
	/// </summary>
	public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
	{
		bool flag = base.ProcessMouseDown(e);
		if (!flag)
		{
			for (int i = 0; i < OverlaysWindows.Count; i++)
			{
				for (int j = 0; j < OverlaysWindows[i].Renderers.Count; j++)
				{
					flag = OverlaysWindows[i].Renderers[j].ProcessMouseDown(e);
					if (flag)
					{
						return flag;
					}
				}
			}
		}
		return flag;
	}

	/// <summary>
	/// Same first-claim order as ProcessMouseMove.
	/// </summary>
	public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
	{
		bool flag = base.ProcessMouseUp(e);
		if (!flag)
		{
			for (int i = 0; i < OverlaysWindows.Count; i++)
			{
				for (int j = 0; j < OverlaysWindows[i].Renderers.Count; j++)
				{
					flag = OverlaysWindows[i].Renderers[j].ProcessMouseUp(e);
					if (flag)
					{
						return flag;
					}
				}
			}
		}
		return flag;
	}

	/// <summary>
	/// Enter and leave are broadcast to every overlay renderer, with no early stop.
	/// </summary>
	public override void ProcessMouseEnter(NativeMouseEventArgs e)
	{
		base.ProcessMouseEnter(e);
		for (int i = 0; i < OverlaysWindows.Count; i++)
		{
			for (int j = 0; j < OverlaysWindows[i].Renderers.Count; j++)
			{
				OverlaysWindows[i].Renderers[j].ProcessMouseEnter(e);
			}
		}
	}

	public override void ProcessMouseLeave(NativeMouseEventArgs e)
	{
		base.ProcessMouseLeave(e);
		for (int i = 0; i < OverlaysWindows.Count; i++)
		{
			for (int j = 0; j < OverlaysWindows[i].Renderers.Count; j++)
			{
				OverlaysWindows[i].Renderers[j].ProcessMouseLeave(e);
			}
		}
	}

	/// <summary>
	/// The base menu wins if it exists; otherwise the first non-null menu from an overlay renderer
	/// is returned.
	/// </summary>
	public override NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart)
	{
		NativeContextMenu result = base.GetContextMenu(e, chart);
		if (result == null)
		{
			for (int i = 0; i < OverlaysWindows.Count; i++)
			{
				for (int j = 0; j < OverlaysWindows[i].Renderers.Count; j++)
				{
					result = OverlaysWindows[i].Renderers[j].GetContextMenu(e, chart);
					if (result != null)
					{
						return result;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Each overlay takes the main window's current rectangle, so this must run after the main
	/// window has been laid out.
	/// </summary>
	public void LayoutWindows()
	{
		for (int i = 0; i < OverlaysWindows.Count; i++)
		{
			OverlaysWindows[i].Rectangle = ownerChart.MainWindow.Rectangle;
			OverlaysWindows[i].OnLayout();
		}
	}

	public override void ThemeChanged(bool applyToTable)
	{
		base.ThemeChanged(applyToTable);
		foreach (ChartOverlayWindow overlaysWindow in OverlaysWindows)
		{
			overlaysWindow.ThemeChanged(applyToTable);
		}
	}

	public override void Dispose()
	{
		ownerChart = null;
		base.Dispose();
	}
}
