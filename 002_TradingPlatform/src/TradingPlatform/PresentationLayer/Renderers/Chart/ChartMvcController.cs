/*
 * Applies model changes carried by MVC commands to one chart. The command's model item type picks
 * which chart model property takes the value, and afterwards the chart is redrawn if the command
 * asks for it. Callers set SuspendRefreshChart to choose between RefreshChart and a plain Refresh,
 * and Dispose drops the chart reference before base disposal.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Controller;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class ChartMvcController: MvcControllerBase<ModelDataType>
	{
               public bool SuspendRefreshChart {
get {
                       return this.suspendRefreshChart;
               }

               set {
                       this.suspendRefreshChart = value;
               }
       }

				/// <summary>
				/// Defaults to false, so redraws go through RefreshChart until a caller sets the
				/// flag.
				/// </summary>
				private bool suspendRefreshChart;

        public ChartMvcController(Chart chart)
		{
                       this.chart = chart;
        }

        /// <summary>
        /// Most cases cast the value directly and throw if it has the wrong type. Aggregation uses
        /// 'as', so a mismatched value stores null, and Range ignores anything that is not a
        /// DateTimeRange. Item types without a case change nothing but can still trigger the redraw
        /// below.
        /// </summary>
        protected override void ExecuteCommandInner(IMvcCommand<ModelDataType> command, object value)
        {
			ModelDataType itemType = command.ModelItem.ItemType;
			
			switch (itemType)
            {
				case ModelDataType.Symbol:
					chart.Model.Symbol = (Symbol)value;
					break;

                case ModelDataType.Account:
                    chart.Model.Account = (Account)value;
                    break;

                case ModelDataType.Aggregation:
                	chart.Model.Aggregation = value as HistoryAggregation;
                    break;

				case ModelDataType.Style:
                    chart.Model.ChartDrawingType = (ChartDrawingType)value;
					break;

				case ModelDataType.Range:
					DateTimeRange range;
					if ((range = value as DateTimeRange) != null)
						chart.Model.SetRange(range);
					break;

				case ModelDataType.ShowAllSession:
                    chart.Model.ShowAllSessions = (bool)value;
					break;

                case ModelDataType.ShowEmptyBars:
                    chart.Model.ShowZeroes = (bool)value;

                    // After toggling empty bars, the main series, the preview price series and
                    // each valid overlay's price series recompute their indices. Only series that
                    // are ChartCashItemSeries are touched, and a null main series is skipped.
                    chart.MainCashItemSeries?.RecalcIndices();

                    if (chart.PreviewRenderer.priceRenderer.Series != null)
                    { 
                        if ((chart.PreviewRenderer.priceRenderer.Series as ChartCashItemSeries) is ChartCashItemSeries s && s != null)
                            s.RecalcIndices();
                    }

                    foreach (var overlay in chart.Overlays)
                    {
                        if (overlay.IsValid)
                        {
                            if (overlay.MainPriceRenderer.Series as ChartCashItemSeries is ChartCashItemSeries sc && sc != null)
                                sc.RecalcIndices();
                        }
                    }

                    break;

                case ModelDataType.HistoryType:
                    chart.Model.ChartHistoryType = (ChartHistoryType)value;
                    break;
			}

			// Every command passed here must be a ChartMvcCommand, or this cast throws.
			if (((ChartMvcCommand)command).NeedRefreshChart)
            {
                // While refreshing is suspended, the chart's Refresh is called instead of RefreshChart,
                // which lets several commands be applied without a redraw after each one.
                if (!this.SuspendRefreshChart)
                    chart.RefreshChart(false);
                else
                    this.chart.Refresh();
            }
        }

        public override void Dispose()
        {
            // Once this is cleared, a later command would fail when it reaches chart.Model.
            this.chart = null;
            base.Dispose();
        }

        private TradingPlatform.PresentationLayer.Renderers.Chart.Chart chart;
    }
}
