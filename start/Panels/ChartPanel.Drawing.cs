using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Toolbar;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The chart's objects toolbar: a row under the panel's toolbar with a button for each drawing
    /// tool that the tools' factory makes; a click starts drawing that tool on the chart. The
    /// chart's View menu shows and hides it.
    /// </summary>
    internal partial class ChartPanel
    {
        /// <summary>
        /// The drawing types that DataCacheTool.Create makes a tool for, each tool once, under the
        /// type that the tool reports.
        /// </summary>
        private static readonly Lazy<DrawingType[]> ObjectsToolbarTools = new Lazy<DrawingType[]>(() => Enum.GetValues(typeof(DrawingType)).Cast<DrawingType>()
            .Select(DataCacheTool.Create).Where(tool => tool != null).Select(tool => tool.Type).Distinct().ToArray());

        private ToolBarRenderer objectsToolbar;
        private bool objectsToolbarVisible = true;

        private void InitializeObjectsToolbar()
        {
            this.objectsToolbar = new ToolBarRenderer(this.Window.CreateRenderingControl("ChartObjectsToolbar")) { AllowScrolling = true };
            foreach (DrawingType type in ObjectsToolbarTools.Value)
            {
                var button = new ToolBarRendererButtonItem { Text = type.GetDescription(), ContentType = ToolBarRendererButtonItemContentType.Text };
                button.OnMouseClick += _ => this.chart.CommandProcessor.ExecuteCommand(new CreationDrawingChartCommand(this.chart, type));
                this.objectsToolbar.AddItem(button);
            }
            this.chart.ShowObjectsToolbarRequested += () =>
            {
                this.objectsToolbarVisible = !this.objectsToolbarVisible;
                this.OnLayoutUpdated();
            };
            this.chart.ShowObjectsToolbarStatusRequested += args => args.Status = this.objectsToolbarVisible;
        }

        /// <summary>
        /// Puts the objects toolbar at the top of the room the chart has, and the chart under it.
        /// </summary>
        private void LayoutObjectsToolbar()
        {
            this.objectsToolbar.Visible = this.objectsToolbarVisible;
            if (!this.objectsToolbarVisible)
                return;
            var margin = this.chart.Layout.Margin;
            this.objectsToolbar.Layout.Margin = new NativeThickness(margin);
            this.objectsToolbar.Layout.VerticalAlignment = NativeVerticalAlignment.Top;
            this.objectsToolbar.Layout.Height = PANEL_TOOLBAR_HEIGHT;
            this.chart.Layout.Margin = new NativeThickness(margin).AddTop(PANEL_TOOLBAR_HEIGHT);
        }
    }
}
