using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Internals
{
    /// <summary>
    /// Histogram item orientation
    /// </summary>
    internal enum HistogramItemOrientation
    {
        /// <summary>
        /// From up to down
        /// </summary>
        UpToDown,
        /// <summary>
        /// From down to up
        /// </summary>
        DownToUp,
        /// <summary>
        /// Automatic adjustment of orientation
        /// </summary>
        Auto
    }

    /// <summary>
    /// Bar mark drawn on the chart
    /// </summary>
    internal interface IBarMark
    {
        /// <summary>
        /// Show bar mark in short mode
        /// </summary>
        bool ShortMode { get; set; }

        /// <summary>
        /// Show bar mark (abbreviated version) for bar
        /// </summary>
        bool Abbreviate { get; set; }

        /// <summary>
        /// Index of the bar
        /// </summary>
        int BarIndex { get; set; }

        /// <summary>
        /// Bounds of the mark
        /// </summary>
        Rectangle Bounds { get; set; }

        /// <summary>
        /// Mouse is over the mark
        /// </summary>
        bool Hover { get; set; }

        /// <summary>
        /// Draw the mark
        /// </summary>
        void Draw(Graphics graphics, Chart.ChartWindow window, List<BarMarkInfo> drawnMarks);
    }

    /// <summary>
    /// Info window, which must support hover
    /// </summary>
    internal interface IHoverableInfoWindow
    {
        /// <summary>
        /// Mouse position currently tracked by the hoverable info window.
        /// </summary>
        System.Drawing.Point CurrentMousePosition { get; set; }
        /// <summary>
        /// Whether the mouse pointer is inside the info window.
        /// </summary>
        bool IsMouseIn { get; set; }
        /// <summary>
        /// Point of the most recent mouse move seen by the info window.
        /// </summary>
        System.Drawing.Point LastMouseMove { get; set; }
        /// <summary>
        /// Whether the mouse pointer has left the chart area.
        /// </summary>
        bool IsMouseLeaveChart { get; set; }

        /// <summary>
        /// Calculates docking type of the info window
        /// </summary>
        Chart.InfoWindow.InfoWindowDockingType GetDockingType(ref System.Drawing.Rectangle bounds, Chart.InfoWindow.InfoWindowDockingType dockingType, System.Drawing.Rectangle chartBounds, System.Drawing.Rectangle excludedBounds);
    }

    /// <summary>
    /// Drawing tools type
    /// </summary>
    internal enum DrawingToolsPlacement
    {
        /// <summary>
        /// Show on upper panels
        /// </summary>
        Upper,
        /// <summary>
        /// Show on lower panels
        /// </summary>
        Lower
    }

    /// <summary>
    /// Type of displaying times for IndicatorTime
    /// </summary>
    internal enum IndicatorTimeDisplayType
    {
        /// <summary>
        /// Time before start of the current bar
        /// </summary>
        BeforeBarStart,
        /// <summary>
        /// Time before end of the current bar
        /// </summary>
        BeforeBarEnd,
        /// <summary>
        /// Time of bar duration
        /// </summary>
        BarDuration
    }

    /// <summary>
    /// Side of a component on which extra spacing is added.
    /// </summary>
    internal enum ComponentSpacing
    { 
        /// <summary>
        /// To space above component 
        /// </summary>
        Above,
        /// <summary>
        /// To space below component
        /// </summary>
        Below
    }

    /// <summary>
    /// Type of displaying label
    /// </summary>
    internal enum LabelDisplayType
    {
        /// <summary>
        /// Default label display.
        /// </summary>
        Default,
        /// <summary>
        /// Shortened label display.
        /// </summary>
        Short,
        /// <summary>
        /// Full label display.
        /// </summary>
        Full
    }

    /// <summary>
    /// Border type of the label
    /// </summary>
    internal enum LabelBorderType
    {
        /// <summary>
        /// No border
        /// </summary>
        None,
        /// <summary>
        /// Rectangle border
        /// </summary>
        Rectangle,
        /// <summary>
        /// Ellips (circle) border
        /// </summary>
        Ellipse,
        /// <summary>
        /// Custom
        /// </summary>
        Custom,
        /// <summary>
        /// Inner border
        /// </summary>
        Inner,
        /// <summary>
        /// Outer border, the counterpart of Inner.
        /// </summary>
        Outer
    }

    /// <summary>
    /// Components that can save and load drawings
    /// </summary>
    internal interface IDrawingsStorage
    {
        /// <summary>
        /// Save drawings
        /// </summary>
        SettingItem SaveDrawings(IEnumerable<IDrawing> tools);

        /// <summary>
        /// Load drawings
        /// </summary>
        void LoadDrawings(SettingsHolder settingHolder);
    }

    /// <summary>
    /// Type of volume
    /// </summary>
    internal interface ISymbolVolumeTypeHolder
    {
        /// <summary>
        /// Symbol volume type
        /// </summary>
        SymbolVolumeType SymbolVolumeType { get; set; }
    }

    /// <summary>
    /// Volume Anchor Periods
    /// </summary>
    internal enum VolumeAnchorPeriod
    {
        /// <summary>
        /// Full history
        /// </summary>
        [Description("Full history")]
        FullHistory,
        /// <summary>
        /// Daily
        /// </summary>
        [Description("Daily")]
        Daily,
        /// <summary>
        /// Weekly
        /// </summary>
        [Description("Weekly")]
        Weekly,
        /// <summary>
        /// Chart session
        /// </summary>
        [Description("Chart session")]
        ChartSession
    }

    /// <summary>
    /// Enum that contains current render state
    /// </summary>
    internal enum RenderHistoryState
    {
        /// <summary>
        /// Enables when going to the beginning of history and new items added
        /// </summary>
        NewItemsAdded,
        /// <summary>
        /// Enables when end of history
        /// </summary>
        EndOfHistory,
        /// <summary>
        /// Enables when end of history and new bar added
        /// </summary>
        EndOfHistoryNewBar
    }

    /// <summary>
    /// Used to represent indicator with all parameters stored in IndicatorSettingsHolder.
    /// </summary>
    /// <param name="source">Source of data</param>
    /// <param name="indicatorParameters">Collection of input parameters</param>
    internal delegate void IndicatorParametersHandler(IExpressionOperand source, IList<SettingItem> indicatorParameters);

    /// <summary>
    /// Minimized or collapsed state of the chart panel
    /// </summary>
    internal interface IChartPanelState
    {
        /// <summary>
        /// Represents current node state (minimize/collapse)
        /// </summary>
        /// <value>true if minimized, false if collapsed</value> 
        bool State { get; }
    }

    /// <summary>
    /// Provides volume analysis delta of the bars
    /// </summary>
    internal interface IVolumeAnalysisDeltaProvider : IDisposable
    {
        /// <summary>
        /// Return delta by field (take into account current input settings)
        /// </summary>
        double GetDelta(VolumeAnalysisField field, long item_id);

        /// <summary>
        /// Returns normalized delta from 0 to 1 for given id according to current input settings
        /// </summary>
        double GetDeltaRatio(VolumeAnalysisField field, long id);

        /// <summary>
        /// Requset new bars of VA (current timeframe)
        /// </summary>
        void RequestBars(HistoricalData time);

        /// <summary>
        /// Add historical item to VA bars
        /// </summary>
        void AddHistoricalItem(IHistoryItem hItem);
    }

    /// <summary>
    /// Range a value is calculated over: the visible screen or the trading session.
    /// </summary>
    internal enum CalculationPeriod
    {
        /// <summary>
        /// Screen period
        /// </summary>
        Screen,
        /// <summary>
        /// Session period
        /// </summary>
        Session
    }

    /// <summary>
    /// Sets whether a value is shown as an absolute number or as a percent.
    /// </summary>
    internal enum ValueMode
    {
        /// <summary>
        /// The Description text is kept separate from the member name, so renaming the member does
        /// not change this text.
        /// </summary>
        [Description("Absolute")]
        Absolute,
        /// <summary>
        /// The Description text is kept separate from the member name, so renaming the member does
        /// not change this text.
        /// </summary>
        [Description("Percent")]
        Percent
    }

    /// <summary>
    /// Indentifies the direction of the movement.
    /// </summary>
    internal enum MovementDirection
    {
        /// <summary>
        /// Up
        /// </summary>
        Up = 1,
        /// <summary>
        /// Down
        /// </summary>
        Down = -1
    }

    /// <summary>
    /// Type for NinjaMaTrendVolume
    /// </summary>
    internal enum TrendVolumeType
    {
        /// <summary>
        /// Rising(Bullish) Volume
        /// </summary>
        Rising,
        /// <summary>
        /// Falling(Bearish) Volume
        /// </summary>
        Falling
    }

    /// <summary>
    /// Type of Volume Anchor curve items
    /// </summary>
    internal enum VolumeAnchorCurveItemType
    {
        /// <summary>
        /// Not used
        /// </summary>
        NotUsed,
        /// <summary>
        /// Volume Anchor
        /// </summary>
        VolumeAnchor,
        /// <summary>
        /// Precollapse
        /// </summary>
        Precollapse
    }

	/// <summary>
    /// Indicates tools, which had label
    /// </summary>
    internal interface ILabelFonts
    {
        /// <summary>
        /// Font of label
        /// </summary>
        Font LabelFont { get; set; }

        /// <summary>
        /// Font value
        /// </summary>
        Font ValueFont { get; set; }
    }
}
