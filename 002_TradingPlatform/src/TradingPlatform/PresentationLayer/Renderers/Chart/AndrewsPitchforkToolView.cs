/*
 * Draws Andrews' pitchfork from three screen points. The median line runs from point 0 to the
 * midpoint of points 1 and 2, two more lines start at points 1 and 2 parallel to it, and a segment
 * joins points 1 and 2. GetPoints both computes the shared median geometry (endX, endY, dX, dY)
 * and draws the lines. Draw must therefore run before IsSelectCheck, which hit-tests against those
 * cached values. DrawSelection reruns GetPoints in selected mode, and DrawGeneralLines adds the
 * handle lines from point 0 to points 1 and 2.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class AndrewsPitchforkToolView : ToolView
    {
        public override string Title
        {
            get
            {
                return DrawingType.AndrewsPitchfork.GetDescription();
            }
        }          
        #region Fields
       
        /// <summary>
        /// The median line's end and its offset from point 0, cached by GetPoints for hit testing.
        /// </summary>
        double endY;
        double endX;
        double dX;
        double dY;

        #endregion Fields
     
        #region Init & destroy
        
        // Конструктор рендерера вил Эндрюса
        public AndrewsPitchforkToolView(DataCacheTool tool) :
            base(tool)
        {
        }
        #endregion Init & destroy
     
        #region Hit & dirty

        // Проверяет, выбрана ли мышью линия графика
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            // Tests the median and the two parallel lines, each with its ray.
            if (IsSelectedLineWithRay(new Point(screenPoints[0][0], screenPoints[0][1]),
                            new Point((int)endX, (int)endY), screenRect, x, y) ||
                IsSelectedLineWithRay(new Point(screenPoints[1][0], screenPoints[1][1]), //(3)
                            new Point(screenPoints[1][0] + (int)dX, screenPoints[1][1] + (int)dY), screenRect, x, y) ||
                IsSelectedLineWithRay(new Point(screenPoints[2][0], screenPoints[2][1]), //(4)
                            new Point(screenPoints[2][0] + (int)dX, screenPoints[2][1] + (int)dY), screenRect, x, y))
                return true;

            // Tests the handle lines from point 0 to points 1 and 2, the same ones
            // DrawGeneralLines draws.
            if (IsSelectedLineWithRay(new Point(screenPoints[0][0], screenPoints[0][1]),
                    new Point(screenPoints[1][0], screenPoints[1][1]), screenRect, x, y) ||//(2)
                IsSelectedLineWithRay(new Point(screenPoints[0][0], screenPoints[0][1]), //(1)
                    new Point(screenPoints[2][0], screenPoints[2][1]), screenRect, x, y))
                return true;

            // Tests the segment joining points 1 and 2.
            if (IsSelectedLineWithRay(new Point(screenPoints[1][0], screenPoints[1][1]),
                    new Point(screenPoints[2][0], screenPoints[2][1]), screenRect, x, y))//(5)
                return true;

            return false;
        }
        #endregion Hit & dirty
       
        #region Drawing
       
        // Отрисовка графика расчетом экранных координат
        public override void Draw(Graphics gr, ChartWindow ww,
                                  ChartRendererDrawingAdvancedParams param)
        {
            GetPoints(gr, ww);
            base.Draw(gr, ww, param);
        }

        void GetPoints(Graphics gr, ChartWindow ww, bool selected = false)
        {
            Pen currentPen = dataCacheTool.Pen;
            Pen currentPenRay = dataCacheTool.PenRay;
            DrawingRayType rayType = dataCacheTool.RayType;
            // Screen coordinates are ints, so the midpoint uses integer division before widening:
            // (201 + 100) / 2 gives 150. With point 0 at (100, 300), point 1 at (200, 100) and
            // point 2 at (200, 200), the median ends at (200, 150), giving dX = 100 and dY = -150.
            endY = (screenPoints[2][1] + screenPoints[1][1]) / 2;
            endX = (screenPoints[2][0] + screenPoints[1][0]) / 2;
            dX = endX - screenPoints[0][0];
            dY = endY - screenPoints[0][1];
            DrawLineWithRay(gr, ww, screenPoints[0][0], screenPoints[0][1],
              endX, endY, rayType, currentPen, currentPenRay, selected, dataCacheTool.PenHalo);
            // Each parallel starts at its own point and reuses the median's offset, so it has the
            // same direction and length; from (200, 100) it ends at (300, -50).
            DrawLineWithRay(gr, ww, screenPoints[1][0], screenPoints[1][1],
               screenPoints[1][0] + dX, screenPoints[1][1] + dY, //(3)
                   rayType, currentPen, currentPenRay, selected, dataCacheTool.PenHalo);
            DrawLineWithRay(gr, ww, screenPoints[2][0], screenPoints[2][1],
                screenPoints[2][0] + dX, screenPoints[2][1] + dY, //(4)
                    rayType, currentPen, currentPenRay, selected, dataCacheTool.PenHalo);
            // The segment from point 1 to point 2 is drawn without a ray, selection or halo.
            DrawLineWithRay(gr, ww, screenPoints[1][0], screenPoints[1][1],
                screenPoints[2][0], screenPoints[2][1], DrawingRayType.NoRay, dataCacheTool.Pen);//(5)
        }

        // Подсвечивание инструмента
        protected override void DrawSelection(Graphics gr, ChartWindow ww,
                                              ChartRendererDrawingAdvancedParams param)
        {
            // The highlighted pass is drawn only when the base class allows selection; the control
            // points are drawn either way.
            if (AllowSelection())
            {
                GetPoints(gr, ww, true);
            }

            DrawAllPoints(gr, ww);
        }

        protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
        {
            DrawGeneralLineWithRay(gr, ww, screenPoints[0][0],
                screenPoints[0][1], screenPoints[1][0], screenPoints[1][1], dataCacheTool.RayType);
            DrawGeneralLineWithRay(gr, ww, screenPoints[0][0],
                screenPoints[0][1], screenPoints[2][0], screenPoints[2][1], dataCacheTool.RayType);
        }
        #endregion Drawing
    }
}
