/*
 * Highlights one chart bar chosen by a left click and reports that bar's start and end times to
 * subscribers. A mouse-down inside the window turns the click X into a time, then into a bar
 * index, and stores it in SelectedBarIdx. The setter for SelectedBarIdx reads the bar's tick times
 * from the chart's main series and raises SelectedBarChanged with them as UTC DateTimes. Draw
 * later paints a full-height column at that index, clipped to the window, using the settings
 * brush. The renderer starts hidden, and a click selects a bar only when Visible and
 * AllowBarSelection are both true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.BusinessLayer.Native;

public class EvnorixChartBarSelectorRenderer : ChartBaseRenderer
{
    #region Presentation settings

    /// <summary>
    /// Supplies the brush that fills the selection column in Draw.
    /// </summary>
    public BarSelectorSettings settings;
    #endregion

    public bool AllowBarSelection { get; set; }
    private int _selectedBarIdx = -1;
    public int SelectedBarIdx
    {
        get { return _selectedBarIdx; }
        set
        {
            // Every assignment raises SelectedBarChanged again through UpdateData, even when the
            // index is unchanged.
            _selectedBarIdx = value;
            UpdateData();
        }
    }

    public void UpdateData()
    {
        // Nothing is raised when the chart or its main series is missing, or when no bar is
        // selected (-1).
        var series = _chart?.MainCashItemSeries;
        if (series != null && SelectedBarIdx != -1)
        {
            Int64 barStartTime = 0;
            Int64 barEndTime = 0;

            // The series fills both values with ticks, which are then wrapped as UTC DateTimes.
            series.GetTime(_selectedBarIdx, ref barStartTime, ref barEndTime);

            OnSelectedBarChanged(new DateTime(barStartTime, DateTimeKind.Utc), new DateTime(barEndTime, DateTimeKind.Utc));


        }
    }

    /// <summary> Handle change of selected bar </summary>
    private Action<DateTime, DateTime> _selectedBarChanged;
    public TimeSpan maxBarTimeToSelect;

    public event Action<DateTime, DateTime> SelectedBarChanged
    {
        add
        {
            Action<DateTime, DateTime> prevHandler = _selectedBarChanged;
            Action<DateTime, DateTime> newHandler;
            // Builds the combined delegate from a snapshot and stores it only if the field still
            // holds that snapshot; otherwise it retries with the value that CompareExchange
            // returned.
            do
            {
                newHandler = prevHandler;
                newHandler = (Action<DateTime, DateTime>)Delegate.Combine(newHandler, value);
                prevHandler = System.Threading.Interlocked.CompareExchange(ref _selectedBarChanged, newHandler, prevHandler);
            } while (prevHandler != newHandler);
        }
        remove
        {
            Action<DateTime, DateTime> prevHandler = _selectedBarChanged;
            Action<DateTime, DateTime> newHandler;
            // Uses the same retry loop as add, but with Delegate.Remove.
            do
            {
                newHandler = prevHandler;
                newHandler = (Action<DateTime, DateTime>)Delegate.Remove(newHandler, value);
                prevHandler = System.Threading.Interlocked.CompareExchange(ref _selectedBarChanged, newHandler, prevHandler);
            } while (prevHandler != newHandler);
        }
    }

    private void OnSelectedBarChanged(DateTime barStartTime, DateTime barEndTime)
    {
        _selectedBarChanged?.Invoke(barStartTime, barEndTime);
    }

    private Chart _chart;
    #region Constructor

    /// <summary> Constructor </summary>
    public EvnorixChartBarSelectorRenderer(BarSelectorSettings settings, Chart chart)
    {
        _chart = chart;
        this.settings = settings;
        Visible = false;
        maxBarTimeToSelect = TimeSpan.FromDays(1);
    }
    #endregion

    private static readonly double maxDist = 2.5;
    private static bool GetPoints(IPointsConverter dc, int idx, ChartCashItemSeries cashSeries,
            out double minY, out double maxY)
    {
        // Invalid input returns false with both outputs set to zero.
        if (idx < 0 || cashSeries == null || cashSeries.CashItem==null)
        {
            minY = 0;
            maxY = 0;
            return false;
        }

        ChartCashItemSeriesCacheScreenData data = null;
        // Maps the bar index to the series' base interval index and then searches the cached
        // screen data. Because the loop scans downward and assigns on every match, it ends on the
        // lowest-positioned entry with that index.
        var ind = cashSeries.GetIndex(idx, ChartCashItemSeriesGetIndexType.Exactly);
        for (var i = cashSeries.ChartScreenData.Count - 1; i >= 0; i--)
        {
            if (cashSeries.ChartScreenData[i].BaseIntervalIndex == ind)
                data = cashSeries.ChartScreenData[i];
        }
        if (data == null)
        {
            // Setting -1 here tells a bar with no cached screen data apart from invalid input.
            minY = -1;
            maxY = -1;
            return false;
        }

        var min = data.Low;
        var max = data.High;

        // Screen Y grows downward, so High gives the smaller (top) Y and Low the larger; both are
        // truncated to whole pixels.
        minY = (int)dc.GetScreenY(max);
        maxY = (int)dc.GetScreenY(min);

        return true;
    }

    #region ProcessMouseDown

    /// <summary> Process MouseDown </summary>
    public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
    {
        if (!Visible || !AllowBarSelection || e.Button != NativeMouseButtons.Left
            || e.Window == null || e.Window.CoordinatesConverter == null || !e.Window.ClientRectangle.Contains(e.X, e.Y))
            return base.ProcessMouseMove(e);

        // Click X becomes a time, which becomes a bar index that is narrowed to int.
        var time = e.Window.CoordinatesConverter.GetTime(e.X);
        var barIdx = e.Window.CoordinatesConverter.GetBarIndex(time);
        SelectedBarIdx = (int)barIdx;
        return base.ProcessMouseDown(e);
    }
    #endregion



    #region Draw

    /// <summary> Draw </summary>
    public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
    {
        if (!Visible || SelectedBarIdx == -1)
            return;

        // The direct cast throws if advParams is some other type; a null value draws nothing,
        // because the main series is reached through it.
        var advParamters = (ChartRendererDrawingAdvancedParams)advParams;
        if (advParamters == null)
            return;

        // Clipping keeps the column inside the client area until ResetClip below.
        gr.SetClip(window.ClientRectangle);

        var cashSeries = advParamters.EvnorixChart.MainCashItemSeries;


        DrawSelectionBar(gr, window, _selectedBarIdx, cashSeries, settings.brusSmallSizeSelectionBar);

        gr.ResetClip();
    }
    #endregion

    private void DrawSelectionBar(Graphics gr, ChartWindow window, int idx, ChartCashItemSeries cashSeries, Brush brush)
    {
        if (idx < 0 || cashSeries == null) return;

        var miny = 0d; var maxy = 0d;
        // Bars without screen data are skipped; the Y range itself goes unused, because the column
        // spans the full window height.
        if (!GetPoints(window.PointsConverter, idx, cashSeries, out miny, out maxy)) return;

        int barWidth = 0;
        int venueOffset = 0;
        ChartMainPriceRenderer.ProcessBarWidth(window, out barWidth, out venueOffset, false);
        // The column starts at the bar's screen X and is barWidth plus venueOffset on each side
        // wide; for example, barWidth 7 and venueOffset 1 give 9 pixels.
        var r = new Rectangle((int)window.PointsConverter.GetScreenX(idx), 0,
            barWidth + 2 * venueOffset,
            window.ClientRectangle.Height);
        gr.FillRectangle(brush, r);
    }
}
