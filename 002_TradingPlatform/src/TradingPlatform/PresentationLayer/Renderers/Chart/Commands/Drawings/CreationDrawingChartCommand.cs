/*
 * Starts or stops interactive creation of one drawing type on a chart. Execute works as a switch:
 * if the creation strategy is already building this type it cancels, otherwise it resets the
 * strategy to this type, optionally seeds preset settings and shows the drawings layer.
 * CancelExecuting lets the host of long-running commands end creation from outside.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings
{
    public class CreationDrawingChartCommand : ILongRunningChartCommand, ICheckable
    {
        private Chart chart;
        private readonly DrawingType drawingType;
        private readonly IList<SettingItem> settings;

        public CreationDrawingChartCommand(Chart chart, DrawingType drawingType, IList<SettingItem> settings = null)
        {
            this.chart = chart;
            this.drawingType = drawingType;
            this.settings = settings;
        }

        /// <summary>
        /// Checked only while the creation strategy's current tool has exactly this type, which is
        /// what makes Execute cancel instead of restart.
        /// </summary>
        public bool IsActive => this.chart?.NewToolStrategy?.CurrentTool != null && this.chart.NewToolStrategy.CurrentTool.Type == this.drawingType;
        public bool Visible => this.chart != null;
        public bool Enabled => this.chart != null;
        public string VisualName => this.drawingType.GetDescription();

        public void Execute()
        {
            if (this.IsActive)
            {
                this.chart.NewToolStrategy.Cancel();
                return;
            }

            this.chart.NewToolStrategy.Reset(this.drawingType);

            // Settings are applied after Reset, so they land on the tool that Reset prepared for
            // this type.
            if (this.settings != null)
                this.chart.NewToolStrategy.CurrentTool.Settings = this.settings;

            // Drawings are made visible so the tool being created is not hidden by an earlier hide
            // of all drawings.
            this.chart.ToolsRenderer.Visible = true;
        }

        public bool CancelExecuting(CancelReason reason)
        {
            // Returns false, meaning nothing was cancelled, when the chart is gone or has no
            // creation strategy.
            if (this.chart?.NewToolStrategy == null)
                return false;

            this.chart.NewToolStrategy.Cancel();
            return true;
        }

        public void Dispose()
        {
            this.chart = null;
        }
    }
}
