/*
 * Keeps a list of the chart's alert horizontal lines that follows the chart's drawings and checks
 * each incoming quote against those lines. ProcessQuote takes one price from the quote based on
 * the chart's history type. Each enabled line for that symbol then tests the price, and a hit
 * raises an alert. After a hit the line is disabled or removed, as its post-execution type says.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class AlertsToolsCache
{
	private readonly List<AlertHorizontalLineDataCacheTool> alertTools;

	private readonly Chart chart;

	public AlertsToolsCache(Chart chart)
	{
		alertTools = new List<AlertHorizontalLineDataCacheTool>();
		this.chart = chart;
		chart.Drawings.Added += OnDrawingAdded;
		chart.Drawings.Removed += (DrawingEventArgs args) =>
		{
			if (args.Drawing is AlertHorizontalLineDataCacheTool alertHorizontalLineDataCacheTool && alertTools.Contains(alertHorizontalLineDataCacheTool))
			{
				alertTools.Remove(alertHorizontalLineDataCacheTool);
			}
		};
	}

	private void OnDrawingAdded(DrawingEventArgs args)
	{
		if (args.Drawing is AlertHorizontalLineDataCacheTool alertHorizontalLineDataCacheTool && !alertTools.Contains(alertHorizontalLineDataCacheTool))
		{
			alertTools.Add(alertHorizontalLineDataCacheTool);
		}
	}

	public void ProcessQuote(Symbol symbol, MessageQuote quote)
	{
		if (alertTools.Count == 0 || symbol == null || quote == null)
		{
			return;
		}
		// With no model, Last is assumed, so only Last quotes then yield a price.
		HistoryType historyType = chart?.Model?.HistoryType ?? HistoryType.Last;
		double quotePrice;
		switch (quote)
		{
		case Last last:
			quotePrice = ((historyType == HistoryType.Last) ? last.Price : 0.0);
			break;
		case Quote quote2:
			// For example, Bid 100 and Ask 102 give 100 for Bid and BidAsk, 102 for Ask and 101
			// for Midpoint.
			quotePrice = historyType switch
			{
				HistoryType.Bid => quote2.Bid, 
				HistoryType.Ask => quote2.Ask, 
				HistoryType.Midpoint => (quote2.Bid + quote2.Ask) / 2.0, 
				HistoryType.BidAsk => quote2.Bid, 
				_ => 0.0, 
			};
			break;
		case Mark mark:
			quotePrice = ((historyType == HistoryType.Mark) ? mark.Price : 0.0);
			break;
		default:
			quotePrice = 0.0;
			break;
		}
		double price = quotePrice;
		// Zero means the quote's kind does not match the history type, such as a Mark quote on a
		// Last chart, so no line is checked.
		if (price == 0.0)
		{
			return;
		}
		try
		{
			List<AlertHorizontalLineDataCacheTool> toolsToRemove = new List<AlertHorizontalLineDataCacheTool>();
			foreach (AlertHorizontalLineDataCacheTool item in alertTools)
			{
				// Each tool has its own try, so one failing tool is logged and the rest are still
				// checked.
				try
				{
					if (item.Enabled && item.Symbol == symbol && item.ProcessQuote(price, chart, symbol, out var name, out var text))
					{
						if (item.PostExecutionType == AlertPostExecutionType.Disable)
						{
							item.Enabled = false;
						}
						else if (item.PostExecutionType == AlertPostExecutionType.Remove)
						{
							toolsToRemove.Add(item);
						}
						Core.Instance.Alert(name, symbol.Name, symbol.Connection?.Name, null, text);
					}
				}
				catch (Exception itemException)
				{
					Core.Instance.Loggers.Log(itemException);
				}
			}
			// Removal waits until the loop has ended because removing a drawing can also remove it
			// from alertTools through the Removed handler, and that list is being enumerated
			// above.
			foreach (AlertHorizontalLineDataCacheTool toolToRemove in toolsToRemove)
			{
				chart.Drawings.Remove(toolToRemove);
			}
		}
		catch (Exception exception)
		{
			Core.Instance.Loggers.Log(exception);
		}
	}

	public void Reinitialize()
	{
		try
		{
			alertTools.Clear();
			// Existing alert lines take the same path through OnDrawingAdded as newly added
			// drawings.
			AlertHorizontalLineDataCacheTool[] tools = chart.Drawings.GetAll(null).Where((IDrawing d) => d is AlertHorizontalLineDataCacheTool).Cast<AlertHorizontalLineDataCacheTool>().ToArray();
			foreach (AlertHorizontalLineDataCacheTool drawing in tools)
			{
				OnDrawingAdded(new DrawingEventArgs(drawing));
			}
		}
		catch (Exception ex)
		{
			Core.Instance.Loggers.Log(ex);
		}
	}
}
