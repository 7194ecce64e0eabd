/*
 * Shades the chart window over bars whose time lies outside the active sessions with a translucent
 * band of the theme background color. Nothing is drawn when no sessions container or active
 * session exists or the aggregation period is a day or longer, and any exception during drawing is
 * caught and ignored.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartSessionsRenderer : ChartBaseRenderer
{
	public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
	{
		if (!Visible)
		{
			return;
		}
		try
		{
			ChartRendererDrawingAdvancedParams chrdap = (ChartRendererDrawingAdvancedParams)advParams;
			if (((chrdap != null) ? chrdap.EvnorixChart.Model.SessionsContainer : null) == null || !chrdap.EvnorixChart.Model.SessionsContainer.ActiveSessions.Any())
			{
				return;
			}
			if ((chrdap.EvnorixChart.Model?.Aggregation as HistoryAggregationTime)?.Period.BasePeriod >= BasePeriod.Day)
			{
				return;
			}
			ISessionsContainer sessions = chrdap.EvnorixChart.Model.SessionsContainer;
			List<ChartCashItemSeriesCacheScreenData> sd = chrdap.EvnorixChart.MainCashItemSeries.ChartScreenData;
			List<Point> indexes = new List<Point>();
			Rectangle seCh = window.ClientRectangle;
			int tempL = -1;
			int tempH = -1;
			// Collects each run of consecutive bars for which sessions.ContainsDate is false as a
			// first/last index pair in a Point, e.g. in, out, out, in, out gives (1,2) and (4,4).
			for (int i = 0; i < sd.Count; i++)
			{
				if (!sessions.ContainsDate(sd[i].Time))
				{
					if (tempL == -1)
					{
						tempL = i;
					}
					tempH = i;
					continue;
				}
				if (tempL != -1 && tempH != -1)
				{
					indexes.Add(new Point(tempL, tempH));
				}
				tempL = -1;
				tempH = -1;
			}
			if (tempL != -1 && tempH != -1)
			{
				indexes.Add(new Point(tempL, tempH));
			}
			SolidBrush sb = new SolidBrush(Color.FromArgb(150, ThemeManager.Instance.CurrentTheme.PrimaryBackColor));
			for (int j = 0; j < indexes.Count; j++)
			{
				// Bars are placed from the client area's right edge: with 10 bars, XScale 5 and
				// right edge 500, the run (1,2) starts at 500 - 45 = 455 and is 10 pixels wide.
				gr.FillRectangle(sb, new Rectangle((int)((float)seCh.Right - (float)(sd.Count - indexes[j].X) * window.XScale), seCh.Y, (int)((float)(indexes[j].Y - indexes[j].X + 1) * window.XScale), seCh.Height));
			}
		}
		catch
		{
		}
	}
}
