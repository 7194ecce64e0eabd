/*
 * Base class for chart drawing tools. It holds the tool's anchor points as rows of [DateTime
 * ticks, price], and its line color, width and style, which feed a set of pens rebuilt whenever
 * any of them changes. It saves and restores its whole state as a list of SettingItems, and Clone,
 * templates and defaults all reuse that list. Create picks a concrete subclass for a DrawingType.
 * The constructor runs InitBlock, which builds the pens before the theme colors are written into
 * them.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.BusinessLayer.Utils;
    using static TradingPlatform.PresentationLayer.Plugins.Resources;
    using ChartTemplates;
    using ChartTemplates.Managers;

    /// <summary>
    /// Subclasses must supply Type, which Create, Clone, Name, the hidden Type setting and the
    /// template lookup all key on.
    /// </summary>
    public abstract class DataCacheTool : ICloneable, IDrawing, ICustomizable, ISaveAsTemplate, ISetAsDefault, IDisposable
    {
        private Font font;
        private Pen dotPen;
        private SolidBrush shadowBrush;
        private Color fontColor;
        private Brush billetBrush;
        private Brush billetBrushHighlight;
        private Color billetColor;
        private Brush fontBrush;
        private Brush fontBrushHighlight;
        private Color color;
        private int width;
        private LineStyle style;
        private LineStyle styleRay;
        private Pen penGeneral;
        private Pen pen;
        private Pen penRay;
        private Pen penHighlight;
        private Pen penHalo;
        /// <summary>
        /// InitBlock sets this to 38. It is protected, so derived tools can read or change it.
        /// </summary>
        protected int ColorAlpha;
        private int idNumber;
        private int winNum;
        private bool isBackground;
        private Symbol symbol;
        /// <summary>
        /// Each row is a pair: index 0 holds a DateTime's Ticks stored as a double, index 1 holds
        /// the price. GetPoint and SetPoint convert between this form and (DateTime, double).
        /// </summary>
        private double[][] points;
        /// <summary>
        /// This class never computes this count from the points. It is only carried through
        /// Settings and Clone as given.
        /// </summary>
        private int pointsInitialized;
        /// <summary>
        /// Holds the square of PenHalo's width, recomputed by the Width setter through
        /// UpdateHitTestSize.
        /// </summary>
        private int hitTestSize;
        private bool allowIsBackgroundProperty;
        private DrawingBilletPosition billetPosition;
        private DrawingAvailability availability;
        private DrawingRayType rayType;
        private DrawingSelectionMode selectionMode;
        private DrawingCreationMode creationMode;
        private DrawingCreationType drawingCreationType;
        private string id;
        private DrawingState state;
        /// <summary>
        /// InitBlock replaces this with a new instance, and the Settings setter may replace it
        /// again with the stored config.
        /// </summary>
        private TimeFrameConfig timeFrameConfig = new TimeFrameConfig();

        /// <summary>
        /// Starts true. SetPoint and the Settings setter set it to true again, and nothing in this
        /// class clears it.
        /// </summary>
        private bool forceUpdateAdditionalPoints = true;

        /// <summary>
        /// Raised by OnMoveTool with this tool and the chart id. It is not raised when there are no
        /// subscribers.
        /// </summary>
        public event Action<DataCacheTool, long> OnMoveToolEvent;

        public event Action<DataCacheTool, long, DrawingSelectionState> OnSelectionStateChangedEvent;

        /// <summary>
        /// InitBlock is virtual and is called from this base constructor. An override therefore
        /// runs after the derived class's field initializers but before the body of the derived
        /// constructor, so it cannot rely on state that body sets.
        /// </summary>
        protected DataCacheTool()
        {
            this.AllowIsBackgroundProperty = true;
            // CreationMode has a private setter. It is set only here and in the Settings setter.
            this.CreationMode = DrawingCreationMode.None;
            this.State = DrawingState.Normal;
            // InitBlock sets State to Normal again, so the assignment just above is repeated
            // rather than changed.
            this.InitBlock();
        }

        /// <summary>
        /// Returns a fresh tool with its InitBlock defaults for each listed DrawingType. Any other
        /// type goes to CreateUnderOtherName, so a null result means no tool exists for that type.
        /// Clone relies on this factory to get a blank instance of the same Type.
        /// </summary>
        public static DataCacheTool Create(DrawingType toolType)
        {
            switch (toolType)
            {
                case DrawingType.Text:
                    return new TextDataCacheTool();
                case DrawingType.UpArrow:
                    return new UpArrowDataCacheTool();
                case DrawingType.DownArrow:
                    return new DownArrowDataCacheTool();
                case DrawingType.InfoLine:
                    return new InfoLineDataCacheTool();
                case DrawingType.GannGrid:
                    return new GannGridDataCacheTool();
                case DrawingType.GannFan:
                    return new GannFanDataCacheTool();
                case DrawingType.GannLine:
                    return new GannLineDataCacheTool();
                case DrawingType.FiboTimeZone:
                    return new FibonacciTimeZoneDataCacheTool();
                case DrawingType.FiboTimeExtension:
                    return new FibonacciTimeExtensionDataCacheTool();
                case DrawingType.FiboTimeExpansion:
                    return new FibonacciTimeExpansionDataCacheTool();
                case DrawingType.FiboPhiChanel:
                    return new FibonacciPhiChannelDataCacheTool();
                case DrawingType.FiboFans:
                    return new FibonacciFansDataCacheTool();
                case DrawingType.FiboEllipse:
                    return new FibonacciEllipseDataCacheTool();
                case DrawingType.FiboSpiral:
                    return new FibonacciSpiralDataCacheTool();
                case DrawingType.FiboArc:
                    return new FibonacciArcDataCacheTool();
                case DrawingType.FiboPriceExpansion:
                    return new FibonacciPriceExpansionDataCacheTool();
                case DrawingType.FiboRetracement:
                    return new FibonacciRetracementDataCacheTool();
                case DrawingType.FiboPriceExtension:
                    return new FibonacciPriceExtensionDataCacheTool();
                case DrawingType.IxvevioFiboPriceExtension:
                    return new IxvevioFibonacciPriceExtensionDataCacheTool();
                case DrawingType.IxvevioFiboRetracementMoveUp:
                    return new IxvevioFibonacciRetracementMoveUpDataCacheTool();
                case DrawingType.IxvevioFiboRetracementMoveDown:
                    return new IxvevioFibonacciRetracementMoveDownDataCacheTool();
                case DrawingType.PriceChannel:
                    return new PriceChannelDataCacheTool();
                case DrawingType.AndrewsPitchfork:
                    return new AndrewsPitchforkDataCacheTool();
                case DrawingType.Ellipse:
                    return new EllipseDataCacheTool();
                case DrawingType.Circle:
                    return new CircleDataCacheTool();
                case DrawingType.VerticalLine:
                    return new VerticalLineDataCacheTool();
                case DrawingType.HorizontalLine:
                    return new HorizontalLineDataCacheTool();
                case DrawingType.POCLine:
                    return new POCLineDataCacheTool();
                case DrawingType.WeekPOCLine:
                    return new WeekPOCLineDataCacheTool();
                case DrawingType.AlertHorizontalLine:
                    return new AlertHorizontalLineDataCacheTool();
                case DrawingType.Line:
                    return new LineDataCacheTool();
                case DrawingType.LineArrow:
                    return new LineArrowDataCacheTool();
                case DrawingType.Rectangle:
                    return new RectangleDataCacheTool();
                case DrawingType.Triangle:
                    return new TriangleDataCacheTool();
                case DrawingType.Polygon:
                    return new PolygonDataCacheTool();
                case DrawingType.LineAngle:
                    return new LineAngleDataCacheTool();
                case DrawingType.Label:
                    return new LabelDataCacheTool();
                case DrawingType.RegressionChanel:
                    return new RegressionChanelDataCacheTool();
                case DrawingType.ABCPattern:
                    return new ABCPatternDataCacheTool();
                case DrawingType.ButterflyGartley:
                    return new ButterflyGartleyDataCacheTool();
                case DrawingType.CustomProfile:
                    return new CustomProfileDataCacheTool();
                case DrawingType.FreeElliottWave:
                    return new FreeElliottWaveDataCacheTool();
                case DrawingType.ElliottWave12345:
                    return new ElliottWave12345DataCacheTool();
                case DrawingType.ElliottWaveABC:
                    return new ElliottWaveABCDataCacheTool();
                case DrawingType.PriceTargets:
                    return new PriceTargetsDataCacheTool();
                case DrawingType.TPAStrategy:
                    return new TPAStrategyDataCacheTool();
                case DrawingType.WhaleSplash:
                    return new WhaleSplashDataCacheTool();
                case DrawingType.Liquidity:
                    return new LiquidityDataCacheTool();
                case DrawingType.NoteMarker:
                    return new NoteMarkerDataCacheTool();
                case DrawingType.Comment:
                    return new CommentDataCacheTool();
                case DrawingType.AngledLine:
                    return new AngledLineDataCacheTool();
                case DrawingType.SectorsLine:
                    return new SectorLineDataCacheTool();
                case DrawingType.CyclicLines:
                    return new CyclicLinesDataCacheTool();
                case DrawingType.ExtendedLine:
                    return new ExtendedLineDataCacheTool();
                case DrawingType.WaveTracker:
                    return new WaveTrackerDataCacheTool();
                case DrawingType.VIPAnalysis:
                    return new VIPAnalysisDataCacheTool();
                case DrawingType.LineFlat:
                    return new LineFlatDataCacheTool();
                case DrawingType.FiboBar:
                    return new FiboBarDataCacheTool();
                default:
                    // Types that are not named above are resolved by their alternate names. The
                    // result is null if that lookup also fails.
                    return CreateUnderOtherName(toolType);
            }
        }

        /// <summary>
        /// The tools that the chart's Drawings menu, and some tools' own Type, name otherwise than
        /// the cases above; null for a type with no tool.
        /// </summary>
        private static DataCacheTool CreateUnderOtherName(DrawingType toolType)
        {
            // Several alternate names map to the same tool class as a case in Create, for example
            // TrendLine and TrendSegment both give a plain LineDataCacheTool.
            switch (toolType)
            {
                case DrawingType.TrendLine:
                case DrawingType.TrendSegment:
                    return new LineDataCacheTool();
                case DrawingType.RayLine:
                    // This is the only case that changes a default after construction: RayLine is
                    // a LineDataCacheTool whose RayType starts as RightRay instead of the NoRay
                    // that InitBlock sets.
                    return new LineDataCacheTool { RayType = DrawingRayType.RightRay };
                case DrawingType.HorizontalRayLine:
                    return new HorizontalLineDataCacheTool();
                case DrawingType.ParallelChannel:
                    return new Тулы.HorizontalChannelDataCacheTool();
                case DrawingType.FibonacciRetracement:
                    return new FibonacciRetracementDataCacheTool();
                case DrawingType.FibonacciExtension:
                    return new FibonacciPriceExtensionDataCacheTool();
                case DrawingType.FibonacciArcs:
                    return new FibonacciArcDataCacheTool();
                case DrawingType.FibonacciTimeZones:
                    return new FibonacciTimeZoneDataCacheTool();
                case DrawingType.FibonacciFans:
                    return new FibonacciFansDataCacheTool();
                case DrawingType.FibonacciChannel:
                    return new FibonacciPhiChannelDataCacheTool();
                case DrawingType.GartleyPattern:
                case DrawingType.Butterfly:
                    return new ButterflyGartleyDataCacheTool();
                case DrawingType.LinearRegressionChannel:
                case DrawingType.StandardDeviationChannel:
                    return new RegressionChanelDataCacheTool();
                case DrawingType.GannBox:
                    return new GannBoxDataCacheTool();
                case DrawingType.TrendByAngle:
                    return new LineAngleDataCacheTool();
                case DrawingType.ElliottWave:
                    return new ElliottWave12345DataCacheTool();
                case DrawingType.ElliottWaveCorrection:
                    return new ElliottWaveABCDataCacheTool();
                case DrawingType.Abcd:
                    return new ABCPatternDataCacheTool();
                case DrawingType.Head_Shoulders:
                    return new HeadnShouldersDataCacheTool();
                case DrawingType.XABCD:
                case DrawingType.XABCD_m_Pattern:
                    return new XABCD_m_PatternDataCacheTool();
                default:
                    // Unmapped types give null, and callers of Create receive that null unchanged.
                    return null;
            }
        }

        /// <summary>
        /// Order matters here. The pens must exist before ThemeChanged and Width write into them,
        /// and Width runs after the pens so it can size PenHalo and the hit-test area.
        /// </summary>
        protected virtual void InitBlock()
        {
            this.HitTestSize = 0;
            // Each pen starts with Color.Empty. The Color and Width setters only change properties
            // on these existing pens and never replace them.
            this.PenGeneral = new Pen(Color.Empty);
            this.Pen = new Pen(Color.Empty);
            this.PenRay = new Pen(Color.Empty);
            this.PenHighlight = new Pen(Color.Empty);
            // ThemeChanged assigns PenHalo.Color directly, outside any try block, so PenHalo must
            // be created before ThemeChanged runs on the next lines.
            this.PenHalo = new Pen(Color.Empty);
            // Round caps and dashes make the wide halo stroke end in rounded shapes instead of
            // square ones.
            this.PenHalo.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
            this.ColorAlpha = 38;
            this.Font = Fonts.TableDefault;
            // This sets Color, FontColor and BilletColor from the current theme, and through their
            // setters builds the pens' colors, the font brushes and the billet brushes.
            this.ThemeChanged(true);
            this.Style = LineStyle.Solid;
            this.StyleRay = LineStyle.Solid;
            // Width 1 gives PenHalo a width of 5 and HitTestSize 5 squared, which is 25.
            this.Width = 1;
            this.RayType = DrawingRayType.NoRay;
            this.SelectionMode = DrawingSelectionMode.All;
            // Localize is an empty hook in this class. It runs after the theme and line defaults
            // are set, so an override can see them.
            this.Localize();
            this.IsBackground = false;
            this.TimeFrameConfig = new TimeFrameConfig();
            this.State = DrawingState.Normal;
        }

        /// <summary>
        /// Overwrites Color with the theme's warning color and resets the text and billet colors. A
        /// call made after settings were loaded therefore replaces the stored line color.
        /// ShadowBrush and DotPen are created anew on each call.
        /// </summary>
        public virtual void ThemeChanged(bool applyToTable)
        {
            this.Color = ThemeManager.Instance.CurrentTheme.WarningColor;
            // Color.Empty has alpha 0, so the halo draws nothing until a caller assigns
            // PenHalo.Color.
            this.PenHalo.Color = Color.Empty;
            this.FontColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            this.BilletColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
            this.ShadowBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            this.DotPen = new Pen(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
        }

        public virtual void Localize()
        {
        }

        public Font Font
        {
            get
            {
                return this.font;
            }
            set
            {
                this.font = value;
            }
        }

        public Pen DotPen
        {
            get
            {
                return this.dotPen;
            }
            private set
            {
                this.dotPen = value;
            }
        }

        public SolidBrush ShadowBrush
        {
            get
            {
                return this.shadowBrush;
            }
            private set
            {
                this.shadowBrush = value;
            }
        }

        /// <summary>
        /// The setter returns early when the value is unchanged, so brushes are rebuilt only on a
        /// real change. The old brushes are disposed after their replacements are assigned, so the
        /// properties never point at a disposed brush. The null checks cover the first assignment,
        /// when no brushes exist yet.
        /// </summary>
        public Color FontColor
        {
            get
            {
                return this.fontColor;
            }
            set
            {
                if (this.fontColor == value)
                {
                    return;
                }
                this.fontColor = value;
                Brush fontBrush = this.FontBrush;
                this.FontBrush = new SolidBrush(this.fontColor);
                fontBrush?.Dispose();
                Brush fontBrushHighlight = this.FontBrushHighlight;
                this.FontBrushHighlight = new SolidBrush(this.FontColorHighlight);
                fontBrushHighlight?.Dispose();
            }
        }

        /// <summary>
        /// Same alpha as fontColor, with each RGB channel moved halfway toward 255 by
        /// GetLighterColor.
        /// </summary>
        private Color FontColorHighlight
        {
            get
            {
                return GetLighterColor(this.fontColor);
            }
        }

        public Brush BilletBrush
        {
            get
            {
                return this.billetBrush;
            }
            private set
            {
                this.billetBrush = value;
            }
        }

        public Brush BilletBrushHighlight
        {
            get
            {
                return this.billetBrushHighlight;
            }
            private set
            {
                this.billetBrushHighlight = value;
            }
        }

        /// <summary>
        /// An empty color gives two transparent brushes. Any other color gives a normal brush with
        /// alpha forced to 127, whatever the source alpha was, and a highlight brush with the
        /// color's own alpha.
        /// </summary>
        public Color BilletColor
        {
            get
            {
                return this.billetColor;
            }
            set
            {
                this.billetColor = value;
                if (BilletColor.IsEmpty)
                {
                    this.BilletBrush = new SolidBrush(Color.Transparent);
                    this.BilletBrushHighlight = new SolidBrush(Color.Transparent);
                    return;
                }
                this.BilletBrush = new SolidBrush(Color.FromArgb(127, this.billetColor));
                this.BilletBrushHighlight = new SolidBrush(this.billetColor);
            }
        }

        public Brush FontBrush
        {
            get
            {
                return this.fontBrush;
            }
            private set
            {
                this.fontBrush = value;
            }
        }

        public Brush FontBrushHighlight
        {
            get
            {
                return this.fontBrushHighlight;
            }
            private set
            {
                this.fontBrushHighlight = value;
            }
        }

        /// <summary>
        /// Rebuilds Pen, PenHighlight, PenRay and PenGeneral from the new color. PenHalo is not
        /// touched and keeps its own color.
        /// </summary>
        public virtual Color Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
                this.UpdatePen();
                this.UpdatePenHighlight();
                this.UpdatePenRay();
                this.UpdatePenGeneral();
            }
        }

        private Color ColorHighlight
        {
            get
            {
                return GetLighterColor(this.color);
            }
        }

        /// <summary>
        /// Pushes the width into all four line pens. It then sets PenHalo to width plus 4 and
        /// HitTestSize to that value squared, for example width 2 gives a halo of 6 and a hit-test
        /// size of 36. Any exception is caught here, and the steps after the failing one are
        /// skipped.
        /// </summary>
        public virtual int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                try
                {
                    this.width = value;
                    this.UpdatePen();
                    this.UpdatePenRay();
                    this.UpdatePenHighlight();
                    this.UpdatePenGeneral();
                    this.PenHalo.Width = (float)(this.width + 4);
                    this.UpdateHitTestSize();
                }
                catch (Exception _)
                {
                }
            }
        }

        /// <summary>
        /// Only Pen and PenHighlight use this style. PenRay follows StyleRay, and PenGeneral is
        /// always solid.
        /// </summary>
        public virtual LineStyle Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
                this.UpdatePen();
                this.UpdatePenHighlight();
            }
        }

        /// <summary>
        /// Affects only PenRay. Color and Width still update PenRay as well.
        /// </summary>
        protected virtual LineStyle StyleRay
        {
            get
            {
                return this.styleRay;
            }
            set
            {
                this.styleRay = value;
                this.UpdatePenRay();
            }
        }

        public Pen PenGeneral
        {
            get
            {
                return penGeneral;
            }
            private set
            {
                this.penGeneral = value;
            }
        }

        public Pen Pen
        {
            get
            {
                return pen;
            }
            private set
            {
                this.pen = value;
            }
        }

        public Pen PenRay
        {
            get
            {
                return penRay;
            }
            private set
            {
                this.penRay = value;
            }
        }

        public Pen PenHighlight
        {
            get
            {
                return penHighlight;
            }
            private set
            {
                this.penHighlight = value;
            }
        }

        public Pen PenHalo
        {
            get
            {
                return penHalo;
            }
            private set
            {
                this.penHalo = value;
            }
        }

        /// <summary>
        /// Id is derived from the number here, as StringTable.IdPrefix() followed by the number.
        /// Setting IdNumber is how the Settings setter and Clone change Id.
        /// </summary>
        public int IdNumber
        {
            get
            {
                return this.idNumber;
            }
            set
            {
                this.idNumber = value;
                this.Id = StringTable.IdPrefix() + this.idNumber.ToString();
            }
        }

        /// <summary>
        /// The display name comes from the abstract Type, so it cannot be set per instance.
        /// </summary>
        public string Name
        {
            get
            {
                return this.Type.GetDescription();
            }
        }

        public int WinNum
        {
            get
            {
                return this.winNum;
            }
            set
            {
                this.winNum = value;
            }
        }

        public bool IsBackground
        {
            get
            {
                return this.isBackground;
            }
            set
            {
                this.isBackground = value;
            }
        }

        public TimeFrameConfig TimeFrameConfig
        {
            get
            {
                return this.timeFrameConfig;
            }
            private set
            {
                this.timeFrameConfig = value;
            }
        }

        public Symbol Symbol
        {
            get
            {
                return this.symbol;
            }
            set
            {
                this.symbol = value;
            }
        }

        /// <summary>
        /// Counts only the user-placed anchors. For example, 5 rows with AdditionalPointsCount 2
        /// give 3, and GetPoint and SetPoint then accept indexes 0 to 2 only.
        /// </summary>
        public int PointLevel
        {
            get
            {
                return this.Points.Length - this.AdditionalPointsCount;
            }
        }

        public double[][] Points
        {
            get
            {
                return this.points;
            }
            set
            {
                this.points = value;
            }
        }

        /// <summary>
        /// The default is the current array length, so a tool without an override allows only as
        /// many points as it already has.
        /// </summary>
        public virtual int MaxPointsCount
        {
            get
            {
                return this.Points.Length;
            }
        }

        public virtual int MinPointsCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// In this base class the count is 0, so PointLevel equals Points.Length.
        /// </summary>
        public virtual int AdditionalPointsCount
        {
            get
            {
                return 0;
            }
        }

        public int PointsInitialized
        {
            get
            {
                return pointsInitialized;
            }
            set
            {
                this.pointsInitialized = value;
            }
        }

        public int HitTestSize
        {
            get
            {
                return hitTestSize;
            }
            private set
            {
                this.hitTestSize = value;
            }
        }

        protected bool AllowIsBackgroundProperty
        {
            get
            {
                return allowIsBackgroundProperty;
            }
            set
            {
                this.allowIsBackgroundProperty = value;
            }
        }

        public virtual bool SupportGlobalAvailability
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A flag that SetPoint and the Settings setter set whenever the anchor points may have
        /// changed.
        /// </summary>
        public bool ForceUpdateAdditionalPoints
        {
            get
            {
                return forceUpdateAdditionalPoints;
            }
            set
            {
                this.forceUpdateAdditionalPoints = value;
            }
        }

        public virtual bool IsSavingAllowed
        {
            get
            {
                return true;
            }
        }

        public DrawingBilletPosition BilletPosition
        {
            get
            {
                return billetPosition;
            }
            protected set
            {
                this.billetPosition = value;
            }
        }

        /// <summary>
        /// Local sends GetRelatedCollection to the chart's own Drawings. Any other value sends it
        /// to CompositeToolsCache.GlobalCache.
        /// </summary>
        public DrawingAvailability Availability
        {
            get
            {
                return availability;
            }
            internal set
            {
                this.availability = value;
            }
        }

        public DrawingRayType RayType
        {
            get
            {
                return rayType;
            }
            protected set
            {
                this.rayType = value;
            }
        }

        public DrawingSelectionMode SelectionMode
        {
            get
            {
                return selectionMode;
            }
            protected set
            {
                this.selectionMode = value;
            }
        }

        /// <summary>
        /// There is no public or protected setter, so only the constructor and the Settings setter
        /// change this.
        /// </summary>
        public DrawingCreationMode CreationMode
        {
            get
            {
                return creationMode;
            }
            private set
            {
                this.creationMode = value;
            }
        }

        public DrawingCreationType DrawingCreationType
        {
            get
            {
                return drawingCreationType;
            }
            protected set
            {
                this.drawingCreationType = value;
            }
        }

        /// <summary>
        /// Replaces the whole array with `level` zeroed [ticks, price] pairs, discarding any
        /// previous points. A negative level makes the array allocation throw OverflowException.
        /// </summary>
        protected void InitPoints(int level)
        {
            this.Points = new double[level][];
            for (int i = 0; i < this.Points.Length; i = i + 1)
            {
                this.Points[i] = new double[2];
            }
        }

        /// <summary>
        /// Grows the array while keeping the existing pairs, each copied into a new row, and
        /// appends zeroed pairs. For example, 3 points with count 2 gives 5 rows, the last two
        /// holding [0, 0]. A count of zero or less changes nothing.
        /// </summary>
        public void AddMorePoints(int count)
        {
            if (count <= 0)
            {
                return;
            }
            double[][] newPoints = new double[this.Points.Length + count][];
            for (int i = 0; i < this.Points.Length; i = i + 1)
            {
                newPoints[i] = new double[] { this.Points[i][0], this.Points[i][1] };
            }
            for (int i = this.Points.Length; i < this.Points.Length + count; i = i + 1)
            {
                newPoints[i] = new double[2];
            }
            this.Points = newPoints;
        }

        /// <summary>
        /// Keeps the first Length minus count pairs, each copied into a new row, for example 5 rows
        /// minus 2 leaves rows 0 to 2. A count of zero or less is ignored. A count larger than
        /// Length gives a negative array size, which throws OverflowException.
        /// </summary>
        public void RemoveLastPoints(int count)
        {
            if (count <= 0)
            {
                return;
            }
            double[][] newPoints = new double[this.Points.Length - count][];
            for (int i = 0; i < newPoints.Length; i = i + 1)
            {
                newPoints[i] = new double[] { this.Points[i][0], this.Points[i][1] };
            }
            this.Points = newPoints;
        }

        /// <summary>
        /// Each row is cloned, so writing to the returned arrays does not change this tool's
        /// points.
        /// </summary>
        public double[][] CopyPoints()
        {
            double[][] pointsCopy = new double[this.Points.Length][];
            for (int i = 0; i < this.Points.Length; i = i + 1)
            {
                pointsCopy[i] = (double[])this.Points[i].Clone();
            }
            return pointsCopy;
        }

        public virtual void OnRemoved()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Pen takes the user's color, width and Style, with the style applied through
        /// Utils.ProcessPen. Exceptions are caught, so the pen keeps whatever was set before a
        /// failing step.
        /// </summary>
        private void UpdatePen()
        {
            try
            {
                this.Pen.Color = this.color;
                this.Pen.Width = (float)this.width;
                Utils.ProcessPen(this.Pen, this.style);
            }
            catch (Exception _)
            {
            }
        }

        /// <summary>
        /// The halo width is squared and truncated to int, for example a halo of 5 gives 25.
        /// </summary>
        private void UpdateHitTestSize()
        {
            this.HitTestSize = (int)Math.Pow(this.PenHalo.Width, 2.0);
        }

        /// <summary>
        /// Same color and width as Pen, but the style is always Solid, whatever Style is set to.
        /// </summary>
        private void UpdatePenGeneral()
        {
            try
            {
                this.PenGeneral.Color = this.color;
                this.PenGeneral.Width = (float)this.width;
                Utils.ProcessPen(this.PenGeneral, LineStyle.Solid);
            }
            catch (Exception _)
            {
            }
        }

        /// <summary>
        /// Uses StyleRay instead of Style, so rays can be dashed independently of the main line.
        /// </summary>
        private void UpdatePenRay()
        {
            try
            {
                this.PenRay.Color = this.color;
                this.PenRay.Width = (float)this.width;
                Utils.ProcessPen(this.PenRay, this.styleRay);
            }
            catch (Exception _)
            {
            }
        }

        /// <summary>
        /// Uses the lighter ColorHighlight with the same width and Style as Pen.
        /// </summary>
        private void UpdatePenHighlight()
        {
            try
            {
                this.PenHighlight.Color = this.ColorHighlight;
                this.PenHighlight.Width = (float)this.width;
                Utils.ProcessPen(this.PenHighlight, this.style);
            }
            catch (Exception _)
            {
            }
        }

        /// <summary>
        /// Adjusts an existing ray type using the optional backward and forward boolean settings.
        /// The backward key adds or removes the left ray, and the forward key adds or removes the
        /// right ray. A key that is absent leaves its side unchanged.
        /// </summary>
        protected static DrawingRayType GetRayType(IList<SettingItem> settings, DrawingRayType rayType)
        {
            Dictionary<string, SettingItem> settingsHolder = new SettingsHolder(settings);
            if (settingsHolder.TryGetValue(StringTable.BackwardRayKey(), out SettingItem backwardItem))
            {
                if ((bool)backwardItem.Value)
                {
                    // Backward set to true adds the left side: NoRay becomes LeftRay and RightRay
                    // becomes DoubleRay. LeftRay and DoubleRay stay as they are.
                    rayType = rayType == DrawingRayType.NoRay ? DrawingRayType.LeftRay : rayType == DrawingRayType.RightRay ? DrawingRayType.DoubleRay : rayType;
                }
                else
                {
                    // Backward set to false removes the left side: DoubleRay becomes RightRay and
                    // LeftRay becomes NoRay.
                    rayType = rayType == DrawingRayType.DoubleRay ? DrawingRayType.RightRay : rayType == DrawingRayType.LeftRay ? DrawingRayType.NoRay : rayType;
                }
            }
            // Forward is applied after backward. For example, NoRay with both keys true becomes
            // LeftRay and then DoubleRay.
            if (settingsHolder.TryGetValue(StringTable.ForwardRayKey(), out SettingItem forwardItem))
            {
                if ((bool)forwardItem.Value)
                {
                    rayType = rayType == DrawingRayType.NoRay ? DrawingRayType.RightRay : rayType == DrawingRayType.LeftRay ? DrawingRayType.DoubleRay : rayType;
                }
                else
                {
                    rayType = rayType == DrawingRayType.DoubleRay ? DrawingRayType.LeftRay : rayType == DrawingRayType.RightRay ? DrawingRayType.NoRay : rayType;
                }
            }
            return rayType;
        }

        /// <summary>
        /// Moves each RGB channel halfway toward 255 and keeps alpha. For example, R=100 gives
        /// (255-100)*0.5+100 = 177.5, which is truncated to 177, and R=255 stays 255.
        /// </summary>
        protected static Color GetLighterColor(Color srcColor)
        {
            float red = (255f - (float)srcColor.R) * 0.5f + (float)srcColor.R;
            float green = (255f - (float)srcColor.G) * 0.5f + (float)srcColor.G;
            float blue = (255f - (float)srcColor.B) * 0.5f + (float)srcColor.B;
            return Color.FromArgb((int)srcColor.A, (int)red, (int)green, (int)blue);
        }

        /// <summary>
        /// The Availability value chooses between the chart's own drawing collection and the shared
        /// global cache.
        /// </summary>
        public IChartDrawingsCollection GetRelatedCollection(Chart chart)
        {
            return this.Availability == DrawingAvailability.Local ? chart.Drawings : CompositeToolsCache.GlobalCache;
        }

        /// <summary>
        /// Builds a blank tool of the same Type through Create, then copies this tool's state into
        /// it through the Settings round trip.
        /// </summary>
        public object Clone()
        {
            DataCacheTool dataCacheTool = DataCacheTool.Create(this.Type);
            // The fresh instance's IdNumber is kept here because applying this tool's Settings
            // also applies this tool's Id. Restoring it afterwards gives the clone its own id
            // instead of the source's.
            int idNumber = dataCacheTool.IdNumber;
            dataCacheTool.Settings = this.Settings;
            dataCacheTool.IdNumber = idNumber;
            // PointsInitialized is also copied directly, in addition to the value that came
            // through the Settings round trip.
            dataCacheTool.PointsInitialized = this.PointsInitialized;
            return dataCacheTool;
        }

        /// <summary>
        /// Hidden items carry the id, type, modes, window and point bookkeeping so the setter can
        /// restore them. The visible items are the background flag, the creating state and the line
        /// options.
        /// </summary>
        public virtual IList<SettingItem> Settings
        {
            get
            {
                List<SettingItem> settings = new List<SettingItem>
        {
            new SettingItemInteger(StringTable.IdKey(), this.IdNumber)
            {
                VisibilityMode = VisibilityMode.Hidden
            },
            new SettingItemInteger(StringTable.TypeKey(), (int)this.Type)
            {
                VisibilityMode = VisibilityMode.Hidden
            },
            new SettingItemInteger(StringTable.CreationModeKey(), (int)this.CreationMode)
            {
                VisibilityMode = VisibilityMode.Hidden
            },
            new SettingItemInteger(StringTable.StateKey(), (int)this.State)
            {
                VisibilityMode = VisibilityMode.Hidden
            },
            new SettingItemInteger(StringTable.WinNumKey(), this.WinNum)
            {
                VisibilityMode = VisibilityMode.Hidden
            },
            new SettingItemInteger(StringTable.AvailabilityKey(), (int)this.Availability)
            {
                VisibilityMode = VisibilityMode.Hidden
            },
            new SettingItemBoolean(StringTable.IsBackgroundKey(), this.IsBackground, 0)
            {
                Text = loc._(StringTable.IsBackgroundText(), null, StringTable.DrawingsLocalizationGroup()),
                VisibilityMode = (this.AllowIsBackgroundProperty ? VisibilityMode.Visible : VisibilityMode.Hidden),
                SortIndex = 1
            },
            new SettingItemBoolean(StringTable.CreatingStateKey(), this.State == DrawingState.Creating, 2)
            {
                Text = loc._(StringTable.CreatingStateText(), null, StringTable.DrawingsLocalizationGroup())
            },
            new SettingItemLineOptions(StringTable.LineOptionsKey(), new LineOptions
            {
                Color = this.color,
                LineStyle = this.style,
                Width = this.width,
                WithCheckBox = false
            }, 30)
            {
                Text = loc._(StringTable.LineOptionsKey(), null, StringTable.DrawingsLocalizationGroup())
            }
        };
                // The Points item binds Symbol.FindVariableTick, so both the symbol item and the
                // points item are written only when a Symbol is set.
                if (this.Symbol != null)
                {
                    settings.Add(new SettingItemSymbol(StringTable.SymbolKey(), this.Symbol)
                    {
                        VisibilityMode = VisibilityMode.Hidden
                    });
                    settings.Add(new SettingitemPoints(StringTable.PointsKey(), this.Points, 0)
                    {
                        SeparatorGroup = new SettingItemSeparatorGroup(StringTable.PointsGroup(), 999),
                        PointsInitialized = this.PointsInitialized,
                        FindVariableTick = new Func<double, VariableTick>(this.Symbol.FindVariableTick)
                    });
                }
                // The point count and PointsInitialized are always saved, so the setter can size
                // the array even when no Points item was written.
                settings.Add(new SettingItemInteger(StringTable.PointsCountKey(), this.Points.Length)
                {
                    VisibilityMode = VisibilityMode.Hidden
                });
                settings.Add(new SettingItemInteger(StringTable.PointsInitializedKey(), this.PointsInitialized)
                {
                    VisibilityMode = VisibilityMode.Hidden
                });
                // A Clone of the config is stored, not the tool's own instance.
                settings.Add(new SettingItemTimeFrameConfig(StringTable.TimeFrameConfigKey(), (TimeFrameConfig)this.TimeFrameConfig.Clone(), 0)
                {
                    SeparatorGroup = new SettingItemSeparatorGroup(string.Empty, 1000)
                });
                return settings;
            }
            // Each key is optional, and a missing key leaves its property unchanged. Line options
            // go through the public setters, so the pens are rebuilt as they are read.
            set
            {
                Dictionary<string, SettingItem> settingsHolder = new SettingsHolder(value);
                if (settingsHolder.TryGetValue(StringTable.IdKey(), out SettingItem idItem))
                {
                    this.IdNumber = (int)idItem.Value;
                }
                if (settingsHolder.TryGetValue(StringTable.IsBackgroundKey(), out SettingItem isBackground))
                {
                    this.IsBackground = (bool)isBackground.Value;
                }
                if (settingsHolder.TryGetValue(StringTable.CreatingStateKey(), out SettingItem stateItem))
                {
                    // The boolean creating-state item maps to Creating or Normal. A StateKey item
                    // read later overrides it, because it is applied afterwards.
                    this.State = (bool)stateItem.Value ? DrawingState.Creating : DrawingState.Normal;
                }
                if (settingsHolder.TryGetValue(StringTable.LineOptionsKey(), out SettingItem lineStyle))
                {
                    var settingsValue = (LineOptions)lineStyle.Value;
                    this.Color = settingsValue.Color;
                    this.Style = settingsValue.LineStyle;
                    this.Width = settingsValue.Width;
                }
                if (settingsHolder.TryGetValue(StringTable.CreationModeKey(), out SettingItem creationModeItem))
                {
                    this.CreationMode = (DrawingCreationMode)creationModeItem.Value;
                }
                if (settingsHolder.TryGetValue(StringTable.StateKey(), out SettingItem drawingStateItem))
                {
                    this.State = (DrawingState)drawingStateItem.Value;
                }
                if (settingsHolder.TryGetValue(StringTable.WinNumKey(), out SettingItem winNum))
                {
                    this.WinNum = (int)winNum.Value;
                }
                if (settingsHolder.TryGetValue(StringTable.AvailabilityKey(), out SettingItem availability))
                {
                    this.Availability = (DrawingAvailability)(int)availability.Value;
                }
                if (settingsHolder.TryGetValue(StringTable.SymbolKey(), out SettingItem symbolItem))
                {
                    this.Symbol = (Symbol)symbolItem.Value;
                }
                if (settingsHolder.TryGetValue(StringTable.PointsCountKey(), out SettingItem pointsCountItem))
                {
                    // InitPoints first sizes the array with zeroed pairs. If a Points item
                    // follows, it replaces that array, and without a Points item the tool ends
                    // with the right count of [0, 0] pairs.
                    this.InitPoints((int)pointsCountItem.Value);
                }
                if (settingsHolder.TryGetValue(StringTable.PointsKey(), out SettingItem pointsItem))
                {
                    // The points array is taken from the value of GetCopy() rather than from the
                    // item's own Value.
                    this.Points = (double[][])pointsItem.GetCopy().Value;
                }
                if (settingsHolder.TryGetValue(StringTable.PointsInitializedKey(), out SettingItem pointsInitializedItem))
                {
                    this.PointsInitialized = (int)pointsInitializedItem.Value;
                }
                if (settingsHolder.TryGetValue(StringTable.TimeFrameConfigKey(), out SettingItem timeFrameConfigItem))
                {
                    // The stored config object is assigned as given, not cloned as the getter
                    // does.
                    this.TimeFrameConfig = (TimeFrameConfig)timeFrameConfigItem.Value;
                }
                // Set after every load, whichever keys were present.
                this.ForceUpdateAdditionalPoints = true;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
            internal set
            {
                this.id = value;
            }
        }

        public DrawingState State
        {
            get
            {
                return state;
            }
            set
            {
                this.state = value;
            }
        }

        private bool moveToBackground;

        public bool MoveToBackground
        {
            get
            {
                return this.moveToBackground;
            }
            set
            {
                this.moveToBackground = value;
            }
        }

        /// <summary>
        /// The index must be below PointLevel. For example, with PointLevel 3, an index of 3 throws
        /// ArgumentException with the current level in the message.
        /// </summary>
        public (DateTime, double) GetPoint(int pointIndex)
        {
            if (this.PointLevel < pointIndex + 1)
            {
                throw new ArgumentException($"{StringTable.PointIndexErrorMessage()}{this.PointLevel}", StringTable.PointIndexParamName());
            }
            double[] point = this.Points[pointIndex];
            // The stored ticks are truncated from double to long before the DateTime is rebuilt.
            return (new DateTime((long)point[0]), point[1]);
        }

        /// <summary>
        /// Uses the same bound as GetPoint. It writes into the existing row in place and flags
        /// ForceUpdateAdditionalPoints.
        /// </summary>
        public void SetPoint(int pointIndex, DateTime time, double price)
        {
            if (this.PointLevel < pointIndex + 1)
            {
                throw new ArgumentException($"{StringTable.PointIndexErrorMessage()}{this.PointLevel}", StringTable.PointIndexParamName());
            }
            double[] point = this.Points[pointIndex];
            point[0] = (double)time.Ticks;
            point[1] = price;
            this.ForceUpdateAdditionalPoints = true;
        }

        public void OnMoveTool(long chartId)
        {
            this.OnMoveToolEvent?.Invoke(this, chartId);
        }

        public void OnUpdateTool()
        {
        }

        public void OnSelectionStateChanged(long chartId, DrawingSelectionState state)
        {
            this.OnSelectionStateChangedEvent?.Invoke(this, chartId, state);
        }

        /// <summary>
        /// Starts from the full Settings and strips the per-instance keys: id, points, symbol,
        /// window, creation and timing data. Type, State, Availability, the background flag and the
        /// line options remain to form a default.
        /// </summary>
        public virtual IList<SettingItem> DefaultSetting
        {
            get
            {
                Dictionary<string, SettingItem> drawingSetting = new SettingsHolder(this.Settings);
                drawingSetting.Remove(StringTable.IdKey());
                drawingSetting.Remove(StringTable.ExcludedDefaultKey());
                drawingSetting.Remove(StringTable.PointsInitializedKey());
                drawingSetting.Remove(StringTable.PointsKey());
                drawingSetting.Remove(StringTable.PointsGroup());
                drawingSetting.Remove(StringTable.SymbolKey());
                drawingSetting.Remove(StringTable.CreatingStateKey());
                drawingSetting.Remove(StringTable.WinNumKey());
                drawingSetting.Remove(StringTable.TimeFrameConfigKey());
                drawingSetting.Remove(StringTable.CreationModeKey());
                drawingSetting.Remove(StringTable.PointsCountKey());
                return drawingSetting.Values.ToList();
            }
        }

        /// <summary>
        /// The template and default operations delegate to the DrawingTemplatesManager singleton
        /// and pass this tool.
        /// </summary>
        public void SetAsDefault()
        {
            DrawingTemplatesManager.Instance.SetAsDefault(this);
        }

        public void SaveAsTemplate()
        {
            DrawingTemplatesManager.Instance.SaveAsTemplate(this);
        }

        public IChartObjectTemplate[] AvailableTemplates
        {
            get
            {
                return DrawingTemplatesManager.Instance.GetTemplates(this.Type);
            }
        }

        public void ApplyTemplate(IChartObjectTemplate template)
        {
            DrawingTemplatesManager.Instance.ApplyTemplate(template, this);
        }

        /// <summary>
        /// Rename and remove are reached through the singleton cast to TemplatesManager.
        /// </summary>
        public void RenameTemplate(IChartObjectTemplate template)
        {
            ((TemplatesManager)DrawingTemplatesManager.Instance).RenameTemplate(template);
        }

        public void RemoveTemplate(IChartObjectTemplate template)
        {
            ((TemplatesManager)DrawingTemplatesManager.Instance).RemoveTemplate(template);
        }

        public abstract DrawingType Type { get; }
    }
}
