/*
 * Draws an info line tool by handing its two anchor points to the tool's renderer as the
 * mouse-down and current mouse positions. The renderer then refreshes its information and draws
 * its measurement rectangle.
 */
using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class InfoLineToolView : ToolView
    {
        #region Properties
        public override string Title => Resources.InfoLine;

        #endregion Properties

        #region Fields

        InfoLineDataCacheTool infoLineDataCacheTool;
        #endregion Fields

        #region Constructors

        public InfoLineToolView(DataCacheTool dcTool) : base(dcTool)
        {
            // Marks the tool as background; the cast throws InvalidCastException for any other
            // tool type.
            this.dataCacheTool.IsBackground = true;
            this.infoLineDataCacheTool = (InfoLineDataCacheTool)dataCacheTool;
        }
        #endregion Constructors

        #region Methods

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // Without a renderer only the base drawing runs.
            if (this.infoLineDataCacheTool?.Renderer != null)
            {
                this.infoLineDataCacheTool.Renderer.MouseDownPosition = new Point(screenPoints[0][0], screenPoints[0][1]);
                this.infoLineDataCacheTool.Renderer.CurrentMousePosition = new Point(screenPoints[1][0], screenPoints[1][1]);

                this.infoLineDataCacheTool.Renderer.InvalidateInformation();
                this.infoLineDataCacheTool.Renderer.DrawRectangle(gr, param, ww);
            }

            base.Draw(gr, ww, param);
        }

        #endregion Methods
    }
}
