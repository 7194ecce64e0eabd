/*
 * Draws vertical time levels, each placed at StartScreenPointX plus its percentage of the
 * horizontal pixel distance between the first two anchors, spanning the chart's client height.
 * DrawLevels saves each drawn line's screen endpoints on its FibonacciLevelOptions, and
 * IsSelectCheck hit-tests against those. Labels go into billetRects at the same index as the
 * level. StartScreenPointX is virtual so that a subclass can move the origin.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using Rectangle = System.Drawing.Rectangle;


namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class FibonacciTimeExtensionToolView : ToolView
    {
        public override string Title
        {
            get
            {
                return EnumExtensions.GetDescription(DrawingType.FibonacciTimeExtension);
            }
        }

        public FibonacciTimeExtensionToolView(DataCacheTool dcTool)
          : base(dcTool)
        {
            // Sets one billet slot per level option, matching the index used when DrawLevels
            // stores label rectangles.
            this.BilletsCount = ((FibonacciTimeExtensionDataCacheTool)this.dataCacheTool).levelsOptions.Length;
        }

        private void DrawLevels(Graphics gr, ChartWindow ww, bool selected)
        {
            FibonacciTimeExtensionDataCacheTool dataCacheTool = (FibonacciTimeExtensionDataCacheTool)this.dataCacheTool;
            FibonacciLevelOptions[] levelsOptions = dataCacheTool.levelsOptions;
            double[][] points = dataCacheTool.Points;
            Rectangle clientRectangle = ww.ClientRectangle;
            // This value is negative when anchor 1 lies left of anchor 0, which places the levels
            // to the left of the start.
            int length = this.screenPoints[1][0] - this.screenPoints[0][0];
            string name = dataCacheTool.Symbol.Name;
            for (int index = 0; index < levelsOptions.Length; ++index)
            {
                FibonacciLevelOptions fibLevel = levelsOptions[index];
                if (fibLevel.IsEnabled)
                {
                    BaseFibonacciDataCacheTool.FibLineStyle fibLineStyle = dataCacheTool.GetFibLineStyle(selected, levelsOptions, index);
                    // Level is a percentage. With a start of 100, a length of 200 and level 161.8,
                    // the line lands at 100 + 323.6 = 423 after the int cast.
                    int num1 = (int)(this.StartScreenPointX + length * fibLevel.Level * 0.01);
                    // Lines on or beyond the client's left or right edge are neither drawn nor
                    // recorded.
                    if (num1 > clientRectangle.X && num1 < clientRectangle.Right)
                    {
                        DrawLineWithRay(gr, ww, num1, clientRectangle.Y + 2, num1, clientRectangle.Bottom - 1, DrawingRayType.NoRay, fibLineStyle.LinePen, null, selected, this.dataCacheTool.PenHalo);
                        fibLevel.screenPoints = new int[4]
                        {
                          num1,
                          clientRectangle.Y + 2,
                          num1,
                          clientRectangle.Bottom - 1
                        };
                        // Labels are drawn only in the normal pass, so the selection pass leaves
                        // billetRects untouched.
                        if (!selected)
                        {
                            string text = FormatFibonacciText(fibLevel.Level, points, name);
                            Point location = Point.Empty;
                            // FixedLeft ends the label 7 px left of the line and FixedRight starts
                            // it 3 px to the right. Any other position leaves the location at (0,
                            // 0).
                            switch (dataCacheTool.BilletPosition)
                            {
                                case DrawingBilletPosition.FixedLeft:
                                    location = new Point((int)(num1 - gr.MeasureString(text, fibLineStyle.CaptionFont).Width - 7f), clientRectangle.Bottom - 5);
                                    break;
                                case DrawingBilletPosition.FixedRight:
                                    location = new Point(num1 + 3, clientRectangle.Bottom - 5);
                                    break;
                            }

                            // With DataFormat.None no label is drawn and the level's billet
                            // rectangle keeps its earlier value.
                            if (dataCacheTool.dataFormat != DataFormat.None)
                            {
                                this.billetRects[index] = DrawFibonacciText(gr, ww, location.X, location.Y, text, fibLineStyle.CaptionFont, fibLineStyle.CaptionFontColor);
                            }
                        }
                    }
                }
            }
        }

        protected virtual int StartScreenPointX => this.screenPoints[1][0];

        public override void Draw(
          Graphics gr,
          ChartWindow ww,
          ChartRendererDrawingAdvancedParams param)
        {
            // The levels are drawn before base.Draw so that the base output lies over them.
            this.DrawLevels(gr, ww, false);
            base.Draw(gr, ww, param);
        }

        protected override void DrawSelection(
          Graphics gr,
          ChartWindow ww,
          ChartRendererDrawingAdvancedParams param)
        {
            if (AllowSelection())
            {
                this.DrawLevels(gr, ww, true);
            }
            this.DrawAllPoints(gr, ww);
        }

        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            FibonacciLevelOptions[] levelsOptions = ((FibonacciTimeExtensionDataCacheTool)this.dataCacheTool).levelsOptions;
            foreach (FibonacciLevelOptions fibLevel in levelsOptions)
            {
                // Levels that have never been drawn have null screenPoints and are skipped. A
                // level counts as hit when the squared distance to its line is within HitTestSize.
                if (fibLevel.screenPoints != null && ChartMath.CalcDistanceSqrFromPointToLine(new int[2] { fibLevel.screenPoints[0], fibLevel.screenPoints[1] }, new int[2] { fibLevel.screenPoints[2], fibLevel.screenPoints[3] }, x, y) <= this.dataCacheTool.HitTestSize)
                {
                    return true;
                }
            }
            return base.IsSelectCheck(x, y, screenRect);
        }

        protected override void DrawGeneralLines(
          Graphics gr,
          ChartWindow ww)
        {
            this.DrawGeneralLineWithRay(gr, ww, this.screenPoints[0][0], this.screenPoints[0][1], this.screenPoints[1][0], this.screenPoints[1][1], this.dataCacheTool.RayType);
        }
    }
}
