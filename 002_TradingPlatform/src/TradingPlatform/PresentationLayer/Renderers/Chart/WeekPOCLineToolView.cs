using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class WeekPOCLineToolView : POCLineToolView
    {
        public override string Title => DrawingType.WPOC_Line.GetDescription();

        private bool mAutoLoadingAfterCreation = true;
        protected bool AutoLoadingAfterCreation { get { return mAutoLoadingAfterCreation; } set { mAutoLoadingAfterCreation = value; } }

        public WeekPOCLineToolView(DataCacheTool dataCacheTool) : base(dataCacheTool)
        {
            AllowChangeRange = false;
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            DrawItems(gr, ww, param);

            base.Draw(gr, ww, param);
        }

        /// <summary>
        /// Draws one horizontal line per visible item, highest price first, moving lines and labels
        /// down so they don't overlap.
        /// </summary>
        protected virtual void DrawItems(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            if (chart == null)
            {
                return;
            }

            var clientRect = ww.ClientRectangle;

            WeekPOCLineDataCacheTool tool = dataCacheTool as WeekPOCLineDataCacheTool;

            // LeftRay chooses whether the segment also extends as a ray or stays a plain segment.
            DrawingRayType rayType = tool.LeftRay ? DrawingRayType.LeftRay : DrawingRayType.NoRay;
            Dictionary<int, bool> usedScreenY = new Dictionary<int, bool>();

            // Items with NaN price are dropped; descending price order means top-to-bottom
            // placement on screen, so shifts always go downward.
            List<WeekPOCLineDataCacheToolItem> keysToDraw = 
                tool.AllItems.Where(x => x.ShowLine && !double.IsNaN(x.POCPrice)).OrderByDescending(x => x.POCPrice).ToList();

            if (keysToDraw.Count == 0)
            {
                return;
            }

            // Half the widest pen, rounded up, is the band each line reserves; e.g. widths 3 and 5
            // give 3, so a line at y=100 reserves 97..102.
            int maxItemWidth = (int)Math.Ceiling(keysToDraw.Max(x => x.Width) / 2d);
            // Half of 90% of the font height is the vertical step between labels.
            int lineHeight = (int)Math.Round(tool.Font.GetHeight(gr) * 0.9 / 2d);

            // The anchor point's own row is reserved first so no level line is drawn on top of it.
            for (int i = screenPoints[0][1] - maxItemWidth; i < screenPoints[0][1] + maxItemWidth; i++)
            {
                usedScreenY[i] = true;
            }

            // occupied billet positions
            Dictionary<int, bool> usedBilletScreenY = new Dictionary<int, bool>();
            
            // billets
            List<DrawBilletInfo> billetInfoList = new List<DrawBilletInfo>();

            // correct bounds to avoid overlapping for items
            for (int i = 0; i < keysToDraw.Count; i++)
            {
                var item = keysToDraw[i];

                int currentLineScreenY = (int)Math.Round(ww.PointsConverter.GetScreenY(item.POCPrice));

                const int space = 10;
                // Lines more than 10 px above or below the window are skipped and reserve no
                // space.
                if (currentLineScreenY < -space || currentLineScreenY > (clientRect.Bottom + space))
                {
                    continue;
                }

                // calc line 
                int originalScreenY = currentLineScreenY;

                // Each step moves by the half-width band until a free row is found; this ends
                // because the map is finite.
                while (usedScreenY.ContainsKey(currentLineScreenY))
                {
                    currentLineScreenY += maxItemWidth;
                }

                for (int j = currentLineScreenY - maxItemWidth; j < currentLineScreenY + maxItemWidth; j++)
                {
                    usedScreenY[j] = true;
                }

                // The line starts at the anchor X and runs to the right edge.
                ToolView.DrawLineWithRay(gr, ww, screenPoints[0][0], currentLineScreenY, clientRect.Right, currentLineScreenY, rayType, item.Pen, item.Pen, false, dataCacheTool.PenHalo);

                // Draw billet
                string strBillet = $"{item.Label} {chart.Model.Symbol.FormatPrice(item.POCPrice)} V {item.POCValue.FormatAsNumber(tool.Field, chart.Model.Symbol, chart.FormattedValueProvider)}";

                HorizontalLineToolView.CalculatePosForBillet(gr, ww, clientRect, tool.BilletPosition, strBillet, tool.RayType, tool.Font, 
                    screenPoints[0][0], originalScreenY, 0, 0, out int x, out int y);

                // Find an unoccupied billet position
                while (usedBilletScreenY.ContainsKey(y) || usedBilletScreenY.ContainsKey(y + lineHeight) || usedBilletScreenY.ContainsKey(y - lineHeight))
                {
                    y += lineHeight;
                }

                for (int j = y - lineHeight; j < y + lineHeight; j++)
                {
                    usedBilletScreenY[j] = true;
                }

                billetInfoList.Add(new DrawBilletInfo
                {
                    Color = item.Pen.Color,
                    BilletScreenX = x,
                    BilletScreenY = y,
                    StrBillet = strBillet,
                });
            }

            // draw the prepared billets
            foreach (var info in billetInfoList)
            {
                base.DrawBilletWithText(gr, info.StrBillet, tool.Font, new Point(info.BilletScreenX, info.BilletScreenY), info.Color);
            }

            // Data loads once, and never while this tool is still being placed by the user.
            if (AutoLoadingAfterCreation &&
                chart.NewToolStrategy.CurrentTool != tool && 
                !tool.LoadingTaskWasInitiazed)
            {
                tool.ReloadData(chart.Model.SessionsContainer, false, false, chart.Model.CurrentTimeZone);
            }
        }

        struct DrawBilletInfo
        {
            public string StrBillet;
            public int BilletScreenX;
            public int BilletScreenY;
            public Color Color;
        }
    }
}
