using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.Start;
using TradingPlatform.Tests.Views;
using PlatformChart = TradingPlatform.PresentationLayer.Renderers.Chart.Chart;

namespace TradingPlatform.Tests.Chart
{
    /// <summary>
    /// The chart of the start's chart panel, opened on a feed of ten minute bars around 200 (from two hours ago
    /// unless another start is given; a skipped minute, counted from the start, has no trade and so no bar), with
    /// its history loaded.
    /// </summary>
    internal sealed class FeedChart : IDisposable
    {
        private readonly string feed = Path.GetTempFileName();
        private readonly Connection connection;
        private readonly PropertyInfo instance = typeof(Application).GetProperty(nameof(Application.Instance));
        private readonly object host;
        public readonly Plugin Panel;
        public readonly NativeControlStub Native;
        public readonly PlatformChart Chart;

        public FeedChart(DateTime? from = null, int skippedMinute = -1)
        {
            var minute = from ?? DateTime.UtcNow.AddHours(-2);
            minute = new DateTime(minute.Year, minute.Month, minute.Day, minute.Hour, minute.Minute, 0, DateTimeKind.Utc);
            string At(int minutes) => minute.AddMinutes(minutes).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            File.WriteAllLines(this.feed, new[] { "# symbol=FEEDCHART tick=0.25 account=FeedDemo balance=100000" }
                .Concat(Enumerable.Range(0, 10).Where(i => i != skippedMinute).Select(i => $"{At(i)},buy,{200 + (i % 3) * 2}.00,1")));
            this.connection = Core.Instance.Connections.Connect(this.feed);
            Resources.Initialize();
            this.host = this.instance.GetValue(null);
            // The start's IApplication with the settings its constructor gives it: the feed's symbol is the default.
            OpeningApplication.Install(new SettingsStore(Core.Instance.Symbols.First(s => s.Name == "FEEDCHART")));
            this.Panel = NativeWindowStub.Open(Plugin.CHART);
            this.Chart = (PlatformChart)typeof(ChartPanel).GetField("chart", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this.Panel);
            this.Native = (NativeControlStub)typeof(Renderer).GetProperty("NativeControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this.Chart);
            int bars = skippedMinute >= 0 && skippedMinute < 10 ? 9 : 10;
            NativeControlStub.WaitFor(() => (this.Chart.MainCashItemSeries?.CashItem?.historicalData?.Count ?? 0) >= bars, 20);
            this.Chart.OnResize();
            // One frame, as the chart's drawing thread paints it: the windows' scales are worked out.
            this.Frame().Dispose();
        }

        /// <summary>A frame of the chart, as its drawing thread paints it.</summary>
        public Bitmap Frame()
        {
            var bitmap = new Bitmap(this.Native.Size.Width, this.Native.Size.Height);
            using (var graphics = Graphics.FromImage(bitmap))
                this.Chart.DrawBitmap(graphics);
            return bitmap;
        }

        public void Dispose()
        {
            // All charts share one command processor: a drawing command left running ends with its chart.
            this.Chart.CancelAction(CancelReason.Unknown);
            this.Panel.Window.Close();
            this.instance.SetValue(null, this.host);
            Core.Instance.Connections.RemoveConnection(this.connection);
            File.Delete(this.feed);
        }
    }
}
