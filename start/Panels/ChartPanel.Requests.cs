using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The chart's requests to the panel that hosts it: the period menu, the panel's toolbar and the
    /// chart's time and sales (the symbol's trades beside the chart, on its right), and whether
    /// those two are shown, which the chart asks on every frame.
    /// </summary>
    internal partial class ChartPanel
    {
        private const int TIME_SALES_WIDTH = 280;

        /// <summary>The time periods of the period menu; the chart's other aggregations follow them.</summary>
        private static readonly Period[] MenuPeriods = { Period.MIN1, new Period(BasePeriod.Minute, 5), Period.MIN15, Period.MIN30, Period.HOUR1, Period.HOUR4, Period.DAY1 };

        private bool toolbarShown = true;
        private bool timeSalesShown;
        private Table timeSales;
        private ObjectColumn<Last>[] timeSalesColumns;
        private Symbol timeSalesSymbol;

        private void AnswerChartRequests()
        {
            // A chart is made with its controller's reloads suspended while its host sets it up; from
            // here on a change of period, range or history type through the controller reloads the bars.
            this.chart.Controller.SuspendRefreshChart = false;
            // The time and sales is made with the chart, hidden, so that it takes the theme with the window.
            this.timeSales = new Table(this.Window.CreateRenderingControl("ChartTimeSales"), this.Window.ClipboardManager);
            this.timeSales.Initialize(new ObjectItem<Last>(this.timeSalesColumns = TimeAndSalesPanel.ColumnsOf(() => this.chart.Instrument)), null);
            this.timeSales.Layout.Visible = false;
            this.timeSales.Localize();
            this.chart.AggregationChangingRequested += this.ShowPeriods;
            this.chart.ShowToolbarRequested += () =>
            {
                this.toolbarShown = !this.toolbarShown;
                this.UpdateLayout();
            };
            this.chart.ShowToolbarStatusRequested += args => args.Status = this.toolbarShown;
            this.chart.ShowTimeSalesRequested += () => this.ShowTimeSales(!this.timeSalesShown);
            this.chart.ShowTimeSalesStatusRequested += args => args.Status = this.timeSalesShown;
            this.chart.Model.ModelItemChanged += item =>
            {
                if (item.ItemType == ModelDataType.Symbol && this.timeSalesShown)
                    this.ShowTimeSales(true);
            };
        }

        /// <summary>
        /// The periods and the other aggregations as a menu; the one picked reloads the chart's bars.
        /// </summary>
        private void ShowPeriods()
        {
            var aggregations = MenuPeriods.Select(period => (HistoryAggregation)new HistoryAggregationTime(period))
                .Concat(Core.Instance.HistoryAggregations.All.Where(aggregation => !(aggregation is HistoryAggregationTime)));
            var menu = new NativeContextMenu(aggregations.Select(aggregation => new NativeMenuItem
            {
                Text = aggregation.ToString(),
                Checked = aggregation.Equals(this.chart.Model.Aggregation),
                Action = _ => this.chart.Controller.ExecuteCommand(new ChartMvcCommand(ModelDataType.Aggregation), aggregation.Clone()),
            }).ToArray()) { Position = this.Window.Mouse.Position };
            this.ShowContextMenu(menu);
        }

        /// <summary>
        /// Shows the chart symbol's trades from now on beside the chart, or hides them.
        /// </summary>
        private void ShowTimeSales(bool show)
        {
            if (this.timeSalesSymbol != null)
                this.timeSalesSymbol.NewLast -= this.AddTimeSalesRow;
            this.timeSalesShown = show;
            this.timeSalesSymbol = show ? this.chart.Instrument : null;
            this.timeSales.ClearAll();
            if (this.timeSalesSymbol != null)
                this.timeSalesSymbol.NewLast += this.AddTimeSalesRow;
            this.UpdateLayout();
        }

        private void AddTimeSalesRow(Symbol symbol, Last last) => this.timeSales?.AddItem(TimeAndSalesPanel.RowOf(this.timeSalesColumns, symbol, last));

        /// <summary>
        /// The chart under the toolbar while that is shown, and left of the time and sales while that is.
        /// </summary>
        private void LayOutChart()
        {
            this.toolbar.Layout.Visible = this.toolbarShown;
            this.chart.Layout.Margin = new NativeThickness(this.NonClientMargin).Add(0, this.toolbarShown ? PANEL_TOOLBAR_HEIGHT : 0, this.timeSalesShown ? TIME_SALES_WIDTH : 0, 0);
            if (this.timeSales == null)
                return;
            this.timeSales.Layout.Visible = this.timeSalesShown;
            this.timeSales.Layout.HorizontalAlignment = NativeHorizontalAlignment.Right;
            this.timeSales.Layout.Width = TIME_SALES_WIDTH;
            this.timeSales.Layout.Margin = new NativeThickness(this.NonClientMargin).AddTop(this.toolbarShown ? PANEL_TOOLBAR_HEIGHT : 0);
        }

        private void DisposeTimeSales()
        {
            if (this.timeSalesSymbol != null)
                this.timeSalesSymbol.NewLast -= this.AddTimeSalesRow;
            this.timeSales?.Dispose();
        }
    }
}
