using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.Start;
using TradingPlatform.Tests.Views;
using PlatformChart = TradingPlatform.PresentationLayer.Renderers.Chart.Chart;

namespace TradingPlatform.Tests.Chart
{
    /// <summary>
    /// A chart as the start's chart panel creates it and sets it up, on a feed of ten minute bars around
    /// 200 (from two hours ago unless another start is given), with its history loaded; orders go through
    /// the order entry given.
    /// </summary>
    internal sealed class FeedChart : IDisposable
    {
        private readonly string feed = Path.GetTempFileName();
        private readonly Connection connection;
        private readonly PropertyInfo instance = typeof(Application).GetProperty(nameof(Application.Instance));
        private readonly object host;
        public readonly NativeControlStub Native = new NativeControlStub { Size = new Size(600, 400) };
        public readonly PlatformChart Chart;

        public FeedChart(DateTime? from = null, OrderContext orderParameters = null)
        {
            var minute = from ?? DateTime.UtcNow.AddHours(-2);
            minute = new DateTime(minute.Year, minute.Month, minute.Day, minute.Hour, minute.Minute, 0, DateTimeKind.Utc);
            string At(int minutes) => minute.AddMinutes(minutes).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            File.WriteAllLines(this.feed, new[] { "# symbol=FEEDCHART tick=0.25 account=FeedDemo balance=100000" }
                .Concat(Enumerable.Range(0, 10).Select(i => $"{At(i)},buy,{200 + (i % 3) * 2}.00,1")));
            this.connection = Core.Instance.Connections.Connect(this.feed);
            Resources.Initialize();
            this.host = this.instance.GetValue(null);
            Symbol symbol = Core.Instance.Symbols.First(s => s.Name == "FEEDCHART");
            // The start's IApplication with the settings its constructor gives it.
            OpeningApplication.Install(new SettingsStore(symbol));
            this.Chart = (PlatformChart)typeof(ChartPanel).GetMethod("CreateChart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new ChartPanel(), new object[] { this.Native, orderParameters });
            this.Chart.Model.Aggregation = new HistoryAggregationTime(Period.MIN1);
            this.Chart.Model.Symbol = symbol;
            this.Chart.RefreshChart();
            var wait = Stopwatch.StartNew();
            while ((this.Chart.MainCashItemSeries?.CashItem?.historicalData?.Count ?? 0) < 10 && wait.Elapsed < TimeSpan.FromSeconds(20))
                Thread.Sleep(50);
            this.Chart.OnResize();
            // One frame, as the chart's drawing thread paints it: the windows' scales are worked out.
            using (var bitmap = new Bitmap(this.Native.Size.Width, this.Native.Size.Height))
            using (var graphics = Graphics.FromImage(bitmap))
                this.Chart.DrawBitmap(graphics);
        }

        public void Dispose()
        {
            // All charts share one command processor: a drawing command left running ends with its chart.
            this.Chart.CancelAction(CancelReason.Unknown);
            this.Chart.Dispose();
            this.instance.SetValue(null, this.host);
            Core.Instance.Connections.RemoveConnection(this.connection);
            File.Delete(this.feed);
        }
    }
}
