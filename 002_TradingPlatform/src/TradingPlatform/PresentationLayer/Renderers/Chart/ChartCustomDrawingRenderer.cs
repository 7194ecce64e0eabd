/*
 * Paints the chart's indicators into one chart window by passing a single shared
 * PaintChartEventArgs to each indicator's PaintChart. On the main window this happens in separate
 * background and foreground passes.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartCustomDrawingRenderer : ChartBaseRenderer
    {
        private Chart currecntChart;

        public ChartCustomDrawingRenderer(Chart chart)
        {
            currecntChart = chart;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            var indicators = window.IndicatorStorageRenderer.Indicators;
            if (indicators.Count == 0)
                return;
            var drawingType = ChartToolRendererDrawingType.Background;
            if (window.IsMainWindow)
            {
                // Main-window calls must pass a ChartRendererDrawingAdvancedParams; the pass type
                // comes from its Tag and stays Background when the key is absent.
                var pars = (ChartRendererDrawingAdvancedParams)advParams;
                if (pars.Tag.ContainsKey(ChartRendererDrawingAdvancedParamsEnum.CurrentDrawingType))
                {
                    drawingType = (ChartToolRendererDrawingType)pars.Tag[ChartRendererDrawingAdvancedParamsEnum.CurrentDrawingType];
                }
            }
            else
            {
                // Other windows draw every allowed, visible indicator in one pass, since the layer
                // filter below applies only to the main window.
                drawingType = ChartToolRendererDrawingType.Foreground;
            }
            // The state is saved so clips or transforms set by indicators are undone in finally,
            // even when one throws and ends the pass.
            var saveState = gr.Save();
            try
            {
                var rect = window.ClientRectangle;
                // The cursor location is Point.Empty until the chart has recorded a mouse move.
                var info = new PaintChartEventArgs(gr, rect, currecntChart.lastMouseMoveArgs != null ? currecntChart.lastMouseMoveArgs.Location : Point.Empty, window.WindowNumber)
                {
                    DrawBackground = drawingType == ChartToolRendererDrawingType.Background && window.IsMainWindow
                };

                for (var i = 0; i < indicators.Count; i++)
                {
                    var indic = indicators[i];
                    // On the main window, background indicators are skipped in a Foreground pass
                    // and the others are skipped in a Background pass. For example, with
                    // drawingType Background and IsBackGround false, the indicator is skipped.
                    if (window.IsMainWindow && !((!indic.IsBackGround || drawingType != ChartToolRendererDrawingType.Foreground) && (indic.IsBackGround || drawingType != ChartToolRendererDrawingType.Background)))
                        continue;
                    if (!indic.Allowed)
                        continue;
                    var indicator = indic.Indicator;

                    if (indicator != null && indic.Visible)
                    {
                        indicator.PaintChart(info);
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                gr.Restore(saveState);
            }
        }

        public override void Dispose()
        {
            currecntChart = null;
        }
    }
}
