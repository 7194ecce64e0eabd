using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Builds a drawing from the mouse: Reset starts a tool of a kind, each AddPoint places the
    /// next anchor where the mouse is (time and price of the window under it), ProcessPosition
    /// moves the anchor not yet placed with the mouse, and the tool is added to the chart's
    /// drawings when its last anchor is placed (or when creation is forced to end).
    /// </summary>
    public class NewToolStrategy : INewToolStrategy
    {
        private readonly Func<DrawingType, DataCacheTool> createTool;
        private readonly Chart chart;
        private int placedPoints;

        public NewToolStrategy(Func<DrawingType, DataCacheTool> createTool, Chart chart)
        {
            this.createTool = createTool;
            this.chart = chart;
        }

        public Chart Chart => this.chart;

        public DataCacheTool CurrentTool { get; private set; }

        /// <summary>
        /// The window the first anchor was placed in; the rest go there too.
        /// </summary>
        public ChartWindow ToolWindow { get; private set; }

        /// <summary>
        /// How many anchors of the current tool are placed.
        /// </summary>
        public int PlacedPoints => this.placedPoints;

        public event Action OnCancelToolCreation;

        /// <summary>
        /// Raised with the tool when it is finished and added to the chart.
        /// </summary>
        public event Action<DataCacheTool> ToolCreated;

        public void Reset(DrawingType type)
        {
            this.CurrentTool = this.createTool?.Invoke(type);
            this.ToolWindow = null;
            this.placedPoints = 0;
            if (this.CurrentTool != null)
                this.CurrentTool.PointsInitialized = 0;
            // A new drawing is shown where the chart's default says (this chart alone or all its symbol's charts),
            // where the drawing may be shown on all of them.
            if (this.CurrentTool?.SupportGlobalAvailability == true)
                this.CurrentTool.Availability = this.chart.DefaultDrawingAvailability;
        }

        public bool ProcessPosition(ChartMouseNativeEventArgs e)
        {
            var tool = this.CurrentTool;
            if (tool == null || this.placedPoints == 0 || this.placedPoints >= tool.PointLevel)
                return false;
            if (!this.TryGetPoint(e, out double time, out double price))
                return false;
            // The anchor being placed follows the mouse, so the tool is seen as it will be.
            tool.SetPoint(this.placedPoints, new DateTime((long)time), price);
            tool.PointsInitialized = this.placedPoints + 1;
            e.NeedRedraw = true;
            return true;
        }

        public bool AddPoint(ChartMouseNativeEventArgs e, bool stayInDrawingMode = true, bool forceFinished = false)
        {
            var tool = this.CurrentTool;
            if (tool == null)
                return false;
            if (!this.TryGetPoint(e, out double time, out double price))
                return false;
            if (this.placedPoints == 0)
                this.ToolWindow = e.Window as ChartWindow;
            if (this.placedPoints < tool.PointLevel)
            {
                tool.SetPoint(this.placedPoints, new DateTime((long)time), price);
                this.placedPoints++;
                tool.PointsInitialized = this.placedPoints;
            }
            e.NeedRedraw = true;
            // Anchors not placed take the last placed one: a tool being drawn has none at time zero,
            // and one finished early ends there.
            for (int i = this.placedPoints; i < tool.PointLevel; i++)
                tool.SetPoint(i, new DateTime((long)time), price);
            bool finished = forceFinished && this.placedPoints >= Math.Min(tool.MinPointsCount, tool.PointLevel)
                || this.placedPoints >= tool.PointLevel;
            if (!finished)
                return true;

            tool.PointsInitialized = tool.PointLevel;
            if (this.ToolWindow != null && this.chart?.windowsContainer != null)
                tool.WinNum = this.chart.windowsContainer.Windows.IndexOf(this.ToolWindow);
            var type = tool.Type;
            this.CurrentTool = null;
            this.ToolWindow = null;
            this.placedPoints = 0;
            // Added through the chart's command processor to the collection of its scope, as a clone is, so that undo
            // removes it again.
            this.chart?.CommandProcessor.ExecuteCommand(new AddDrawingChartCommand(tool.GetRelatedCollection(this.chart), tool));
            this.ToolCreated?.Invoke(tool);
            if (stayInDrawingMode)
                this.Reset(type);
            else
                this.chart?.CommandProcessor.Cancel(CancelReason.Unknown); // the drawing command is done
            return true;
        }

        public bool Cancel()
        {
            if (this.CurrentTool == null)
                return false;
            this.CurrentTool = null;
            this.ToolWindow = null;
            this.placedPoints = 0;
            this.OnCancelToolCreation?.Invoke();
            return true;
        }

        /// <summary>
        /// The time (ticks) and price under the mouse in the window the tool is drawn in.
        /// </summary>
        private bool TryGetPoint(ChartMouseNativeEventArgs e, out double time, out double price)
        {
            time = price = double.NaN;
            var window = this.ToolWindow ?? e?.Window as ChartWindow;
            if (window?.PointsConverter == null)
                return false;
            time = window.PointsConverter.GetDataX(e.Location.X);
            price = window.PointsConverter.GetDataY(e.Location.Y);
            return !double.IsNaN(time) && !double.IsNaN(price);
        }
    }
}
