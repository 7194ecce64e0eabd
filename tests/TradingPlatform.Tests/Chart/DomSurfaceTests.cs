using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class DomSurfaceTests
    {
        /// <summary>
        /// The DOM surface's history merged two items to one, then merged again (as after its trim), gives
        /// each merged item the volume of its two items, and leaves the items' own volumes as they were.
        /// </summary>
        [Fact]
        public void MergingTheHistoryAgainCountsEachItemsVolumeOnce()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { "# symbol=DOMSURF tick=0.25 account=DomSurfDemo balance=100000", "2026-12-07T14:30:00Z,buy,100.00,5" });
            var connection = Core.Instance.Connections.Connect(file);
            DomSurfaceHistoricalData history = null;
            try
            {
                var day = new DateTime(2026, 12, 7, 0, 0, 0, DateTimeKind.Utc);
                var trade = new VolumeAnalysisData();
                using (IVolumeAnalysisCalculationTask task = Core.Instance.VolumeAnalysis.CalculateProfile(new VolumeAnalysisCalculationRequest
                {
                    Symbol = Core.Instance.Symbols.First(s => s.Name == "DOMSURF"),
                    From = day,
                    To = day.AddDays(1)
                }))
                {
                    task.Progress.Wait(new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
                    trade.Combine(task.Result);
                }
                // Four items of the one trade's volume, each with data of its own.
                var items = Enumerable.Range(0, 4).Select(i =>
                {
                    var data = new VolumeAnalysisData();
                    data.Combine(trade);
                    return (IHistoryItem)new DomSurfaceHistoryItem { TicksLeft = day.AddSeconds(i).Ticks, VolumeAnalysisData = data };
                }).ToList();
                history = new DomSurfaceHistoricalData(null, items);

                history.Reaggregate(2, false);
                history.Reaggregate(2, true);

                Assert.Equal(new[] { 10d, 10d }, Enumerable.Range(0, history.Count).Select(i => history[i, SeekOriginHistory.Begin].VolumeAnalysisData.Total.Volume));
                Assert.All(items, item => Assert.Equal(5, item.VolumeAnalysisData.Total.Volume));
            }
            finally
            {
                history?.Dispose();
                Core.Instance.Connections.RemoveConnection(connection);
                File.Delete(file);
            }
        }
    }
}
