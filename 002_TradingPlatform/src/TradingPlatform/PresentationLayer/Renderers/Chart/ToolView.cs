using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Screen side of a drawing on a chart. The drawing (<see cref="dataCacheTool"/>) keeps its
    /// points as time ticks and prices; the view turns them into screen points for the window it
    /// is drawn in, draws them, hit-tests the mouse, and moves the points back into the drawing
    /// when the user drags the whole drawing or one of its points.
    /// </summary>
    public class ToolView
    {
        #region Constants

        /// <summary>
        /// Squared distance in pixels within which a point or line counts as hit (5 px), as the
        /// drawing's HitTestSize is the square of its halo's width.
        /// </summary>
        protected const int DefaultHitTestSize = 25;
        private const int PointRadius = 4;
        private const int BilletPadding = 3;

        #endregion Constants

        #region Fields

        /// <summary>
        /// The drawing that this view shows.
        /// </summary>
        public DataCacheTool dataCacheTool;

        /// <summary>
        /// Screen points of the drawing's points: [i][0] is X, [i][1] is Y.
        /// </summary>
        public int[][] screenPoints;

        /// <summary>
        /// Areas of the text labels (billets) drawn at the last paint.
        /// </summary>
        public Rectangle[] billetRects = new Rectangle[0];

        protected Selection selection;
        protected Movement movement;

        /// <summary>
        /// Directions in which a drag moves the whole drawing.
        /// </summary>
        protected MovingType movingType = MovingType.All;

        /// <summary>
        /// Point of the last press on the drawing.
        /// </summary>
        protected Point currTouchPoint;

        #endregion Fields

        #region Constructor

        protected ToolView(DataCacheTool dataCacheTool)
        {
            this.dataCacheTool = dataCacheTool;
            int count = dataCacheTool?.Points?.Length ?? 0;
            this.screenPoints = new int[count][];
            for (int i = 0; i < count; i++)
                this.screenPoints[i] = new int[2];

            this.movement = new Movement();
            this.selection = this.CreateSetection();
        }

        /// <summary>
        /// The view for a drawing, chosen by the drawing's class.
        /// </summary>
        public static ToolView CreateToolView(DataCacheTool dataCacheTool, long chartID, Chart chart)
        {
            if (dataCacheTool == null)
                return null;

            ToolView view = dataCacheTool switch
            {
                IxvevioFibonacciPriceExtensionDataCacheTool _ => new IxvevioFibonacciPriceExtensionToolView(dataCacheTool),
                VIPAnalysisDataCacheTool _ => new VIPAnalysisLineToolView(dataCacheTool),
                UpArrowDataCacheTool _ => new UpArrowToolView(dataCacheTool),
                DownArrowDataCacheTool _ => new DownArrowToolView(dataCacheTool),
                FibonacciTimeExpansionDataCacheTool _ => new FibonacciTimeExpansionToolView(dataCacheTool),
                FibonacciPriceExtensionDataCacheTool _ => new FibonacciPriceExtensionToolView(dataCacheTool),
                IxvevioFibonacciRetracementMoveUpDataCacheTool _ => new FibonacciRetracementToolView(dataCacheTool),
                IxvevioFibonacciRetracementMoveDownDataCacheTool _ => new FibonacciRetracementToolView(dataCacheTool),
                WeekPOCLineDataCacheTool _ => new WeekPOCLineToolView(dataCacheTool),
                WhaleSplashDataCacheTool _ => new WhaleSplashToolView(dataCacheTool),
                CommentDataCacheTool _ => new CommentToolView(dataCacheTool),
                SymbolNoteDataCacheTool _ => new Plugins.Renderers.Chart.ToolViews.SymbolNoteToolView(dataCacheTool),
                GannGridDataCacheTool _ => new GannGridToolView(dataCacheTool),
                GannFanDataCacheTool _ => new GannFanToolView(dataCacheTool),
                GannLineDataCacheTool _ => new GannLineToolView(dataCacheTool),
                GannBoxDataCacheTool _ => new GannBoxToolView(dataCacheTool),
                FibonacciTimeZoneDataCacheTool _ => new FibonacciTimeZoneToolView(dataCacheTool),
                FibonacciTimeExtensionDataCacheTool _ => new FibonacciTimeExtensionToolView(dataCacheTool),
                FibonacciPhiChannelDataCacheTool _ => new FibonacciPhiChannelToolView(dataCacheTool),
                FibonacciFansDataCacheTool _ => new FibonacciFansToolView(dataCacheTool),
                FibonacciEllipseDataCacheTool _ => new FibonacciEllipseToolView(dataCacheTool),
                FibonacciArcDataCacheTool _ => new FibonacciArcToolView(dataCacheTool),
                FibonacciPriceExpansionDataCacheTool _ => new FibonacciPriceExpansionToolView(dataCacheTool),
                FibonacciRetracementDataCacheTool _ => new FibonacciRetracementToolView(dataCacheTool),
                PriceChannelDataCacheTool _ => new PriceChannelToolView(dataCacheTool),
                EllipseDataCacheTool _ => new EllipseToolView(dataCacheTool),
                CircleDataCacheTool _ => new CircleToolView(dataCacheTool),
                VerticalLineDataCacheTool _ => new VerticalLineToolView(dataCacheTool),
                AlertHorizontalLineDataCacheTool _ => new AlertHorizontalLineToolView(dataCacheTool),
                POCLineDataCacheTool _ => new POCLineToolView(dataCacheTool),
                ExtendedLineDataCacheTool _ => new LineToolView(dataCacheTool),
                CustomProfileDataCacheTool _ => new 걤.걤걙(dataCacheTool),
                RectangleDataCacheTool _ => new RectangleToolView(dataCacheTool),
                TriangleDataCacheTool _ => new PolygonToolView(dataCacheTool),
                PolygonDataCacheTool _ => new PolygonToolView(dataCacheTool),
                LabelDataCacheTool _ => new LabelToolView(dataCacheTool),
                ButterflyGartleyDataCacheTool _ => new ButterflyGartleyToolView(dataCacheTool),
                HeadnShouldersDataCacheTool _ => new HeadnShouldersToolView(dataCacheTool),
                TPAStrategyDataCacheTool _ => new TPAStrategyToolView(dataCacheTool),
                Тулы.HorizontalChannelDataCacheTool _ => new Тулы.HorizontalChannel(dataCacheTool),
                TextDataCacheTool _ => new TextToolView(dataCacheTool),
                InfoLineDataCacheTool _ => new InfoLineToolView(dataCacheTool),
                FibonacciSpiralDataCacheTool _ => new FibonacciSpiralToolView(dataCacheTool),
                AndrewsPitchforkDataCacheTool _ => new AndrewsPitchforkToolView(dataCacheTool),
                HorizontalLineDataCacheTool _ => new HorizontalLineToolView(dataCacheTool),
                LineArrowDataCacheTool _ => new LineArrowToolView(dataCacheTool),
                LineAngleDataCacheTool _ => new LineAngleToolView(dataCacheTool),
                LineDataCacheTool _ => new LineToolView(dataCacheTool),
                RegressionChanelDataCacheTool _ => new RegressionChanelToolView(dataCacheTool),
                ABCPatternDataCacheTool _ => new ABCPaternToolView(dataCacheTool),
                PriceTargetsDataCacheTool _ => new PriceTargetsToolView(dataCacheTool),
                PriceMarkerDataCacheTool _ => new PriceMarkerToolView(dataCacheTool),
                AngledLineDataCacheTool _ => new AngledLineToolView(dataCacheTool),
                CustomVwapDataCacheTool _ => new 걤.걤겂(dataCacheTool),
                ElliottWave12345DataCacheTool _ => new 걤.걤게(dataCacheTool),
                ElliottWaveABCDataCacheTool _ => new 걤.걤게(dataCacheTool),
                WaveTrackerDataCacheTool _ => new PolylineTools.SecondaryPolylineToolView(dataCacheTool),
                ChartToolViews.PatternDataCacheTool _ => new ChartToolViews.PatternRatioToolView(dataCacheTool),
                _ => new PolylineTools.PolylineToolView(dataCacheTool),
            };

            view.ChartID = chartID;
            return view;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Id of the chart the view belongs to.
        /// </summary>
        public long ChartID { get; set; }

        public virtual string Title => this.dataCacheTool?.Name;

        /// <summary>
        /// Number of text labels the view draws; setting it makes room for their areas.
        /// </summary>
        public int BilletsCount
        {
            get => this.billetRects.Length;
            set
            {
                if (value != this.billetRects.Length)
                    Array.Resize(ref this.billetRects, Math.Max(0, value));
            }
        }

        /// <summary>
        /// Whether the drawing is selected, hovered or neither.
        /// </summary>
        public Selection Selection => this.selection;

        /// <summary>
        /// State of a drag of the drawing or of one of its points.
        /// </summary>
        public Movement MovementState => this.movement;

        public bool IsSelected => this.selection.CurrentState == SelectionState.Selected;

        /// <summary>
        /// A locked drawing is drawn and selected but not moved.
        /// </summary>
        public bool Locked => this.dataCacheTool != null && this.dataCacheTool.State == DrawingState.Locked;

        /// <summary>
        /// Whether the chart's cursor keeps tracking (crosshair, info) while the mouse is over the view.
        /// </summary>
        public virtual bool AllowTrackCursor => true;

        /// <summary>
        /// Pixels the mouse must travel after the press before a drag starts.
        /// </summary>
        protected virtual int MinDistanceForStartMoving => 3;

        protected int HitTestSize => Math.Max(DefaultHitTestSize, this.dataCacheTool?.HitTestSize ?? 0);

        #endregion Properties

        #region Screen points

        /// <summary>
        /// Converts the drawing's points to screen points of the window.
        /// </summary>
        public virtual void UpdateScreenPoints(ChartWindow ww, ChartCashItemSeries cashItemSeries = null)
        {
            this.UpdateScreenPointsALL(ww, cashItemSeries);
        }

        /// <summary>
        /// Converts the drawing's points to screen points. Without <paramref name="allPoints"/> the
        /// additional points (which the view computes itself) are left as they are.
        /// </summary>
        protected void UpdateScreenPointsALL(ChartWindow ww, ChartCashItemSeries cashItemSeries = null, bool allPoints = true)
        {
            var points = this.dataCacheTool.Points;
            if (points == null || ww?.PointsConverter == null)
                return;

            if (this.screenPoints.Length != points.Length)
            {
                var resized = new int[points.Length][];
                for (int i = 0; i < points.Length; i++)
                    resized[i] = i < this.screenPoints.Length ? this.screenPoints[i] : new int[2];
                this.screenPoints = resized;
            }

            int count = allPoints ? points.Length : Math.Max(0, points.Length - this.dataCacheTool.AdditionalPointsCount);
            var converter = cashItemSeries?.settings?.ActiveConverter;
            for (int i = 0; i < count; i++)
            {
                double price = converter != null ? converter.Calculate(points[i][1]) : points[i][1];
                this.screenPoints[i][0] = ToScreen(ww.PointsConverter.GetScreenX(points[i][0]));
                this.screenPoints[i][1] = ToScreen(ww.PointsConverter.GetScreenY(price));
            }
        }

        private static int ToScreen(double value)
        {
            if (double.IsNaN(value))
                return 0;
            return (int)Math.Round(Math.Max(int.MinValue / 2, Math.Min(int.MaxValue / 2, value)));
        }

        /// <summary>
        /// Puts point <paramref name="pointNo"/> at the screen position and stores its time and
        /// price in the drawing.
        /// </summary>
        protected virtual void MoveScreenPoints(ChartWindow ww, int pointNo, double newX, double newY, ChartCashItemSeries cashItemSeries = null, bool callFireUpdate = true, bool callUpdateAdditionalPoints = true)
        {
            if (pointNo < 0 || pointNo >= this.screenPoints.Length)
                return;

            this.screenPoints[pointNo][0] = ToScreen(newX);
            this.screenPoints[pointNo][1] = ToScreen(newY);

            double price = ww.PointsConverter.GetDataY(newY);
            var converter = cashItemSeries?.settings?.ActiveConverter;
            if (converter != null)
                price = converter.Revert(price);

            this.dataCacheTool.Points[pointNo][0] = ww.PointsConverter.GetDataX(newX);
            this.dataCacheTool.Points[pointNo][1] = price;

            if (callUpdateAdditionalPoints)
                this.UpdateAdditionalPoints(ww, pointNo, cashItemSeries);
            if (callFireUpdate)
                this.FireUpdate();
        }

        /// <summary>
        /// Recomputes the points that follow from the others after point <paramref name="pointNo"/>
        /// moved (-1: all of them).
        /// </summary>
        internal virtual void UpdateAdditionalPoints(ChartWindow ww, int pointNo, ChartCashItemSeries cashItemSeries = null)
        {
        }

        /// <summary>
        /// Tells the drawing's listeners that its points changed.
        /// </summary>
        protected void FireUpdate()
        {
            this.dataCacheTool.OnUpdateTool();
        }

        #endregion Screen points

        #region Drawing

        /// <summary>
        /// Draws the drawing; the base draws the lines that join its points and the selection
        /// marks, so subclasses call it last.
        /// </summary>
        public virtual void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            this.DrawGeneralLines(gr, ww);
            if (this.AllowSelection())
                this.DrawSelection(gr, ww, param);
        }

        /// <summary>
        /// Marks of a selected drawing: its points.
        /// </summary>
        protected virtual void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            this.DrawAllPoints(gr, ww);
        }

        /// <summary>
        /// Lines that join the drawing's points, for the drawings that have them (a pattern's legs,
        /// a Fibonacci tool's base line); the others draw none.
        /// </summary>
        protected virtual void DrawGeneralLines(Graphics gr, ChartWindow ww)
        {
        }

        /// <summary>
        /// Number of the drawing's first points that have a handle: drawn when it is selected, taken by a press.
        /// </summary>
        protected virtual int HandlesCount => this.screenPoints.Length;

        protected virtual void DrawAllPoints(Graphics gr, ChartWindow ww)
        {
            for (int i = 0; i < this.HandlesCount; i++)
                this.DrawPoint(gr, ww, this.screenPoints[i][0], this.screenPoints[i][1], i == this.movement.SelectedPointIndex);
        }

        /// <summary>
        /// A point's handle: a circle in the drawing's colour, filled when highlighted.
        /// </summary>
        protected virtual void DrawPoint(Graphics gr, ChartWindow ww, int x, int y, bool highlight = false)
        {
            var rect = new Rectangle(x - PointRadius, y - PointRadius, PointRadius * 2, PointRadius * 2);
            var smoothing = gr.SmoothingMode;
            gr.SmoothingMode = SmoothingMode.AntiAlias;
            using (var fill = new SolidBrush(highlight ? this.dataCacheTool.Color : ThemeManager.Instance.CurrentTheme.SecondaryBackColor))
                gr.FillEllipse(fill, rect);
            using (var border = new Pen(this.dataCacheTool.Color))
                gr.DrawEllipse(border, rect);
            gr.SmoothingMode = smoothing;
        }

        /// <summary>
        /// A line drawn with the drawing's highlight pen.
        /// </summary>
        protected virtual void DrawSelectedLine(Graphics gr, ChartWindow ww, int x1, int y1, int x2, int y2)
        {
            gr.DrawLine(this.dataCacheTool.PenHighlight, x1, y1, x2, y2);
        }

        /// <summary>
        /// Whether the selection marks are shown: the drawing is selected or being moved.
        /// </summary>
        protected bool AllowSelection()
        {
            return this.selection.CurrentState == SelectionState.Selected || this.movement.Moving;
        }

        /// <summary>
        /// Draws the line from (x1, y1) to (x2, y2) and its rays to the window's edges: Ray and
        /// RightRay go on past the second point, LeftRay back past the first, DoubleRay both ways.
        /// Coordinates come as doubles, as the drawings compute them, and are drawn as floats.
        /// </summary>
        public static void DrawLineWithRay(Graphics gr, ChartWindow ww, double x1, double y1, double x2, double y2, DrawingRayType rayType, Pen pen, Pen penRay = null, bool isSelected = false, Pen penHalo = null)
        {
            float fx1 = (float)x1, fy1 = (float)y1, fx2 = (float)x2, fy2 = (float)y2;

            if (penHalo != null && penHalo.Color.A > 0 && isSelected)
                HighlightLineWithRay(gr, ww, fx1, fy1, fx2, fy2, rayType, penHalo);

            gr.DrawLine(pen, fx1, fy1, fx2, fy2);
            DrawRays(gr, ww, fx1, fy1, fx2, fy2, rayType, penRay ?? pen);
        }

        /// <summary>
        /// The line and its rays with the drawing's general pen.
        /// </summary>
        protected void DrawGeneralLineWithRay(Graphics gr, ChartWindow ww, int x1, int y1, int x2, int y2, DrawingRayType rayType)
        {
            DrawLineWithRay(gr, ww, x1, y1, x2, y2, rayType, this.dataCacheTool.PenGeneral, this.dataCacheTool.PenGeneral);
        }

        /// <summary>
        /// The halo under a line and its rays.
        /// </summary>
        public static void HighlightLineWithRay(Graphics gr, ChartWindow ww, float x1, float y1, float x2, float y2, DrawingRayType rayType, Pen penHalo)
        {
            gr.DrawLine(penHalo, x1, y1, x2, y2);
            DrawRays(gr, ww, x1, y1, x2, y2, rayType, penHalo);
        }

        private static void DrawRays(Graphics gr, ChartWindow ww, float x1, float y1, float x2, float y2, DrawingRayType rayType, Pen pen)
        {
            if (rayType == DrawingRayType.NoRay || (x1 == x2 && y1 == y2))
                return;

            var client = ww.ClientRectangle;
            if (rayType == DrawingRayType.Ray || rayType == DrawingRayType.RightRay || rayType == DrawingRayType.DoubleRay)
            {
                var end = RayEnd(x1, y1, x2, y2, client);
                gr.DrawLine(pen, x2, y2, end.X, end.Y);
            }
            if (rayType == DrawingRayType.LeftRay || rayType == DrawingRayType.DoubleRay)
            {
                var end = RayEnd(x2, y2, x1, y1, client);
                gr.DrawLine(pen, x1, y1, end.X, end.Y);
            }
        }

        /// <summary>
        /// Where the ray from (x1, y1) through (x2, y2) leaves the rectangle.
        /// </summary>
        private static PointF RayEnd(float x1, float y1, float x2, float y2, Rectangle client)
        {
            double dx = x2 - x1, dy = y2 - y1;
            double t = double.MaxValue;
            if (dx > 0) t = Math.Min(t, (client.Right - x2) / dx);
            if (dx < 0) t = Math.Min(t, (client.Left - x2) / dx);
            if (dy > 0) t = Math.Min(t, (client.Bottom - y2) / dy);
            if (dy < 0) t = Math.Min(t, (client.Top - y2) / dy);
            if (t == double.MaxValue || t < 0)
                t = 0;
            return new PointF((float)(x2 + dx * t), (float)(y2 + dy * t));
        }

        /// <summary>
        /// A line from p1 to p2 drawn only inside the clip rectangle.
        /// </summary>
        protected static void DrawLine(Graphics gr, Pen pen, Point p1, Point p2, Rectangle clip)
        {
            var previous = gr.Clip;
            gr.SetClip(clip, CombineMode.Intersect);
            gr.DrawLine(pen, p1, p2);
            gr.Clip = previous;
        }

        /// <summary>
        /// Draws a text label with its top left corner at the point, on the drawing's billet
        /// background, and returns its area. An empty colour takes the drawing's font colour.
        /// </summary>
        protected Rectangle DrawBilletWithText(Graphics gr, string text, Font font, Point position, Color color = default)
        {
            if (string.IsNullOrEmpty(text) || font == null)
                return Rectangle.Empty;

            var size = gr.MeasureString(text, font);
            var rect = new Rectangle(position.X, position.Y, (int)Math.Ceiling(size.Width) + BilletPadding * 2, (int)Math.Ceiling(size.Height) + BilletPadding);
            gr.FillRectangle(this.dataCacheTool.BilletBrush, rect);
            using (var brush = new SolidBrush(color.IsEmpty ? this.dataCacheTool.FontColor : color))
                gr.DrawString(text, font, brush, rect.X + BilletPadding, rect.Y + BilletPadding / 2f);
            return rect;
        }

        /// <summary>
        /// Draws the text label turned by angle degrees (clockwise, as Graphics rotates) about the
        /// anchor, with its unturned top left corner at the position; labels along sloped or
        /// vertical lines use it. Returns the upright rectangle around the turned label, which
        /// the drawing keeps for click tests.
        /// </summary>
        protected Rectangle DrawBilletWithText(Graphics gr, string text, Font font, Point position, int angle, Point anchor, Color color = default)
        {
            if (angle % 360 == 0)
                return DrawBilletWithText(gr, text, font, position, color);
            if (string.IsNullOrEmpty(text) || font == null)
                return Rectangle.Empty;

            var state = gr.Save();
            try
            {
                gr.TranslateTransform(anchor.X, anchor.Y);
                gr.RotateTransform(angle);
                gr.TranslateTransform(-anchor.X, -anchor.Y);
                var rect = DrawBilletWithText(gr, text, font, position, color);

                // The four corners as they land on screen give the label's upright bounds.
                var corners = new[] { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom) };
                using (var matrix = new Matrix())
                {
                    matrix.RotateAt(angle, anchor);
                    matrix.TransformPoints(corners);
                }
                float left = corners.Min(c => c.X), top = corners.Min(c => c.Y), right = corners.Max(c => c.X), bottom = corners.Max(c => c.Y);
                return Rectangle.FromLTRB((int)Math.Floor(left), (int)Math.Floor(top), (int)Math.Ceiling(right), (int)Math.Ceiling(bottom));
            }
            finally
            {
                gr.Restore(state);
            }
        }

        /// <summary>
        /// Text of a Fibonacci level: the level in percent, e.g. 61.8.
        /// </summary>
        public static string FormatFibonacciText(double level, double[][] points, string symbolName)
        {
            return level.ToString("0.###", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Draws a Fibonacci level's caption with its left end at (x, y), vertically centred on y,
        /// and returns its area.
        /// </summary>
        public static Rectangle DrawFibonacciText(Graphics gr, ChartWindow ww, int x, int y, string text, Font font, Color color)
        {
            if (string.IsNullOrEmpty(text) || font == null)
                return Rectangle.Empty;

            var size = gr.MeasureString(text, font);
            var rect = new Rectangle(x, y - (int)Math.Ceiling(size.Height / 2), (int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
            using (var brush = new SolidBrush(color))
                gr.DrawString(text, font, brush, rect.X, rect.Y);
            return rect;
        }

        #endregion Drawing

        #region Hit tests

        /// <summary>
        /// Whether (x, y) lies on the drawing: on one of its points or on the lines between them, and
        /// for a drawing of two points on the rays its ray type draws (a line's, LineToolView).
        /// </summary>
        public virtual bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            if (this.FindSelectedPoint(x, y) != -1)
                return true;

            if (this.screenPoints.Length == 2)
                return this.IsSelectedLineWithRay(new Point(this.screenPoints[0][0], this.screenPoints[0][1]), new Point(this.screenPoints[1][0], this.screenPoints[1][1]), screenRect, x, y);
            for (int i = 1; i < this.screenPoints.Length; i++)
            {
                if (ChartMath.CalcDistanceSqrFromPointToSection(this.screenPoints[i - 1], this.screenPoints[i], x, y) <= this.HitTestSize)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Whether the mouse is over the window part where the drawing may be hit.
        /// </summary>
        public virtual bool IsHover(int x, int y, Rectangle screenRect)
        {
            return screenRect.Contains(x, y);
        }

        /// <summary>
        /// Whether (x, y) lies on the line p1-p2 or on its rays (by the drawing's ray type) inside the rectangle.
        /// </summary>
        protected bool IsSelectedLineWithRay(Point p1, Point p2, Rectangle screenRect, int x, int y)
        {
            return IsSelectedLineWithRay(p1, p2, this.dataCacheTool.RayType, screenRect, x, y);
        }

        /// <summary>
        /// The same test with the given ray type, for lines whose rays are not the drawing's own
        /// (a horizontal line's left ray, an angled line's).
        /// </summary>
        protected bool IsSelectedLineWithRay(Point p1, Point p2, DrawingRayType rayType, Rectangle screenRect, int x, int y)
        {
            if (ChartMath.CalcDistanceSqrFromPointToSection(p1, p2, x, y) <= this.HitTestSize)
                return true;

            if (rayType == DrawingRayType.NoRay || p1 == p2)
                return false;

            if (rayType == DrawingRayType.Ray || rayType == DrawingRayType.RightRay || rayType == DrawingRayType.DoubleRay)
            {
                var end = RayEnd(p1.X, p1.Y, p2.X, p2.Y, screenRect);
                if (ChartMath.CalcDistanceSqrFromPointToSection(p2, Point.Round(end), x, y) <= this.HitTestSize)
                    return true;
            }
            if (rayType == DrawingRayType.LeftRay || rayType == DrawingRayType.DoubleRay)
            {
                var end = RayEnd(p2.X, p2.Y, p1.X, p1.Y, screenRect);
                if (ChartMath.CalcDistanceSqrFromPointToSection(p1, Point.Round(end), x, y) <= this.HitTestSize)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Whether the point lies in the rectangle turned by <paramref name="angle"/> degrees around
        /// <paramref name="anchor"/>.
        /// </summary>
        public static bool HitTestRotatedRectangle(Rectangle rect, int angle, Point point, Point anchor)
        {
            double radians = -angle * Math.PI / 180;
            double dx = point.X - anchor.X, dy = point.Y - anchor.Y;
            double x = anchor.X + dx * Math.Cos(radians) - dy * Math.Sin(radians);
            double y = anchor.Y + dx * Math.Sin(radians) + dy * Math.Cos(radians);
            return rect.Contains((int)Math.Round(x), (int)Math.Round(y));
        }

        /// <summary>
        /// Whether (x, y) lies on one of the drawing's text labels.
        /// </summary>
        public virtual bool BilletIsSelectCheck(int x, int y)
        {
            foreach (var rect in this.billetRects)
            {
                if (rect.Contains(x, y))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Index of the drawing's point under (x, y), -1 for none.
        /// </summary>
        protected virtual int FindSelectedPoint(int x, int y)
        {
            double size = Math.Sqrt(this.HitTestSize);
            for (int i = this.HandlesCount - 1; i >= 0; i--)
            {
                if (Math.Abs(this.screenPoints[i][0] - x) <= size && Math.Abs(this.screenPoints[i][1] - y) <= size)
                    return i;
            }
            return -1;
        }

        #endregion Hit tests

        #region Mouse

        /// <summary>
        /// Mouse press on the drawing: it becomes selected and remembers the pressed point (or that
        /// the whole drawing is taken). False when the press missed the drawing.
        /// </summary>
        public virtual bool ProcessActivate(int x, int y, Rectangle screenRect)
        {
            int point = this.selection.CurrentState == SelectionState.Selected ? this.FindSelectedPoint(x, y) : -1;
            if (point == -1 && !this.IsSelectCheck(x, y, screenRect))
                return false;

            this.selection.CurrentState = SelectionState.Selected;
            this.movement.SelectedPointIndex = point;
            this.movement.IsSelected = true;
            this.movement.PrevX = x;
            this.movement.PrevY = y;
            this.movement.LastScreenPos = new Point(x, y);
            this.currTouchPoint = new Point(x, y);
            return true;
        }

        /// <summary>
        /// Called with the press that is about to start a drag.
        /// </summary>
        internal virtual void PreProcessMouseDown(ChartMouseNativeEventArgs e)
        {
        }

        public virtual bool CheckMinDistanceForStartMoving(int x, int y)
        {
            return Math.Abs(x - this.movement.PrevX) >= this.MinDistanceForStartMoving || Math.Abs(y - this.movement.PrevY) >= this.MinDistanceForStartMoving;
        }

        /// <summary>
        /// The drag starts: the screen points at its start are kept, the drawing moves relative to them
        /// by the distance from the press (PrevX, PrevY), so the way the mouse went before the drag
        /// started counts too.
        /// </summary>
        public virtual void ProcessMoveStart(double x, double y)
        {
            this.movement.Moving = true;
            this.movement.PrevScreenPoints = new double[this.screenPoints.Length][];
            for (int i = 0; i < this.screenPoints.Length; i++)
                this.movement.PrevScreenPoints[i] = new double[] { this.screenPoints[i][0], this.screenPoints[i][1] };
        }

        /// <summary>
        /// The mouse moved to (x, y) while dragging: the pressed point goes there, or the whole
        /// drawing moves by the distance from the press.
        /// </summary>
        public virtual void ProcessNewPosition(ChartWindow window, double x, double y, ChartCashItemSeries cashItemSeries)
        {
            if (window == null || this.Locked)
                return;

            this.movement.LastScreenPos = new Point((int)Math.Round(x), (int)Math.Round(y));
            int index = this.movement.SelectedPointIndex;
            if (index >= 0 && index < this.screenPoints.Length)
            {
                this.MoveScreenPoints(window, index, x, y, cashItemSeries);
                return;
            }

            var start = this.movement.PrevScreenPoints;
            if (start == null)
                return;

            double dx = this.movingType == MovingType.OnlyY ? 0 : x - this.movement.PrevX;
            double dy = this.movingType == MovingType.OnlyX ? 0 : y - this.movement.PrevY;
            for (int i = 0; i < start.Length && i < this.screenPoints.Length; i++)
            {
                bool last = i == start.Length - 1;
                this.MoveScreenPoints(window, i, start[i][0] + dx, start[i][1] + dy, cashItemSeries, last, last);
            }
        }

        /// <summary>
        /// The drag or press is over.
        /// </summary>
        public virtual void ProcessMoveFinish()
        {
            bool moved = this.movement.Moving;
            this.movement.Moving = false;
            this.movement.SelectedPointIndex = -1;
            this.movement.IsSelected = false;
            this.movement.PrevScreenPoints = null;
            if (moved)
                this.dataCacheTool.OnMoveTool(this.ChartID);
        }

        /// <summary>
        /// The press ended without a resize: the move is finished.
        /// </summary>
        public virtual void ProcessClick()
        {
            this.ProcessMoveFinish();
        }

        /// <summary>
        /// Marks the drawing selected without a press on it (e.g. after the drawings are shown
        /// again), so its selection marks and settings toolbar apply.
        /// </summary>
        public void SelectTool()
        {
            this.selection.CurrentState = SelectionState.Selected;
        }

        /// <summary>
        /// The drawing leaves the set of moving drawings.
        /// </summary>
        public virtual void ProcessDeactivate()
        {
            this.movement.IsSelected = false;
            this.movement.SelectedPointIndex = -1;
        }

        public void ProcessHover(ChartMouseNativeEventArgs e)
        {
            if (this.selection.CurrentState == SelectionState.None)
                this.selection.CurrentState = SelectionState.Hovered;
            this.ProcessMouseMove(e);
        }

        public void ProcessHoverMouseMove(ChartMouseNativeEventArgs e)
        {
            if (this.movement.Moving)
                this.ProcessMouseDrag(e);
            else
                this.ProcessMouseMove(e);
        }

        public void ProcessUnHover(ChartMouseNativeEventArgs e)
        {
            this.ProcessUnHover(e.Location.X, e.Location.Y, Rectangle.Empty);
            this.ProcessMouseLeave(e);
        }

        public void ProcessUnHover(int x, int y, Rectangle screenRect)
        {
            if (this.selection.CurrentState == SelectionState.Hovered)
                this.selection.CurrentState = SelectionState.None;
        }

        internal virtual void ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
        }

        internal virtual void ProcessMouseDrag(ChartMouseNativeEventArgs e)
        {
        }

        internal virtual void ProcessMouseLeave(ChartMouseNativeEventArgs e)
        {
        }

        internal virtual void ProcessMouseHold(ChartMouseNativeEventArgs e)
        {
        }

        internal virtual void ProcessMouseClick(ChartMouseNativeEventArgs e)
        {
        }

        public virtual bool AllowProcessDoubleClick(ChartMouseNativeEventArgs e) => true;

        /// <summary>
        /// Cursor over the drawing: a hand over a point of a selected drawing, the move cursor
        /// over the rest; none over a locked drawing.
        /// </summary>
        internal virtual NativeCursors GetNativeCursor(ChartMouseNativeEventArgs e)
        {
            if (this.Locked)
                return NativeCursors.None;
            if (this.selection.CurrentState == SelectionState.Selected && this.FindSelectedPoint(e.Location.X, e.Location.Y) != -1)
                return NativeCursors.Hand;
            return NativeCursors.SizeAll;
        }

        /// <summary>
        /// Adds the drawing's own entries to the chart's context menu.
        /// </summary>
        internal virtual NativeContextMenu AppendMenu(NativeContextMenu menu) => menu;

        #endregion Mouse

        #region State

        protected virtual Selection CreateSetection() => new Selection(this);

        internal virtual void OnSelectionStateChanged(SelectionState state)
        {
        }

        /// <summary>
        /// The user finished placing the drawing's points.
        /// </summary>
        public virtual void OnFinishCreationTool()
        {
        }

        public virtual void TickAsync()
        {
        }

        public virtual void OnThemeChanged()
        {
        }

        public virtual void Localize()
        {
        }

        public virtual void Dispose()
        {
        }

        #endregion State
    }
}
