/*
 * Draws an ABC pattern tool: control points joined point to point, with A, B and C labels placed
 * at the second, third and fourth points. Draw copies the current screen points into a Point
 * array, which DrawGeneralLines later reuses. It then builds each label's text and places it as a
 * billet above or below its point. The B and C labels carry a percentage ratio of consecutive
 * moves, taken from the second component of the tool's stored points.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ABCPaternToolView : ToolView
    {
        public override string Title
        {
            get
            {
                return Strings.TitleTextPointABC;
            }
        }

        private Point[] points = new Point[4];
        
        public ABCPaternToolView(DataCacheTool tool)
            : base(tool)
        {
            // Three label billets, because GetFix writes billetRects[0] to [2] for the labels
            // drawn at points 1 to 3.
            BilletsCount = 3;
        }

        public override void Draw(Graphics gr, ChartWindow ww,
                                  ChartRendererDrawingAdvancedParams param)
        {
            if (dataCacheTool.PointsInitialized > 1)
            {
                if (points.Length != screenPoints.Length)
                    points = new Point[screenPoints.Length];

                for (var i = 0; i < screenPoints.Length; i++)
                    points[i] = new Point(screenPoints[i][0], screenPoints[i][1]);

                string textPoint = GetFix(Strings.TextPointA, 0);
                GetFix(gr, textPoint, 1);
                textPoint = GetFix(Strings.TextPointB, 1);
                GetFix(gr, textPoint, 2);

                // The C label is only added once more than two points are initialized.
                if (dataCacheTool.PointsInitialized > 2)
                {
                    textPoint = GetFix(Strings.TextPointC, 2);
                    GetFix(gr, textPoint, 3);
                }
            }
            base.Draw(gr, ww, param);
        }

        protected override void DrawSelection(Graphics gr, ChartWindow ww,
                                              ChartRendererDrawingAdvancedParams param)
        {
            DrawAllPoints(gr, ww);
        }

        protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
        {
            // Joins each point to the next one, using the points array filled by the last Draw.
            for (int k = 0; k < dataCacheTool.PointLevel - 1; k++)
            {
                int indexTo = (k + 1) < dataCacheTool.PointLevel ? (k + 1) : 0;
                DrawLine(gr, dataCacheTool.Pen, points[k], points[indexTo], ww.ClientRectangle);
            }
        }

        void GetFix(Graphics gr, string text, int index)
        {
            Size sz = gr.MeasureString(text, dataCacheTool.Font).ToSize();

            if (index < 1)
                return;

            // If the previous point has a larger Y, this point is higher on screen, so the label
            // goes above it by its height plus 10 px; otherwise it goes 10 px below. The label is
            // centred on the point's X.
            int dy = (points[index - 1].Y > points[index].Y ? -sz.Height - 10 : 10);
            Point pt = new Point(points[index].X - sz.Width / 2, points[index].Y + dy);
            billetRects[index - 1] = DrawBilletWithText(gr, text, dataCacheTool.Font, pt);
        }

        string GetFix(string text, int index)
        {
            // Index 0 yields the bare label text; indexes above 2 yield an empty string.
            if (index < 1)
                return text;
            if (index > 2)
                return string.Empty;

            // A zero previous move would divide by zero, so no ratio is shown and an empty string
            // is returned.
            if (dataCacheTool.Points[index][1] - dataCacheTool.Points[index - 1][1] == 0)
                return string.Empty;
            // Ratio of the next move to the previous one, in percent. With second components 100,
            // 110 and 105 at points 0 to 2, index 1 gives |105-110| / |110-100| * 100 = 50.0 %.
            double fix = (System.Math.Abs(dataCacheTool.Points[index + 1][1] - dataCacheTool.Points[index][1]) /
                          System.Math.Abs(dataCacheTool.Points[index][1] - dataCacheTool.Points[index - 1][1])) * 100;
            return $"{text} ({fix:0.0} %)";
        }
    }
}
