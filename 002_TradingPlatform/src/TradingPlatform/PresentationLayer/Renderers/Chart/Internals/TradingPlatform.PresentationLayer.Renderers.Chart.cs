using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Internals;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Internals
{
	/// <summary>
    /// How chart will be scaled - by time, by trades count or by price change of bar.
    /// </summary>
    internal enum BarScalingType
    {
        /// <summary>
        /// None 
        /// </summary>
        [Description("None")]
        None,
        /// <summary>
        /// By time
        /// </summary>
        [Description("By time")]
        ByTime,
        /// <summary>
        /// By trades count
        /// </summary>
        [Description("By trades count")]
        ByTradesCount,
        /// <summary>
        /// By price change
        /// </summary>
        [Description("By price change")]
        ByPriceChange
    }

    /// <summary>
    /// Direction of the movement.
    /// </summary>
    internal enum BarReversalType
    {
        /// <summary>
        /// This bar up and next bar down
        /// </summary>
        UpThenDown,
        /// <summary>
        /// This bar down and next bar up
        /// </summary>
        DownThenUp,
        /// <summary>
        /// Indefinite move (e.g. up then down on this bar)
        /// </summary>
        Indefinite
    }

    /// <summary>
    /// Why gap is occured.
    /// </summary>
    internal enum GapReason
    {
        /// <summary>
        /// Price gap occured because of Demand (buyers paid more for instrument than it was)
        /// </summary>
        Demand,
        /// <summary>
        /// Price gap occured because of Resistance (all orders was excuted)
        /// </summary>
        Resistance,
        /// <summary>
        /// Price gap occured because of Release (buyers can't find needed asking and cancel orders)
        /// </summary>
        Release
    }

    /// <summary>
    /// Gradient type for NinjaMAColoredLine
    /// </summary>
    internal enum GradientType
    {
        /// <summary>
        /// Linear Gradient Color
        /// </summary>
        LinearGradient,
        /// <summary>
        /// Z-bar Linear Gradient Brush
        /// </summary>
        ZBarLinearGradient
    }

    /// <summary>
    /// Direction for NinjaMAColoredLine
    /// </summary>
    internal enum GradientDirection
    {
        /// <summary>
        /// Horizontal Direction
        /// </summary>
        Horizontal,
        /// <summary>
        /// Vertical Direction
        /// </summary>
        Vertical
    }

    /// <summary>
    /// Indicator component that supports following of mouse position
    /// </summary>
    internal enum MouseFollowMode
    {
        /// <summary>
        /// Do not follow mouse
        /// </summary>
        [Description("None")]
        None,
        /// <summary>
        /// Follow mouse by vertical
        /// </summary>
        [Description("Vertical")]
        Vertical,
        /// <summary>
        /// Follow mouse by horizontal
        /// </summary>
        [Description("Horizontal")]
        Horizontal,
        /// <summary>
        /// Follow mouse by both axes
        /// </summary>
        [Description("All")]
        All
    }

    /// <summary>
    /// Get information about the end location of the label.
    /// </summary>
    internal enum LabelEndLocation
    {
        /// <summary>
        /// The label ends at the start.
        /// </summary>
        Start,
        /// <summary>
        /// The label ends in the middle.
        /// </summary>
        Middle,
        /// <summary>
        /// The label ends at the end.
        /// </summary>
        End
    }

    /// <summary>
    /// Direction of the movement.
    /// </summary>
    internal enum PriceReturnDirection
    {
        /// <summary>
        /// This price return to start from up
        /// </summary>
        FromUp,
        /// <summary>
        /// This price return to start from down
        /// </summary>
        FromDown,
        /// <summary>
        /// Indefinite move (e.g. up then down on this price)
        /// </summary>
        Indefinite
    }

    /// <summary>
    /// Represents the state of the page when resizing.
    /// </summary>
    internal enum ChartResizeState
    {
        /// <summary>
        /// Chart was just created. Nothing was changed.
        /// </summary>
        Created,
        /// <summary>
        /// The chart window has been expanded.
        /// </summary>
        Expanded,
        /// <summary>
        /// The chart window has been shrinked.
        /// </summary>
        Shrinked
    }

	/// <summary>
    /// Provides adding autosizing columns ability for chart renderers.
    /// </summary>
    internal interface IAutoSizeColumns
    {
        /// <summary>
        /// Gets boolean, if automatic tuning is enabled.
        /// </summary>
        bool AutoSizeColumns { get; }

        /// <summary>
        /// Resize columns depending on the average value of the rendering columns.
        /// </summary>
        void ApplyColumnSizes();

        /// <summary>
        /// Fit horizontal size of all columns to outer panel horizontal size.
        /// </summary>
        void FitAllColumnsWidth();
    }

    /// <summary>
    /// Type of scaling of the chart.
    /// </summary>
    internal enum PriceScaleType
    {
        /// <summary>
        /// Linear
        /// </summary>
        Linear,
        /// <summary>
        /// Logarithmic scale
        /// </summary>
        Logarithmic
    }

	/// <summary>
    /// Provides color can be used by colorized indicators such as BidAsk and Cluster .
    /// </summary>
    internal interface IColorProvider
    {
        /// <summary>
        /// Color.
        /// </summary>
        Color Color { get; }
    }

    /// <summary>
    /// Provides last trade prices rendering ability for indicators or other instruments which supports this functionality.
    /// </summary>
    internal interface IOrderTypeProvider
    {
        /// <summary>
        /// Current values order type.
        /// </summary>
        OrderType OrderType { get; }
    }

    /// <summary>
    /// Provides history of actions with current zoom on chart window.
    /// </summary>
    internal interface IZoomHistory : IDisposable, ICustomizable
    {
        /// <summary>
        /// Occurs when zoom is processed.
        /// </summary>
        event Action<IZoomHistory> ZoomProcessed;

        /// <summary>
        /// Instantiate last quote for current zoom settings.
        /// </summary>
        void UpdateLast(Last last);

        /// <summary>
        /// Transfers tick history to its initial state.
        /// </summary>
        void Reset();
    }

	/// <summary>
    /// Provides account to be used by chart or order rendering .
    /// </summary>
    internal interface IAccountProvider
    {
        /// <summary>
        /// Account current value.
        /// </summary>
        Account Account { get; set; }
    }

    /// <summary>
    /// Represents the case of a click on an empty place on a chart window.
    /// </summary>
    internal enum EmptyPlaceClickType
    {
        /// <summary>
        /// Click on an empty place on a chart window.
        /// </summary>
        Default,
        /// <summary>
        /// Click on an empty place on a chart window with "Move time interval" setting selected.
        /// </summary>
        MoveTimeInterval,
        /// <summary>
        /// Click on an empty place on a chart window with "Move price interval" setting selected.
        /// </summary>
        MovePriceInterval
    }
    /// <summary>
    /// Sorter for info window. Used to add rows to info window ordered.
    /// </summary>
    internal interface IInfoWindowRowsSorter : IComparer<object>
    {
        /// <summary>
        /// Returns all rows names included into sorter.
        /// </summary>
        IEnumerable<InfoWindowRow> GetAllRows();

        /// <summary>
        /// Helper method before add row at once.
        /// </summary>
        void Add(object o);

        /// <summary>
        /// Checks is row contains in the component.
        /// </summary>
        bool Contains(InfoWindowRow iwRow);

        /// <summary>
        /// If true Position Size row will not collapse when context menu expanded
        /// </summary>
        bool IsContextMenuExpanded { get; set; }
    }

    /// <summary>
    /// Type of moving direction
    /// </summary>
    internal enum MovingDirection
    {
        /// <summary>
        /// Moving from left to right
        /// </summary>
        LeftToRight,
        /// <summary>
        /// Moving from right to left
        /// </summary>
        RightToLeft,
        /// <summary>
        /// Not moving
        /// </summary>
        None
    }

    /// <summary>
    /// Represents type of an extended value displayed on the info window.
    /// </summary>
    internal enum InfoWindowExtendedValueType
    {
        /// <summary>
        /// Price at start of the bar or interval
        /// </summary>
        StartPrice,
        /// <summary>
        /// Price at end of the bar or interval
        /// </summary>
        EndPrice
    }

	/// <summary>
    /// MetaTrader5 Chart Mode
    /// </summary>
    internal enum BarChartMode
    {
        /// <summary>
        /// Only Bar Close will be drawn
        /// </summary>
        BarCloseOnly,
        /// <summary>
        /// Bar OHLC chart mode. 
        /// </summary>
        BarOHLC,
        /// <summary>
        /// Chandelier chart mode
        /// </summary>
        Chandelier
    }

    /// <summary>
    /// Minimized state for some indicators components
    /// </summary>
    internal enum MinimizedState
    {
        /// <summary>
        /// Component is restored
        /// </summary>
        Restored,
        /// <summary>
        /// Component is minimized
        /// </summary>
        Minimized,
        /// <summary>
        /// Component is shortened
        /// </summary>
        Shortened
    }

    /// <summary>
    /// Cursor location in the chart
    /// </summary>
    internal interface ICursorLocationProvider
    {
        /// <summary>
        /// Point current cursor location in the chart
        /// </summary>
        Point CurCursorLocation { get; }
    }

    /// <summary>
    /// Win/Lose Type for NinjaMAColoredLine
    /// </summary>
    internal enum TradeResultType
    {
        /// <summary>
        /// Winning Trade
        /// </summary>
        Win,
        /// <summary>
        /// Losing Trade
        /// </summary>
        Loss,
        /// <summary>
        /// Breakeven Trade
        /// </summary>
        Breakeven
    }

    /// <summary>
    /// Indicator component that supports current symbol tracking.
    /// </summary>
    internal interface IInstrumentHolder
    {
        /// <summary>
        /// Holds the current symbol.
        /// </summary>
        Symbol Instrument { get; set; }
    }

    /// <summary>
    /// Provides mouse on price
    /// </summary>
    internal interface IMouseOnPriceProvider
    {
        /// <summary>
        /// Price where mouse is pointed
        /// </summary>
        double MouseOnPrice { get; }

        /// <summary>
        /// New order rectangle pen
        /// </summary>
        Pen NewOrderRectanglePen { get; }
    }

    /// <summary>
    /// Provides position and side
    /// </summary>
    internal interface IPositionInfoProvider
    {
        /// <summary>
        /// Position price
        /// </summary>
        double PositionPrice { get; }

        /// <summary>
        /// Position side
        /// </summary>
        Side PositionSide { get; }
    }

	/// <summary>
    /// Position has been closed
    /// </summary>
    internal interface IClosablePosition
    {
        /// <summary>
        /// Position was closed
        /// </summary>
        /// <param name="price">Close price</param>
        void Close(double price);
    }

    /// <summary>
    /// Represents enumeration for setting the range of possible resolutions tooltip delay on a chart.
    /// </summary>
    internal enum BarPriceResolution
    {
        /// <summary>
        /// Resolution will be set according to this bar Close price level
        /// </summary>
        [Description("This bar Close")]
        ThisBarClose,
        /// <summary>
        /// Resolution will be set according to this bar Open price level
        /// </summary>
        [Description("This bar Open")]
        ThisBarOpen,
        /// <summary>
        /// Resolution will be set according to this bar High price level
        /// </summary>
        [Description("This bar High")]
        ThisBarHigh,
        /// <summary>
        /// Resolution will be set according to this bar Low price level
        /// </summary>
        [Description("This bar Low")]
        ThisBarLow,
        /// <summary>
        /// Resolution will be set according to next bar Open price level
        /// </summary>
        [Description("New bar Open")]
        NewBarOpen
    }

    /// <summary>
    /// Volume measuring unit of indicator
    /// </summary>
    internal enum VolumeMeasuringUnit
    {
        /// <summary>
        /// Base currency measuring type
        /// </summary>
        BaseCurrency,
        /// <summary>
        /// Lots measuring type
        /// </summary>
        Lots
    }
}
