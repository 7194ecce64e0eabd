/*
 * Draws a second symbol's price history over a chart, in its own ChartOverlayWindow with a left
 * price scale and a renderer that draws only when Allowed is set. The Settings getter turns the
 * symbol, history type, scale mode, marker and renderer options into setting items, and the setter
 * reads them back by name. A changed Symbol or HistoryType ends with a call to Reload. Reload
 * cancels the previous request under a lock and runs Request on a background task, which loads
 * history into a CashItem, wraps it in a ChartOverlaySeries and swaps it into MainPriceRenderer.
 * The constructor subscribes Window_OnValidateCalcScales, which for points-and-figures aggregation
 * ties the Y scale to the X scale.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public partial class ChartOverlay : IDisposable, ICustomizable
    {
        #region field(s)
        private OverlayColorScheme _colorScheme;
        private Symbol _symbol;
        private bool _separateScale = true;
        /// <summary>
        /// Source for the request in flight, replaced on every Reload; swapped only while holding
        /// _tokenSourceLocker.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private readonly object _tokenSourceLocker;
        #endregion


        #region Properties
        public OverlayColorScheme ColorScheme
        {
            get { return _colorScheme; }
            // Each scheme color goes into new brushes and pens on MainPriceRenderer: buy color for
            // up bars, borders and wicks, sell color for the down ones, line color for the line
            // pen and solid price brush, doji color for the high-low pen. MainPriceRenderer must
            // already exist, so the constructor assigns ColorScheme after creating it.
            private set
            {
                _colorScheme = value;
                MainPriceRenderer.BarsUpColorBrush = new SolidBrush(value.BuyColor);
                MainPriceRenderer.BarsDownColorBrush = new SolidBrush(value.SellColor);
                MainPriceRenderer.barsUpBorderColorPen = new Pen(value.BuyColor);
                MainPriceRenderer.barsDownBorderColorPen = new Pen(value.SellColor);
                MainPriceRenderer.wickUpBorderColorPen = new Pen(value.BuyColor);
                MainPriceRenderer.wickDownBorderColorPen = new Pen(value.SellColor);
                // Assigning the line pen also rebuilds the renderer's MarkerBrush and
                // PlateValueBrush in that color.
                MainPriceRenderer.BarsLineColorPen = new(value.LineColor);
                MainPriceRenderer.SolidPriceBrushColor = value.LineColor;
                MainPriceRenderer.barsHiLowColorPen = new Pen(value.DojiColor);
            }
        }
        public ChartOverlayWindow Window { get; }
        public ChartOverlayMainPriceRenderer MainPriceRenderer { get; }
        public ChartPriceScaleRenderer PriceScaleRenderer { get; }
        public ChartCashItemSeriesSettings CashItemSeriesSettings { get; }
        public Chart Chart { get; private set; }
        public bool SeparateScale
        {
            get => _separateScale;
            set
            {
                // An unchanged value returns early, so AutoFit is not rerun.
                if (value == _separateScale)
                    return;

                _separateScale = value;
                // Only switching to a separate scale refits the Y range; switching it off keeps
                // the current range.
                if (_separateScale)
                {
                    Window.AutoFit();
                }
            }
        }
        public Symbol Symbol
        {
            get => _symbol;
            set
            {
                _symbol = value;
                // Both bounds at zero mark the Y range as unset, so the next completed Request
                // calls AutoFit once data has arrived.
                Window.FmaxFloatY = Window.FminFloatY = 0;
            }
        }
        public bool ShowMarker { get; private set; } = true;
        public bool Selected { get; set; } = false;
        /// <summary>
        /// False when Symbol is null or not in the Real state; Reload and the price scale renderer
        /// both bail out on false.
        /// </summary>
        public bool IsValid => Symbol?.State == BusinessObjectState.Real;
        /// <summary>
        /// Both overlay renderers check this before drawing; it starts false, so nothing is drawn
        /// until it is set.
        /// </summary>
        public bool Allowed { get; set; } = false;
        public ChartHistoryType HistoryType { get; private set; }
        public SolidBrush MarkerBrush => MainPriceRenderer.MarkerBrush;
        public SolidBrush PlateValueBrush => MainPriceRenderer.PlateValueBrush;
        #endregion

        public IList<SettingItem> Settings
        {
            get
            {
                var list = new List<SettingItem> {
                    new SettingItemSymbol(nameof(Symbol), Symbol, 0)
                    {
                        Text = loc._(SymbolText, null, LocalizationContext)
                    }
                };
                var separatorGroup = new SettingItemSeparatorGroup(ChartText, 10);
                // Each allowed history type becomes a SelectItem whose value is the enum's
                // integer, as built by Format.
                var allowedItems = ChartUtils.GetAllowedHistoryTypeItems(Chart).Select(Format).ToList();
                // Falls back to the first allowed item when the current HistoryType is not
                // offered; First throws if the list is empty.
                var selectedItem = allowedItems.FirstOrDefault(HasHistoryType) ?? allowedItems.First();
                list.Add(new SettingItemSelectorLocalized(nameof(HistoryType), selectedItem, allowedItems)
                {
                    Text = loc._(HistoryTypeText, null, LocalizationContext),
                    SeparatorGroup = separatorGroup,
                });
                const string autoText = "Auto";
                const string manualText = "Manual";
                var autoItem = new SelectItem(autoText, 0) { Text = loc._(autoText, null, LocalizationContext) };
                var manualItem = new SelectItem(manualText, 1) { Text = loc._(manualText, null, LocalizationContext) };
                // True shows Manual and false shows Auto; the item values 0 and 1 match
                // SeparateScaleSelector, which the setter uses to map Manual back to true.
                list.Add(new SettingItemSelectorLocalized(nameof(SeparateScale), SeparateScale ? manualItem : autoItem, new List<SelectItem> { autoItem, manualItem })
                {
                    Text = loc._(ScaleText, null, LocalizationContext),
                    SeparatorGroup = separatorGroup,
                });
                list.Add(new SettingItemBoolean(nameof(ShowMarker), ShowMarker)
                {
                    Text = loc._(MarkerText, null, LocalizationContext),
                    SeparatorGroup = new SettingItemSeparatorGroup(string.Empty, 50)
                });
                // Hidden item carrying the renderer's visibility, reported as false when there is
                // no renderer.
                list.Add(new SettingItemBoolean(SettingItemsNames.Visible, MainPriceRenderer?.Visible ?? false)
                {
                    VisibilityMode = VisibilityMode.Invisible
                });

                if (MainPriceRenderer != null)
                {
                    var settingItemsList = MainPriceRenderer.Settings;
                    // Every renderer item, including those nested in groups, is moved under the
                    // overlay's chart separator group.
                    foreach (var item in settingItemsList.ExpandGroups())
                    {
                        item.SeparatorGroup = separatorGroup;
                    }
                    list.AddRange(settingItemsList);
                }

                return list;
            }
            set
            {
                // Only a Symbol or HistoryType item causes history to be requested again.
                var reloadHistory = false;
                var settings = (Dictionary<string, SettingItem>)new SettingsHolder(value);
                if (settings.TryGetValue(nameof(Symbol), out var item))
                {
                    Symbol = (Symbol)item.Value;
                    reloadHistory = true;
                }
                if (settings.TryGetValue(nameof(HistoryType), out item))
                {
                    // HistoryType is accepted either as a label holding the enum name or as a
                    // selector whose SelectItem value is the enum integer.
                    if (item.Type == SettingItemType.Label)
                    {
                        HistoryType = (ChartHistoryType)Enum.Parse(typeof(ChartHistoryType), item.Value.ToString());
                    }
                    else
                    {
                        HistoryType = (ChartHistoryType)((SelectItem)item.Value).Value;
                    }

                    reloadHistory = true;
                }
                if (settings.TryGetValue(nameof(SeparateScale), out item))
                {
                    // A plain boolean is accepted as well as the Auto/Manual selector.
                    if (item.Type == SettingItemType.Boolean)
                    {
                        SeparateScale = (bool)item.Value;
                    }
                    else
                    {
                        SeparateScale = ((SeparateScaleSelector)((SelectItem)item.Value).Value) == SeparateScaleSelector.Manual;
                    }
                }
                if (settings.TryGetValue(nameof(ShowMarker), out item))
                {
                    ShowMarker = (bool)item.Value;
                }
                if (MainPriceRenderer != null)
                {
                    // Keeps the current visibility when the Visible item is absent.
                    MainPriceRenderer.Visible = value.GetValueOrDefault(MainPriceRenderer.Visible, SettingItemsNames.Visible);
                    MainPriceRenderer.Settings = value;
                }
                if (reloadHistory)
                {
                    // Runs after every field is applied, so the request sees the new Symbol and
                    // HistoryType.
                    Reload(false, CancellationToken.None);
                }
            }
        }

        /// <summary>
        /// Order matters: Chart is set first because the renderer's base reads overlay.Chart, and
        /// the price scale renderer becomes the window's left renderer before being given the
        /// window back.
        /// </summary>
        public ChartOverlay(Chart chart)
        {
            Chart = chart;
            MainPriceRenderer = new ChartOverlayMainPriceRenderer(this)
            {
                ChartDrawingType = ChartDrawingType.Line,
                ResetColorsOnThemeChanged = false
            };
            PriceScaleRenderer = new ChartOverlayPriceScaleRenderer(chart, this, ChartPriceScaleRendererWindowType.Overlay, null)
            {
                Alignment = ChartPriceScaleRendererAlignment.Left
            };
            Window = new ChartOverlayWindow(null, PriceScaleRenderer)
            {
                Overlay = this
            };
            Window.OnValidateCalcScales += Window_OnValidateCalcScales;
            // Points are converted against the chart's main series; the as-cast passes null when
            // that series is not a ChartCashItemSeries.
            Window.PointsConverter = new CashItemPointsCoverter(Window, chart.mainPriceRenderer.Series as ChartCashItemSeries);
            Window.Renderers.Add(MainPriceRenderer);
            Window.PaddingRenderers.Add(chart.VolumeAnalysisRenderersSet.TimeStatisticRenderer);
            PriceScaleRenderer.Window = Window;
            CashItemSeriesSettings = new ChartCashItemSeriesSettings(chart.Model);

            // Starts with the chart's own history type and the color scheme chosen for this chart.
            HistoryType = chart.ChartHistoryType;
            ColorScheme = OverlayColorSchemeManager.GetColorScheme(this.Chart);

            _tokenSourceLocker = new object();
        }

        public void Populate()
        {
            Symbol = Core.Instance.GetSymbol(Symbol.CreateInfo());
        }

        /// <summary>
        /// Each call cancels the previous request's source and creates a new one. The task's token
        /// is linked, so it cancels when either that source or externalCancellation fires.
        /// </summary>
        public void Reload(bool forceReload, CancellationToken externalCancellation)
        {
            if (!IsValid)
                return;

            lock (_tokenSourceLocker)
            {
                _tokenSource?.Cancel();
                _tokenSource = new CancellationTokenSource();
            }

            var localTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_tokenSource.Token, externalCancellation);
            var token = localTokenSource.Token;

            // Request runs on the thread pool; the continuation that disposes the linked source is
            // also bound to externalCancellation.
            Task.Run(() => Request(forceReload, token), token).ContinueWith((_) => localTokenSource.Dispose(), externalCancellation);
        }

        private void Request(bool forceReload, CancellationToken token)
        {
            try
            {
                // The token is checked before building the request and again after loading, so a
                // superseded request never replaces the series.
                if (token.IsCancellationRequested)
                    return;

                var requestParameters = Chart.Model.ToHistoryRequest();
                requestParameters.ForceReload = forceReload;
                requestParameters.Symbol = Symbol;
                requestParameters.CancellationToken = token;

                if (HistoryType == ChartHistoryType.Default)
                {
                    // Default defers the choice to ChartMvcModel.ShowOnChart for the aggregation
                    // and symbol; any other value converts directly.
                    requestParameters.HistoryType = ChartMvcModel.ShowOnChart(requestParameters.Aggregation, Symbol);
                }
                else
                {
                    requestParameters.HistoryType = HistoryType.ToHistoryType();
                }

                var cacheItem = new CashItem();
                cacheItem.Reload(requestParameters);

                if (token.IsCancellationRequested)
                    return;

                var series = new ChartOverlaySeries(Chart, cacheItem, CashItemSeriesSettings);

                // The old series is disposed before the swap, which detaches it from the master
                // series' IndexesRecalculated event.
                MainPriceRenderer.Series?.Dispose();
                MainPriceRenderer.Series = series;
                // Only an unset range is auto-fitted, so a reload of the same symbol keeps the
                // user's zoom.
                if (Window.FminFloatY == 0 && Window.FmaxFloatY == 0)
                {
                    Window.AutoFit();
                }
                MainPriceRenderer.InvalidState = false;

                var allowedStyles = Chart.Model.GetAllowedStyles();

                // If the model restricts styles and the current drawing type is not among them,
                // the first allowed style is used.
                if (allowedStyles != null
                 && allowedStyles.Count > 0
                 && !allowedStyles.Contains(MainPriceRenderer.ChartDrawingType))
                {
                    MainPriceRenderer.ChartDrawingType = allowedStyles.First();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown because this runs on a background task.
                Core.Instance.Loggers.Log(ex);
            }
        }

        public void CacheScreenData(int fromIndex, int toIndex)
        {
            // Does nothing unless the renderer holds a ChartCashItemSeries.
            if (MainPriceRenderer?.Series is not ChartCashItemSeries series)
                return;

            series.CacheScreenData(fromIndex, toIndex, Symbol);
        }

        /// <summary>
        /// Under points-and-figures aggregation the Y scale is set so that yScale = XScale /
        /// (BoxSize * TickSize); with XScale 10, box size 2 and tick 0.5, one price unit gets 10
        /// px, and a box is as tall as a bar is wide. Auto scaling is switched to Manual once it
        /// has produced a nonzero YScale with data present.
        /// </summary>
        private void Window_OnValidateCalcScales()
        {
            if (Window.ScaleBehavior != ChartWindowScaleBehavior.Manual
                    && Window.YScale != 0
                    && Chart.Model.Aggregation is HistoryAggregationPointsAndFigures
                    && MainPriceRenderer?.Series?.Count > 0)
            {
                Window.ScaleBehavior = ChartWindowScaleBehavior.Manual;
            }

            if (Chart.Model.Aggregation is not HistoryAggregationPointsAndFigures aggregation || Symbol == null)
                return;

            var yScale = Window.XScale / (aggregation.BoxSize * Symbol.TickSize);
            if (CashItemSeriesSettings != null)
            {
                switch (CashItemSeriesSettings.DataType)
                {
                    case ChartCashItemSeriesDataType.Relative:
                        // Relative data runs the scale through the relative converter's Revert.
                        yScale = CashItemSeriesSettings.relativeDataConverter.Revert(yScale);
                        break;
                    default:
                        break;
                }
            }
            if (Window.YScale == yScale)
                return;

            // Height / yScale is the price span that fits. The top is kept, the bottom is derived,
            // and both are shifted by half the difference to keep the centre: max 110, min 90,
            // height 200, yScale 5 gives span 40, bottom 70 and diff 10, so the range becomes
            // 80..120 and YScale 200/40 = 5.
            var fminFloatY = Window.FmaxFloatY - Window.ClientRectangle.Height / yScale;
            var diff = (Window.FminFloatY - fminFloatY) / 2;
            Window.FminFloatY = fminFloatY + diff;
            Window.FmaxFloatY += diff;
            Window.YScale = Window.ClientRectangle.Height / (Window.FmaxFloatY - Window.FminFloatY);
        }

        public void Dispose()
        {
            // Disposing the window clears its Overlay; with Symbol null, IsValid turns false.
            Window?.Dispose();
            Chart = null;
            Symbol = null;
        }

        public int GetPreferredPriceScaleWidth(Graphics gr)
        {
            // Returns 0 when there is no cash item series or no left price scale renderer.
            if (MainPriceRenderer.Series is not ChartCashItemSeries series)
                return default;

            return Window?.LeftPriceScaleRenderer?.GetPreferredWidth(series.settings, gr, Symbol) ?? default;
        }

        public void SynchronizeWith(ChartOverlay overlay)
        {
            // Copies only the data type and scale behavior, not symbol or history.
            CashItemSeriesSettings.DataType = overlay.CashItemSeriesSettings.DataType;
            Window.ScaleBehavior = overlay.Window.ScaleBehavior;
        }

        private SelectItem Format(ChartHistoryType t)
        {
            // The label is formatted for the chart's symbol and aggregation; the value is the enum
            // integer, which HasHistoryType casts back.
            return new(t.Format(Chart.Model.Symbol, Chart.Model.Aggregation), (int)t);
        }

        private bool HasHistoryType(SelectItem item)
        {
            return (ChartHistoryType)item.Value == HistoryType;
        }

        /// <summary>
        /// Values 0 and 1 line up with the Auto and Manual select items in Settings.
        /// </summary>
        private enum SeparateScaleSelector
        {
            Auto,
            Manual,
        }
    }
}
