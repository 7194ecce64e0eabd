/*
 * Draws a horizontal price level from the anchor point to the right edge of the window, optionally
 * extended left, with a text label (billet) showing the level's value. DrawLevel paints the line,
 * builds the label text in PrepareText and places it with CalculatePosForBillet. It records the
 * label's rectangle in billetRects[0]. The label's horizontal offset from the anchor is kept in
 * labelLeftMinDistance and reused when the position is FixedRight.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class HorizontalLineToolView : ToolView
    {
        #region Properties

        public override string Title => $"{Resources.HorizontalLine}";

        #endregion Properties

        #region Fields
        /// <summary>
        /// Gap in pixels between the label and the window's right edge in FloatingRight mode.
        /// </summary>
        protected int floatingRightDeltaX = 7;
        /// <summary>
        /// Distance from the anchor to the label from the last non-FixedRight placement; while it
        /// is 0, FixedRight derives its own distance.
        /// </summary>
        int labelLeftMinDistance = 0;
        #endregion  

        #region Constructors

        public HorizontalLineToolView(DataCacheTool tool) : base(tool)
        {
            // One label rectangle is kept, in billetRects[0].
            BilletsCount = 1;

            this.labelLeftMinDistance = 0;
        }

        #endregion Constructors

        #region Methods
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            DrawingRayType leftRay = (this.dataCacheTool as HorizontalLineDataCacheTool).LeftRay ? DrawingRayType.LeftRay : DrawingRayType.NoRay;
            // The hit line runs from the anchor to the right edge at the anchor's height, with the
            // left ray included when enabled.
            if (IsSelectedLineWithRay(new Point(screenPoints[0][0], screenPoints[0][1]), new Point(screenRect.Right, screenPoints[0][1]), leftRay, screenRect, x, y))
                return true;

            return false;
        }

        void DrawLevel(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param, bool isSelected)
        {
            Pen pen = isSelected ?  dataCacheTool.PenHighlight :  dataCacheTool.Pen;
            Rectangle cw = ww.ClientRectangle;

            var lineTool = this.dataCacheTool as HorizontalLineDataCacheTool;
            var billetPosition = lineTool.BilletPosition;
            string text = PrepareText(ww, param, lineTool);

            DrawingRayType leftRay = (this.dataCacheTool as HorizontalLineDataCacheTool).LeftRay ? DrawingRayType.LeftRay : DrawingRayType.NoRay;
            DrawLineWithRay(gr, ww, screenPoints[0][0], screenPoints[0][1], cw.Right, screenPoints[0][1], leftRay, pen, this.dataCacheTool.PenRay, isSelected, this.dataCacheTool.PenHalo);

            // No label is drawn in the highlighted pass, or when the level's height lies outside
            // the window.
            if (!isSelected && cw.Contains(ww.ClientRectangle.X, screenPoints[0][1]))
            {
                int posX = 0, posY = 0;

                CalculatePosForBillet(gr, ww, cw, billetPosition, text, leftRay,  dataCacheTool.Font,
                    screenPoints[0][0], screenPoints[0][1],
                     this.labelLeftMinDistance, floatingRightDeltaX,
                    out posX, out posY);

                // Remembers the offset so that a later switch to FixedRight keeps the label where
                // it was.
                if (billetPosition != DrawingBilletPosition.FixedRight)
                {
                    this.labelLeftMinDistance = Math.Abs(screenPoints[0][0] - posX);
                }

                // A line whose anchor is past the right edge shows no label unless it extends
                // left.
                if (screenPoints[0][0] < cw.Width || leftRay == DrawingRayType.LeftRay)
                    this.billetRects[0] = DrawBilletWithText(gr, text,  dataCacheTool.Font, new Point(posX, posY));
            }
        }

        /// <summary>
        /// Every mode puts the label's top one text height plus 6 px above the line, so only X
        /// differs between modes. Unknown positions leave (0, 0). fixedRightPointDistance is a
        /// by-value copy, so a value computed here does not reach the caller.
        /// </summary>
        protected static void CalculatePosForBillet(Graphics gr, ChartWindow ww, Rectangle clientRect,
              DrawingBilletPosition billetPosition, string text, DrawingRayType rayType,
              Font dataCacheToolfont, int screenPoints00, int screenPoints01,
              int fixedRightPointDistance,
              int floatingRightDeltaX,
              out int posX, out int posY)
        {
            posX = 0;
            posY = 0;
            switch (billetPosition)
            {
                case DrawingBilletPosition.FixedRight:
                    {
                        posY = screenPoints01 - (int)gr.MeasureString(text, dataCacheToolfont).Height - 6;
                        // Without a remembered offset, the label is placed flush right. Example:
                        // anchor 100, right edge 800 and text width 60 give a distance of |100 -
                        // 729| = 629 and posX 729.
                        if (fixedRightPointDistance <= 0)
                        {
                            fixedRightPointDistance = Math.Abs(screenPoints00 - (clientRect.Right - (int)gr.MeasureString(text, dataCacheToolfont).Width - 11));
                        }

                        posX = screenPoints00 + fixedRightPointDistance;
                        break;
                    }

                case DrawingBilletPosition.FloatingRight:
                    {
                        posX = clientRect.Right - (int)gr.MeasureString(text, dataCacheToolfont).Width - floatingRightDeltaX;
                        posY = screenPoints01 - (int)gr.MeasureString(text, dataCacheToolfont).Height - 6;
                        break;
                    }

                case DrawingBilletPosition.FloatingLeft:
                    {
                        var left = 0;
                        ChartTradingToolsRenderer ctr = ww.GetRenderer<ChartTradingToolsRenderer>();
                        // Keeps floating labels clear of a visible trading zone on the left.
                        if (ctr != null && ctr.TradingZoneVisible)
                            left = 30; //delta for trading zone

                        // An anchor off the left edge puts the label at the left margin.
                        if (screenPoints00 < 0)
                        {
                            posX = left + 3;
                            posY = screenPoints01 - (int)gr.MeasureString(text, dataCacheToolfont).Height - 6;

                            break;
                        }

                        // With a leftward ray the line reaches the window's left side, so the
                        // label goes there; otherwise it follows the anchor, but not left of the
                        // margin.
                        if (rayType == DrawingRayType.LeftRay || rayType == DrawingRayType.DoubleRay)
                        {
                            posX = ww.ClientRectangle.Left + left + 3;
                        }
                        else
                        {
                            posX = screenPoints00 < left ? left + 3 : screenPoints00;
                        }
                        posY = screenPoints01 - (int)gr.MeasureString(text, dataCacheToolfont).Height - 6;
                        break;
                    }

                case DrawingBilletPosition.FixedLeft:
                    {
                        posX = screenPoints00;
                        posY = screenPoints01 - (int)gr.MeasureString(text, dataCacheToolfont).Height - 6;
                        break;
                    }
            }
        }

        /// <summary>
        /// The label text depends on how the main window displays the series; other windows always
        /// show the absolute price. Custom text is appended after " - ", and the DataFormat.None
        /// setting empties the whole result, custom text included.
        /// </summary>
        protected virtual string PrepareText(ChartWindow ww, ChartRendererDrawingAdvancedParams param, HorizontalLineDataCacheTool cacheTool)
        {
            string val = string.Empty;
            var ctype = ww.IsMainWindow ? param.EvnorixChart.cashItemSeriesSettings.DataType : ChartCashItemSeriesDataType.Absolute;
            switch (ctype)
            {
                case ChartCashItemSeriesDataType.Absolute:
                    // The price is snapped to the instrument's tick size before formatting.
                    double price = param.EvnorixChart.Instrument.RoundPriceToTickSize(dataCacheTool.Points[0][1]);
                    val = param.EvnorixChart.Instrument.FormatPrice(price);
                    break;

                case ChartCashItemSeriesDataType.Relative:
                    val = param.EvnorixChart.cashItemSeriesSettings.relativeDataConverter.Calculate(dataCacheTool.Points[0][1]).ToString("P2") + "%";
                    break;

                case ChartCashItemSeriesDataType.Log:
                    val = Resources.Logarithmic;
                    break;
            }

            val = string.IsNullOrEmpty(cacheTool.CustomText) ? val : $"{val} - {cacheTool.CustomText}";
            if (cacheTool.dataFormat == HorizontalLineDataCacheTool.DataFormat.None)
                val = String.Empty;

            return val;
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            try
            {
                DrawLevel(gr, ww, param, false);

                base.Draw(gr, ww, param);
            }
            catch
            {

            }
        }

        protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            if (AllowSelection())
                DrawLevel(gr, ww, param, true);

            base.DrawSelection(gr, ww, param);
        }

        #endregion Methods
    }
}
