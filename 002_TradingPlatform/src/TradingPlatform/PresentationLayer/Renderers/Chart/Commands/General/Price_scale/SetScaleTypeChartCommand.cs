/*
 * Sets the price-scale data type of one chart series and keeps a manually scaled window showing
 * the same range. SetDataType records the previous type and assigns the new one. Only for a
 * manually scaled window and an actual change does it also convert the window's minimum and
 * maximum from the old type's converter to the new one's. Undo passes the recorded type back
 * through the same method.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;
using TradingPlatform.PresentationLayer.Renderers.Chart.TPO;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.Price_scale
{
    public class SetScaleTypeChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        private Chart chart;
        private ChartWindow window;
        private ChartCashItemSeriesSettings seriesSettings;

        private readonly ChartCashItemSeriesDataType dataType;
        /// <summary>
        /// Overwritten by every SetDataType call, so after Undo it holds the type that was just
        /// undone.
        /// </summary>
        private ChartCashItemSeriesDataType oldDataType;

        public SetScaleTypeChartCommand(Chart chart, ChartWindow chartWindow, ChartCashItemSeriesSettings seriesSettings, ChartCashItemSeriesDataType dataType)
        {
            this.chart = chart;
            this.window = chartWindow;
            this.seriesSettings = seriesSettings;
            this.dataType = dataType;
        }

        /// <summary>
        /// Checked when the series already uses this command's data type.
        /// </summary>
        public bool IsActive => seriesSettings != null && seriesSettings.DataType == this.dataType;

        public bool Visible
        {
            get
            {
                // Hidden on DomSurfaceChart and TPOChart, although Enabled does not check the
                // chart type.
                if (chart is DomSurfaceChart || chart is TPOChart) return false;
                return window != null && seriesSettings != null;
            }
        }
        public bool Enabled => window != null && seriesSettings != null;
        public string VisualName => this.dataType.GetDescription();

        public void Execute()
        {
            SetDataType(this.dataType);
        }

        private void SetDataType(ChartCashItemSeriesDataType dataType)
        {
            this.oldDataType = this.seriesSettings.DataType;
            this.seriesSettings.DataType = dataType;

            // Automatic scaling, or setting the type the series already has, needs no bound
            // conversion and ends here.
            if (this.window.ScaleBehavior != ChartWindowScaleBehavior.Manual || this.oldDataType == dataType)
                return;
            // Relative and Log each map to their own converter and any other type maps to null.
            // For example, going from Log to Relative in manual mode converts FminFloatY and
            // FmaxFloatY from logDataConverter to relativeDataConverter.
            ChartSeriesDataConverter oldConverter = (this.oldDataType == ChartCashItemSeriesDataType.Relative ? this.seriesSettings.relativeDataConverter : (this.oldDataType == ChartCashItemSeriesDataType.Log ? this.seriesSettings.logDataConverter : (ChartSeriesDataConverter)null));
            ChartSeriesDataConverter newConverter = (this.seriesSettings.DataType == ChartCashItemSeriesDataType.Relative ? this.seriesSettings.relativeDataConverter : (this.seriesSettings.DataType == ChartCashItemSeriesDataType.Log ? this.seriesSettings.logDataConverter : (ChartSeriesDataConverter)null));
            this.window.FminFloatY = ChartSeriesDataConverter.Convert(this.window.FminFloatY, oldConverter, newConverter);
            this.window.FmaxFloatY = ChartSeriesDataConverter.Convert(this.window.FmaxFloatY, oldConverter, newConverter);
        }

        public bool CanUndo()
        {
            // A null chart, or one that is about to be disposed, refuses undo and redo.
            return chart is { GoingToDispose: false };
        }

        public void Undo()
        {
            this.SetDataType(this.oldDataType);
        }

        public bool CanRedo()
        {
            return chart is { GoingToDispose: false };
        }

        public void Redo()
        {
            Execute();
        }

        public void Dispose()
        {
            this.chart = null;
            this.window = null;
            this.seriesSettings = null;
        }
    }
}
