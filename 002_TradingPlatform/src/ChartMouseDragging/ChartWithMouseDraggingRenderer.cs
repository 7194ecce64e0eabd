/*
 * Draws a measuring rectangle, with a table of statistics below it, while the right mouse button
 * is dragged on a chart that has mouse trading off. Mouse-down records the start point and
 * snapshots the order parameters. Mouse-move updates the current point and flags recalculation.
 * The paint through DrawRectangle recomputes lazily: it converts pixels to time, bar and price and
 * passes one parameter set to every element. The settings getter and setter gather each element's
 * items into one group and rebuild the pens, brushes and visible list. Mouse-up ends the drag and
 * consumes the event when the drag exceeded 5 pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using RectangleInformation;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using VolumeAnalysisInformation;

namespace ChartMouseDragging;

class ChartWithMouseDraggingRenderer : ChartBaseRenderer {
    private readonly IGetOrderParameters getOrderParameters;
    /// <summary>
    /// Snapshot taken at right-button down and cleared at any mouse-up. Its Quantity feeds
    /// quantity-based rows; when it is absent the rows get NaN.
    /// </summary>
    private OrderRequestParameters orderParameters;
    private readonly RectangleInformationSettings informationSettings;
    /// <summary>
    /// All elements in display order, all sharing informationSettings.
    /// </summary>
    private readonly RectangleInformationElement[] elements;
    /// <summary>
    /// Elements whose Visible is set. It is rebuilt in the constructor and when settings are
    /// applied, and drawing uses only this list.
    /// </summary>
    private RectangleInformationElement[] visibleElements;
    /// <summary>
    /// This pen and the brushes below are assigned only by UpdateDrawingTools. That runs on theme
    /// change and when settings are applied, not in the constructor.
    /// </summary>
    private Pen linePen;
    private SolidBrush backgroundBrush;
    private SolidBrush labelsBackgroundBrush;
    private SolidBrush labelsBrush;
    private SolidBrush valuesBrush;
    /// <summary>
    /// True from right-button down until any mouse-up. While it is true, moves are handled here
    /// instead of by the base.
    /// </summary>
    private bool isDragging;
    /// <summary>
    /// Set by moves and by InvalidateInformation. DrawRectangle recomputes only when it is set, so
    /// repaints without movement reuse the last values.
    /// </summary>
    private bool needRecalculate;

    /// <summary>
    /// Координаты точки, в которой была зажата правая кнопка мыши
    /// (зажата здесь, но действует только на графиках, где нет торговли с мыши (тоесть не детекчарт))
    /// </summary>
    public Point MouseDownPosition { get; set; }

    /// <summary>
    /// Текущая координаты.
    /// </summary>
    public Point CurrentMousePosition { get; set; }

    /// <summary>
    /// Цвет линии.
    /// </summary>
    public Color LineColor {
        // Writes into the shared settings. The pen in use changes only after UpdateDrawingTools
        // runs.
        set => informationSettings.LineSettings.Color = value;
    }

    /// <summary>
    /// Стиль линии.
    /// </summary>
    public LineStyle LineStyle {
        set => informationSettings.LineSettings.LineStyle = value;
    }

    /// <summary>
    /// Ширина линии.
    /// </summary>
    public int LineWidth {
        set => informationSettings.LineSettings.Width = value;
    }

    /// <inheritdoc />
    public override bool StoreSettingsManually => true;

    public ChartWithMouseDraggingRenderer(IGetOrderParameters getOrderParameters)
    {
        this.getOrderParameters = getOrderParameters;
        informationSettings = new();
        // This order is the order rows are drawn in, and the order of SortIndex numbers in
        // Settings.
        elements = new RectangleInformationElement[] {
            new CountBarsInformationElement(informationSettings), new BarDurationInformationElement(informationSettings), new PriceRangeInformationElement(informationSettings), new PriceChangeInformationElement(informationSettings), new OffsetInformationElement(informationSettings), new DataRangeInformationElement(informationSettings),
            new AbsoluteChangeInformationElement(informationSettings), new TradesInformationElement(informationSettings), new TotalVolumeInformationElement(informationSettings), new VolumeInformationElement(informationSettings), new BuyVolumeInformationElement(informationSettings), new SellVolumeInformationElement(informationSettings),
            new DeltaInformationElement(informationSettings)
        };
        // Computes the initial visible list; drawing tools are not built here.
        UpdateVisibleElements();
    }

    /// <summary>
    /// Forces a recalculation on the next paint even without mouse movement.
    /// </summary>
    public void InvalidateInformation() => needRecalculate = true;

    /// <summary>
    /// Converts the two mouse points into chart data and updates every element, visible or not,
    /// with the same parameters.
    /// </summary>
    private void RecalculateInformation(Chart chart)
    {
        try {
            ChartCashItemSeries series = chart?.MainCashItemSeries;
            ChartWindow MainChartWindow = chart?.MainWindow;

            if (series == null || MainChartWindow == null)
                return;

            // Pixel X converts to a time tick, then FindIntervalExactly maps that tick to a bar
            // index. The casts truncate the returned values.
            long firstTimeTick = (long)MainChartWindow.PointsConverter.GetDataX(MouseDownPosition.X);
            long secondTimeTick = (long)MainChartWindow.PointsConverter.GetDataX(CurrentMousePosition.X);
            int firstIndex = (int)series.FindIntervalExactly(firstTimeTick);
            int secondIndex = (int)series.FindIntervalExactly(secondTimeTick);

            double firstPrice = MainChartWindow.PointsConverter.GetDataY(MouseDownPosition.Y);
            double secondPrice = MainChartWindow.PointsConverter.GetDataY(CurrentMousePosition.Y);
            // GetDataY returns values on the axis scale. For relative and log series they are
            // reverted to real prices before rounding, and other data types pass through
            // unchanged.
            switch (series.settings.DataType) {
                case ChartCashItemSeriesDataType.Relative:
                    firstPrice = series.settings.relativeDataConverter.Revert(firstPrice);
                    secondPrice = series.settings.relativeDataConverter.Revert(secondPrice);
                    break;
                case ChartCashItemSeriesDataType.Log:
                    firstPrice = series.settings.logDataConverter.Revert(firstPrice);
                    secondPrice = series.settings.logDataConverter.Revert(secondPrice);
                    break;
            }

            // Both prices snap to the current tick size. The delta is rounded again because the
            // difference of two rounded doubles can carry floating-point residue.
            var tickSize = chart.Model.CurrentSymbolTickSize;
            firstPrice = chart.Model.Symbol.RoundPriceToTickSize(firstPrice, tickSize);
            secondPrice = chart.Model.Symbol.RoundPriceToTickSize(secondPrice, tickSize);
            var priceDelta = chart.Model.Symbol.RoundPriceToTickSize(secondPrice - firstPrice, tickSize);

            // Quantity is NaN when no order parameters were captured, and elements test for that
            // with double.IsNaN.
            RectangleInformationParams parameters = new RectangleInformationParams {
                Symbol = chart.Model.Symbol,
                TickSize = tickSize,
                Bars = new(firstIndex, secondIndex),
                TimeTicks = new(firstTimeTick, secondTimeTick),
                Prices = new(firstPrice, secondPrice),
                PriceDelta = priceDelta,
                Series = series,
                Quantity = orderParameters?.Quantity ?? double.NaN,
                ValueFormatter = chart.FormattedValueProvider,
            };

            // Each element updates inside its own try, so one failure is logged and the remaining
            // elements still update.
            foreach (var element in elements) {
                try { element.Update(parameters); }
                catch (Exception ex) { Core.Instance.Loggers.Log(ex); }
            }
        }
        catch (Exception ex) {
            // A failure during the conversion steps is logged and leaves all elements with their
            // previous values.
            Core.Instance.Loggers.Log(ex);
        }
    }

    /// <inheritdoc />
    public override void Draw(Graphics gr, ChartWindow ww, ChartWindowsContainerBase windowsContainer, object advParams = null)
    {
        // Nothing is drawn without chart render parameters.
        var renderParams = advParams as ChartRendererDrawingAdvancedParams;
        if (renderParams == null)
            return;

        var currentChart = renderParams.EvnorixChart;
        // The rectangle needs the right button held, mouse trading off, a recorded mouse-down
        // point and a symbol.
        if (currentChart != null && currentChart.MouseRightButtonPressed && !currentChart.MouseTradingEnabled) {
            if (MouseDownPosition != Point.Empty && renderParams.Symbol != null) {
                // The pointer must also have moved more than 5 pixels on either axis. For example,
                // from (100,100) to (104,103) draws nothing, while to (106,100) draws.
                if (Math.Abs(MouseDownPosition.X - CurrentMousePosition.X) > 5 || Math.Abs(MouseDownPosition.Y - CurrentMousePosition.Y) > 5) {
                    if (isDragging)
                        DrawRectangle(gr, renderParams, ww);
                }
            }
        }
    }

    /// <summary>
    /// Нарисовать прямоугольник.
    /// </summary>
    /// <param name="g">Графический контекст.</param>
    /// <param name="info">Дополнительные параметры рендеринга.</param>
    /// <param name="ww">Окно графика.</param>
    public void DrawRectangle(Graphics g, ChartRendererDrawingAdvancedParams info, ChartWindow ww)
    {
        // This early return also keeps Aggregate below from running on an empty array.
        if (visibleElements == null || visibleElements.Length == 0)
            return;

        if (MouseDownPosition == CurrentMousePosition)
            return;

        ChartCashItemSeries Series = info.MainPriceRenderer.Series as ChartCashItemSeries;
        // Drawing goes ahead if the down point lies in this window. Otherwise it needs the current
        // point inside and a main series present.
        if (!ww.ClientRectangle.Contains(MouseDownPosition)) {
            if (!ww.ClientRectangle.Contains(CurrentMousePosition) || Series == null)
                return;
        }

        // Recalculating here instead of on each move means several moves between paints cost one
        // recalculation.
        if (needRecalculate) {
            needRecalculate = false;
            RecalculateInformation(info.EvnorixChart);
        }

        // Clipping keeps the rectangle and the table inside this window, and the clip is reset at
        // the end.
        g.SetClip(ww.ClientRectangle);

        g.SmoothingMode = SmoothingMode.AntiAlias;
        // Orders the corners so width and height are non-negative in any drag direction. For
        // example, down (200,50) and current (120,90) give X 120, Y 50, width 80 and height 40.
        Rectangle rectangle = new(Math.Min(MouseDownPosition.X, CurrentMousePosition.X),
        Math.Min(MouseDownPosition.Y, CurrentMousePosition.Y),
        Math.Abs(MouseDownPosition.X - CurrentMousePosition.X),
        Math.Abs(MouseDownPosition.Y - CurrentMousePosition.Y));
        // An empty background color means no fill.
        if (!informationSettings.BackgroundColor.IsEmpty)
            g.FillRectangle(backgroundBrush, rectangle);
        g.DrawLine(linePen, MouseDownPosition, CurrentMousePosition);

        // The label column is measured from the element with the most label characters, and the
        // value column from the one with the most value characters. Choosing by character count
        // avoids measuring every row.
        var heights = visibleElements
            .Aggregate((prev, curr) => prev.LabelLength > curr.LabelLength ? prev : curr)
            ?.MeasureLabel(g);
        var widths = visibleElements
            .Aggregate((prev, curr) => prev.ValueLength > curr.ValueLength ? prev : curr)
            ?.MeasureValue(g);

        if (heights == null
            || widths == null)
            return;

        // The table width is label width plus 5 pixels of left padding plus value width. Row
        // height is the taller of the two measurements, and there is one row per visible element.
        var w = (int)heights.Value.Width + 5 + (int)widths.Value.Width;
        var h = (int)Math.Max(heights.Value.Height, widths.Value.Height);
        var текущаяВысота = visibleElements.Length * h;
        // The table starts 5 pixels below the rectangle and shifts up or left just enough to fit
        // the client area. For example, a table bottom of 420 against a client bottom of 400 moves
        // it up by 20.
        var hintRectangle = new Rectangle(rectangle.Left, rectangle.Bottom + 5, w, текущаяВысота);
        if (hintRectangle.Bottom > ww.ClientRectangle.Bottom)
            hintRectangle.Y -= hintRectangle.Bottom - ww.ClientRectangle.Bottom;
        if (hintRectangle.Right > ww.ClientRectangle.Right)
            hintRectangle.X -= hintRectangle.Right - ww.ClientRectangle.Right;

        // Labels start 5 pixels in, and values start right after the widest label.
        var labelX = hintRectangle.X + 5;
        var valueX = labelX + (int)heights.Value.Width;
        var hintRectangleY = hintRectangle.Y;

        if (!informationSettings.LabelsBackgroundColor.IsEmpty)
            g.FillRectangle(labelsBackgroundBrush, hintRectangle);
        // Rows are drawn top to bottom, each h pixels apart.
        foreach (var item in visibleElements) {
            item.Draw(g, labelsBrush, valuesBrush, labelX, valueX, hintRectangleY);
            hintRectangleY += h;
        }
        g.ResetClip();
    }

    /// <inheritdoc />
    public override void ThemeChanged(bool applyToTable)
    {
        base.ThemeChanged(applyToTable);
        // The settings are notified first, so the rebuilt pens and brushes read the colors as they
        // stand after the theme change.
        informationSettings.OnThemeChanged();
        UpdateDrawingTools();
    }

    /// <inheritdoc />
    public override void Localize()
    {
        base.Localize();
        // Hidden elements are localized too.
        foreach (var element in elements)
            element.Localize();
    }

    /// <inheritdoc />
    public override IList<SettingItem> Settings {
        get {
            var settings = informationSettings.Settings;
            var applySettingsTo = new List<SettingItem>();
            // SortIndex numbers run from 1 across all elements in array order, so items keep the
            // element order. For example, if each element had one item, the thirteenth would get
            // 13.
            var elementIndex = 1;
            foreach (var element in elements) {
                var elementSettings = element.Settings;
                foreach (var item in elementSettings)
                    item.SortIndex = elementIndex++;
                applySettingsTo.AddRange(elementSettings);
            }

            // Every element's items are wrapped in one boolean group, appended after the shared
            // settings.
            settings.Add(new SettingItemBooleanLocalized(LocalizedStrings.ElementsSettingName(), applySettingsTo) {
                SeparatorGroup = new(loc.@_(LocalizedStrings.InformationGroupName(), null, LocalizedStrings.SettingsContext()), 200)
            });

            return settings;
        }
        set {
            // Shared settings are applied first, then the same group list goes to every element.
            // Drawing tools and the visible list are rebuilt after that, so the next paint uses
            // both.
            informationSettings.Settings = value;
            if (value.TryGetValue(LocalizedStrings.ElementsSettingName(), out IList<SettingItem> applySettingsTo)) {
                foreach (var element in elements)
                    element.Settings = applySettingsTo;
            }
            UpdateDrawingTools();
            UpdateVisibleElements();
        }
    }

    public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
    {
        Chart chart = e.Chart as Chart;
        // With mouse trading on, the event returns false without reaching the base handler.
        if (chart != null && chart.MouseTradingEnabled) {
            return false;
        }
        // A right-button press starts a drag. Both points are set to the click, so nothing draws
        // until the pointer moves, and order parameters are captured for quantity-based rows.
        if (e.Button == NativeMouseButtons.Right) {
            isDragging = true;
            MouseDownPosition = CurrentMousePosition = e.Location;
            orderParameters = getOrderParameters.CurrentPlaceOrderParameters();
            return false;
        }
        return base.ProcessMouseDown(e);
    }

    public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
    {
        // Outside a drag, moves go to the base handler.
        if (!isDragging)
            return base.ProcessMouseMove(e);

        // Each move updates the end point, flags recalculation and requests a redraw. Values are
        // computed on the next paint.
        CurrentMousePosition = e.Location;
        needRecalculate = true;
        e.NeedRedraw = true;
        return false;
    }

    public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
    {
        // Any button release ends dragging and drops the captured order parameters.
        isDragging = false;
        orderParameters = null;
        if (e.Button == NativeMouseButtons.Right) {
            // A right release after a drag beyond 5 pixels returns true and skips the base
            // handler. A short right click goes to the base.
            if (Math.Abs(MouseDownPosition.X - CurrentMousePosition.X) > 5 || Math.Abs(MouseDownPosition.Y - CurrentMousePosition.Y) > 5) {
                e.NeedRedraw = true;
                return true;
            }
        }

        return base.ProcessMouseUp(e);
    }

    private void UpdateVisibleElements()
    {
        // Keeps the element order, so row order matches the array.
        visibleElements = elements
            .Where(element => element.Visible)
            .ToArray();
    }

    private void UpdateDrawingTools()
    {
        // Creates a new pen and new brushes on each call from the current settings.
        linePen = Utils.ProcessPen(informationSettings.LineSettings);
        backgroundBrush = new(informationSettings.BackgroundColor);
        labelsBackgroundBrush = new(informationSettings.LabelsBackgroundColor);
        labelsBrush = new(informationSettings.LabelsFontColor);
        valuesBrush = new(informationSettings.ValuesFontColor);
    }
}
