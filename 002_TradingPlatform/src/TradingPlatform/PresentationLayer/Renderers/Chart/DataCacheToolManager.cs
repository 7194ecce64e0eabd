/*
 * Keeps one chart's TPA strategy drawings in step with the platform's strategies.
 * TPADataCacheToolManager listens for strategy creation, and for each strategy named
 * Strategy.TPAStrategyName it adds a TPAStrategyDataCacheTool to chart.Drawings when the
 * strategy's symbol setting matches the chart's symbol. It then follows that strategy's
 * SettingsChanged and OnDispose events to update or remove the tool. trackedStrategies lists every
 * strategy it subscribed to, so Dispose can detach the handlers and a rebuild does not subscribe
 * twice. The chart property must be set before any event arrives, because every handler reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class DataCacheToolManager : IDisposable
    {
        public virtual void OnLoadHistoryFinish(Chart chart)
        {
        }
        public virtual void Dispose()
        {
        }
    }

    public class TPADataCacheToolManager : DataCacheToolManager
    {
        public Chart chart { get; set; }

        /// <summary>
        /// Symbol of the last rebuild; a history load for the same symbol reference skips the
        /// rebuild.
        /// </summary>
        private Symbol lastSymbol = null;

        private List<Strategy> trackedStrategies = new List<Strategy>();

        public TPADataCacheToolManager()
        {
            // Strategies created before this point are picked up only by OnLoadHistoryFinish.
            Core.Instance.Strategies.StrategyCreated += OnStrategyCreated;
        }

        private void OnStrategyCreated(Strategy strategy)
        {
            if (StrategyIsTPAStrategy(strategy))
            {
                // A strategy on another symbol gets no tool yet but is still tracked, so a later
                // settings change onto this symbol creates one.
                if (StrategyHasChartSymbol(strategy))
                    CreateTPATool(strategy);

                strategy.SettingsChanged += OnTPAStrategySettingsChanged;
                strategy.OnDispose += StrategyDisposed;

                trackedStrategies.Add(strategy);
            }
        }

        private void StrategyDisposed(ExecutionEntity exEntity)
        {
            if (exEntity is Strategy strategy)
            {
                strategy.SettingsChanged -= OnTPAStrategySettingsChanged;
                strategy.OnDispose -= StrategyDisposed;
                trackedStrategies.Remove(strategy);
            }
        }

        /// <summary>
        /// A strategy now on the chart's symbol gets its tool created, or gets its points reapplied
        /// and the chart redrawn; a strategy moved off the symbol loses its tool.
        /// </summary>
        private void OnTPAStrategySettingsChanged(Strategy strategy)
        {
            if (StrategyHasChartSymbol(strategy))
            {
                DataCacheTool tool = GetTPAToolOfSTrategy(strategy);
                if (tool == null)
                    CreateTPATool(strategy);
                else
                {
                    if (tool is TPAStrategyDataCacheTool)
                        (tool as TPAStrategyDataCacheTool).ApplyCurrentPricesToPoints();
                    chart.RedrawBuffer();
                }
            }
            else
            {
                DataCacheTool tool = GetTPAToolOfSTrategy(strategy);
                if (tool != null)
                {
                    if (tool is TPAStrategyDataCacheTool)
                        (tool as TPAStrategyDataCacheTool).RemoveStrategyOnToolRemoving = false;
                    chart.Drawings.Remove(tool);
                }
            }
        }

        /// <summary>
        /// Searches the chart's drawings first, then the current tool of chart.NewToolStrategy, so
        /// a tool still being placed is found too; returns null if neither belongs to the strategy.
        /// </summary>
        private DataCacheTool GetTPAToolOfSTrategy(Strategy strategy)
        {
            var tpaTool = chart.Drawings.GetAll().Where(x => x is TPAStrategyDataCacheTool).Cast<TPAStrategyDataCacheTool>().FirstOrDefault(x => x.tpaStrategy == strategy);
            if (tpaTool == null && chart.NewToolStrategy != null)
            {
                var tpaNewTool = chart.NewToolStrategy?.CurrentTool as TPAStrategyDataCacheTool;
                if (tpaNewTool != null && tpaNewTool.tpaStrategy == strategy)
                    tpaTool = tpaNewTool;
            }
            return tpaTool;
        }

        public override void Dispose()
        {
            foreach (var strategy in trackedStrategies)
            {
                strategy.SettingsChanged -= OnTPAStrategySettingsChanged;
                strategy.OnDispose -= StrategyDisposed;
            }
            Core.Instance.Strategies.StrategyCreated -= OnStrategyCreated;
        }

        /// <summary>
        /// Rebuilds only when the main series has data and the chart's symbol differs from
        /// lastSymbol, for example after switching symbols; a reload on the same symbol returns at
        /// once.
        /// </summary>
        public override void OnLoadHistoryFinish(Chart chart)
        {
            if (chart.MainCashItemSeries == null || chart.MainCashItemSeries.CashItem == null || lastSymbol == chart.Model.Symbol)
                return;

            // ToList takes a snapshot before any drawing is removed.
            foreach (var tpaTool in chart.Drawings.GetAll().Where(x => x is TPAStrategyDataCacheTool).Cast<TPAStrategyDataCacheTool>().ToList())
            {
                tpaTool.RemoveStrategyOnToolRemoving = false;
                chart.Drawings.Remove(tpaTool);
            }
            foreach (var strategy in Core.Instance.Strategies.Created)
            {
                if (StrategyIsTPAStrategy(strategy))
                {
                    if (StrategyHasChartSymbol(strategy))
                        CreateTPATool(strategy);
                    // Strategies that are already followed are not subscribed again.
                    if (!trackedStrategies.Contains(strategy))
                    {
                        strategy.SettingsChanged += OnTPAStrategySettingsChanged;
                        strategy.OnDispose += StrategyDisposed;
                        trackedStrategies.Add(strategy);
                    }
                }
            }

            // Set last, so if the rebuild throws (the caller logs it), the next history load tries
            // again.
            lastSymbol = chart.Model.Symbol;
        }

        private void CreateTPATool(Strategy strategy)
        {
            var tpaTool = new TPAStrategyDataCacheTool(strategy);
            tpaTool.Symbol = chart.Model.Symbol;
            InitializeDefaultPosition(tpaTool, chart);
            chart.Drawings.Add(tpaTool);
        }

        /// <summary>
        /// When the strategy's looked-up double setting is zero, this sets the X of point 0 to the
        /// first historical bar's time and the X of points 1 to 3 to the time 80 screen pixels to
        /// its right. For example, a bar at screen X 100 gives those points the data X found at
        /// screen X 180. A missing or nonzero setting leaves the points alone.
        /// </summary>
        public static void InitializeDefaultPosition(TPAStrategyDataCacheTool tpaTool, Chart chart)
        {
            var dateTimeTicksSetting = tpaTool.tpaStrategy.Settings.GetItemByName(j.ll.겇걽()) as SettingItemDouble;
            if (dateTimeTicksSetting != null && (double)dateTimeTicksSetting.Value == 0)
            {
                var firstX = chart.MainCashItemSeries.CashItem.historicalData[0, SeekOriginHistory.Begin].TicksLeft;
                var secondX = (long)chart.MainWindow.PointsConverter.GetDataX(chart.MainWindow.PointsConverter.GetScreenX(firstX) + 80);
                tpaTool.Points[0][0] = firstX;
                tpaTool.Points[1][0] = secondX;
                tpaTool.Points[2][0] = secondX;
                tpaTool.Points[3][0] = secondX;
            }
        }

        private bool StrategyIsTPAStrategy(Strategy strategy)
        {
            return strategy.Name == Strategy.TPAStrategyName;
        }

        /// <summary>
        /// True only when the symbol setting holds a Symbol whose Name and ConnectionId both match
        /// the chart symbol's; otherwise false.
        /// </summary>
        private bool StrategyHasChartSymbol(Strategy strategy)
        {
            if (strategy.Settings.GetItemByName(j.ll.겪()) is SettingItemSymbol symbolSetting)
                if (symbolSetting.Value is Symbol symbol)
                    return symbol != null && symbol.Name == chart.Model.Symbol.Name && symbol.ConnectionId == chart.Model.Symbol.ConnectionId;
            return false;
        }
    }
}
