/*
 * Draws a VIP analysis line set with the week POC line item drawing, as a fixed overlay. The data
 * type cannot be changed, no data loads automatically after creation, AppendMenu returns no menu,
 * and hit testing always fails, so the view is never selected. Drawing is skipped while the tool
 * is hidden, and only DrawItems runs; the base views' own Draw is not called.
 */
using System.Drawing;

using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class VIPAnalysisLineToolView : WeekPOCLineToolView
    {
        public override string Title => DrawingType.VIP_Line.GetDescription();

        public VIPAnalysisLineToolView(DataCacheTool dataCacheTool)
            : base(dataCacheTool)
        {
            AllowChangeDataType = false;
            AutoLoadingAfterCreation = false;
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            VIPAnalysisDataCacheTool vipTool = dataCacheTool as VIPAnalysisDataCacheTool;
            if (vipTool != null && !vipTool.Visible)
            {
                return;
            }

            if (chart == null)
            {
                // DrawItems returns early without a chart, so the chart is taken from the drawing
                // parameters when it is not yet set.
                chart = param.EvnorixChart;
            }

            base.DrawItems(gr, ww, param);
        }

        internal override NativeContextMenu AppendMenu(NativeContextMenu menu)
        {
            return null;
        }

        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            return false;
        }
    }
}
