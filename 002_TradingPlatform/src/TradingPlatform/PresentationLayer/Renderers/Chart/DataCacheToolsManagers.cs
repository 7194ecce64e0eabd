/*
 * Holds one chart's data-cache tool managers, created with a single TPADataCacheToolManager bound
 * to that chart, and forwards the chart's history-load and dispose calls to each manager. An
 * exception in one manager's OnLoadHistoryFinish is logged, and the loop goes on to the rest.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class DataCacheToolsManagers : IDisposable
    {
        private Chart chart;

        public List<DataCacheToolManager> managers = new List<DataCacheToolManager>();

        public DataCacheToolsManagers(Chart chart)
        {
            this.chart = chart;
            managers.Add(new TPADataCacheToolManager() { chart = chart });
        }

        public void OnLoadHistoryFinish()
        {
            foreach (var manager in managers)
                try
                {
                    manager.OnLoadHistoryFinish(chart);
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
        }

        public void Dispose()
        {
            foreach (var manager in managers)
                manager.Dispose();
        }
    }
}
