/*
 * Positions a text label at one of the four corners of the chart window, offset by the tool's X
 * and Y distances, and draws it. Right and bottom corners subtract the text size to keep the text
 * inside the window.
 */
using System.Drawing;
using System.Linq;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class LabelToolView : TextToolView
    {

        #region Constructors
        public LabelToolView(DataCacheTool dcTool) : base(dcTool)
        {
            
        }
        #endregion Constructors

        #region Methods

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // Offset from an info window docked at the top; the top corners start below it.
            int top = 0;
            if (ww.IsMainWindow)
            {
                InfoWindowRenderer infoWindowRenderer = ww.GetAllRenderers.Where(m => m is InfoWindowRenderer).FirstOrDefault() as InfoWindowRenderer;
                if (infoWindowRenderer != null)
                {
                    if (infoWindowRenderer.Docked == InfoWindow.InfoWindowDockingType.Top)
                        top = infoWindowRenderer.LastBounds.Height;
                }
            }

            var labelTool = dataCacheTool as LabelDataCacheTool;
            // UpdateTextSize runs before GetTextSize so the corner math uses the current text.
            this.UpdateTextSize(gr);
            SizeF textSize = GetTextSize(gr);
            // CornerNum 0 to 3 are top-left, top-right, bottom-left and bottom-right; any other
            // value leaves the previous text location. Only the top corners get the info window
            // offset.
            if (labelTool.CornerNum == 0)
            {
                int left = ww.ClientRectangle.Left + labelTool.XDistance;
                int top2 = ww.ClientRectangle.Top + top + labelTool.YDistance;
                this.SetTextLocation(left, top2);
            }
            else if ((dataCacheTool as LabelDataCacheTool).CornerNum == 1)
            {
                // Example: right edge 800, XDistance 10 and text width 120 give left 670.
                int left = ww.ClientRectangle.Right - labelTool.XDistance - (int)textSize.Width;
                int top2 = ww.ClientRectangle.Top + top + labelTool.YDistance;
                this.SetTextLocation(left, top2);
            }
            else if (labelTool.CornerNum == 2)
            {
                int left = ww.ClientRectangle.Left + labelTool.XDistance;
                int top2 = ww.ClientRectangle.Bottom - (int)textSize.Height - labelTool.YDistance;
                this.SetTextLocation(left, top2);
            }
            else if (labelTool.CornerNum == 3)
            {
                int left = ww.ClientRectangle.Right - labelTool.XDistance - (int)textSize.Width;
                int top2 = ww.ClientRectangle.Bottom - (int)textSize.Height - labelTool.YDistance;
                this.SetTextLocation(left, top2);
            }
            this.DrawTextArea(gr, TextArea, SelectedArea);
        }

        #endregion Methods
    }

}
