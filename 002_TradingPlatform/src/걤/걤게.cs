/*
 * Draws a multi-point Elliott-wave tool. Each draw copies the screen points into a Point array,
 * places a text billet from forkTool.GetBilletLabel at each point, and passes all points with the
 * tool pen to 걼.걼걍.겅. Each billet goes above or below its point depending on the neighbouring
 * point. Its drawn rectangle is stored in billetRects and used to centre it on the next draw.
 */
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace 걤
{
    internal class 걤게 : ToolView
    {
        /// <summary>
        /// Both arrays are sized to PointLevel once and refilled on every draw.
        /// </summary>
        private readonly Point[] points;
        private readonly Point[] billetPoints;
        private ElliottWaveBilletDataCacheTool forkTool;

        public override string Title => j.ll.겍겼();

        /// <summary>
        ///     Initializes a new instance of the <see cref="걤게" /> class.
        /// </summary>
        /// <param name="dataCacheTool"></param>
        internal 걤게(DataCacheTool dataCacheTool)
            : base(dataCacheTool)
        {
            points = new Point[dataCacheTool.PointLevel];
            billetPoints = new Point[dataCacheTool.PointLevel];
            BilletsCount = dataCacheTool.PointLevel;
            // Must be an ElliottWaveBilletDataCacheTool, since GetBilletLabel is called on it
            // without a check.
            forkTool = dataCacheTool as ElliottWaveBilletDataCacheTool;
        }

        /// <summary>
        ///     Draws trend lines to chart
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="ww"></param>
        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            base.Draw(gr, ww, param);

            for (var i = 0; i < dataCacheTool.PointLevel; i++)
            {
                points[i].X = screenPoints[i][0];
                points[i].Y = screenPoints[i][1];

                // draw B,C,D ...billets
                if (i == 0 && selection.CurrentState != SelectionState.Selected &&
                    !movement.Moving)
                    continue;

                // While a point is being placed, points not yet initialized get no label, though
                // their coordinates are copied.
                if (movement.Moving &&
                    dataCacheTool.PointsInitialized <= i)
                    continue;

                var text = forkTool.GetBilletLabel(i);

                var textSize = gr.MeasureString(text, dataCacheTool.Font);

                // Each point is compared with the one before it; point 0 is compared with point 1.
                // If that reference point is lower on screen (larger Y), the label goes above by
                // text height + 10. Otherwise it goes 8 px below. Example: previous Y 200 and
                // current Y 120 put the label above 120.
                var upperPoint = i == 0 ? 1 : i - 1;
                var lowerPoint = i == 0 ? 0 : i;

                var deltaY = points[upperPoint].Y > points[lowerPoint].Y
                    ? -(int)textSize.Height - 10
                    : 8;

                ref var p = ref billetPoints[i];
                // Centres on the last drawn width once known. On the first draw the width is 0, so
                // the text width divided by 1.3 is used.
                p.X = points[i].X - (billetRects[i].Width != 0
                    ? billetRects[i].Width / 2
                    : (int)(textSize.Width / 1.3));

                billetPoints[i].Y = points[i].Y + deltaY;
                billetRects[i] = DrawBilletWithText(gr, text, dataCacheTool.Font, billetPoints[i], dataCacheTool.FontColor);
            }

            // draw lines on 3 points
            걼.걼걍.겅(gr, dataCacheTool.Pen, points, ww.ClientRectangle);
        }
    }
}
