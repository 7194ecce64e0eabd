/*
 * Builds and drives a depth-of-market ladder: a vertical price grid whose columns are separate
 * renderers, laid out side by side and fed from one DOMDataModelBase created in InitDataModel.
 * InitRenderers creates every column and overlay, registers the width-managed columns in
 * _autoSizedRenderers, and then applies default visibility through the public properties. Almost
 * every visibility or split setter repeats the sequence ApplyStaticColumnSizes, LayoutRenderers,
 * RedrawBuffer, so that width ratios are renormalised before rectangles are computed and before
 * the buffer is repainted. Column widths live in each renderer's WidthRatio, which is a fraction
 * of the control width in auto-size mode and a pixel width otherwise. Settings are saved and
 * restored as SettingItem lists keyed by property name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Renderers.PositionIfoRenderer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.PresentationLayer.Renderers.Chart.Internals;
using TradingPlatform.PresentationLayer.Plugins.Scalper;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Serves as the provider behind several interfaces (position info, mouse price, order type,
    /// edit-quantity mode, cursor location), so the renderers it creates can query it back; several
    /// constructors below receive this same instance for those roles.
    /// </summary>
    public sealed class DOMControl : ScalperControlBase, IShowInSpread, IAutoSizeColumns, IPositionInfoProvider, IMouseOnPriceProvider, IOrderTypeProvider, IEditQuantityModeProvider, ICursorLocationProvider
    {
        /// <summary>
        /// Minimum column width in pixels, used both as the floor for manual widths and, divided by
        /// the control width, as the floor ratio in auto-size mode.
        /// </summary>
        private const int MinColumnWidth = 20;

        /// <summary>
        /// Optional strip at the top of the control, 30 pixels high when visible; LayoutRenderers
        /// shifts everything else down by its height.
        /// </summary>
        private ScalperElements.HighLowRangeRenderer _dayMap;
        /// <summary>
        /// Header row of column settings, 24 pixels high when visible, placed under the day map
        /// strip.
        /// </summary>
        private SettingsRenderer _settings;
        private PriceColumnRenderer _priceColumnRenderer;

        private RecentLastTradeSizeRenderer _recentLastTradeSizeRenderer;
        private RecentTradeSizeRenderer _recentAskTradeSizeRenderer;
        private RecentTradeSizeRenderer _recentBidTradeSizeRenderer;
        private ImbalanceRenderer _imbalanceRenderer;
        private CumulativeRenderer _cumulativeRenderer;

        private SizeColumnRenderer _bidSizeColumnRenderer;
        private SizeColumnRenderer _askSizeColumnRenderer;
        private SizeColumnRenderer _allSizeColumnRenderer;

        private LiquidityChangesColumnRenderer _bidLiquidityChangesSplitColumnRenderer;
        private LiquidityChangesColumnRenderer _askLiquidityChangesSplitColumnRenderer;
        private LiquidityChangesColumnRenderer _liquidityChangesColumnRenderer;

        private LiquidityChangesQuantityColumnRenderer _bidQuantityLiquidityChangesSplitColumnRenderer;
        private LiquidityChangesQuantityColumnRenderer _askQuantityLiquidityChangesSplitColumnRenderer;
        private LiquidityChangesQuantityColumnRenderer _quantityLiquidityChangesColumnRenderer;

        private CumulativeChangesColumnRenderer _bidCumulativeChangesSplitColumnRenderer;
        private CumulativeChangesColumnRenderer _askCumulativeChangesSplitColumnRenderer;
        private CumulativeChangesColumnRenderer _cumulativeChangesColumnRenderer;

        private CommentRenderer _commentRenderer;
        private PositionInfoRenderer _positionInfoRenderer;
        private CenterLineRenderer _centerLineRenderer;
        private TotalBarRenderer _totalBarRenderer;

        private LastTradesColumnRendererBase _buyTradesColumnRenderer;
        private LastTradesColumnRendererBase _sellTradesColumnRenderer;
        private LastTradesColumnRendererBase _buySellTradesColumnRenderer;

        private DataLatencyRenderer _dataLatencyRenderer;
        private LevelRenderer _levelRenderer;
        private NewOrderSizesRenderer _newOrderSizesRenderer;
        private OrderParametersRenderer _orderParameters;
        private ProfitLossRenderer _profitLossRenderer;

        private VolumeAnalysisRenderer _volumeAnalysisProfileColumnRenderer;
        private VolumeAnalysisRenderer _volumeAnalysisDeltaColumnRenderer;
        private VolumeAnalysisRenderer _volumeAnalysisPocColumnRenderer;
        private VolumeAnalysisRenderer _volumeAnalysisVahColumnRenderer;
        private VolumeAnalysisRenderer _volumeAnalysisValColumnRenderer;

        /// <summary>
        /// Becomes true on the first LayoutRenderers call, after the columns have been split
        /// evenly; until then ApplyStaticColumnSizes does nothing, so ratios are not normalised
        /// before they have been set.
        /// </summary>
        private bool _initialAutosizingApplied;
        /// <summary>
        /// Set by Populate; ApplyStaticColumnSizes is also skipped until this is true.
        /// </summary>
        private bool _isPopulated;
        /// <summary>
        /// Ordered list of the columns whose widths this control manages; InitRenderers fills it,
        /// Populate sorts it by ColumnNumber, and the layout, the total bar, the level renderer and
        /// the settings header all use this same list instance.
        /// </summary>
        private readonly List<DOMRendererBase> _autoSizedRenderers = new List<DOMRendererBase>();

        /// <summary>
        /// Backs InEditQuantityMode; while true, Draw paints a prompt box over the ladder.
        /// </summary>
        private bool _isInEditQuantityMode;

        /// <summary>
        /// Each split flag records whether a data kind is shown as separate bid and ask columns or
        /// as one combined column; the matching setter keeps the two forms mutually exclusive.
        /// </summary>
        private bool _splitSizeColumns;
        private bool _splitBuySellColumns;
        private bool _splitLiquidityChangesColumns;
        private bool _splitLiquidityChangesNumbersColumns;
        private bool _splitCumulativeChangesColumns;

        /// <summary>
        /// Returned through AutoScrollDelay; ProcessMouseMove sets it on each mouse move depending
        /// on which column is under the cursor.
        /// </summary>
        private int _autoScrollDelay;

        /// <summary>
        /// Same object as the base model field after InitDataModel, kept with its concrete type so
        /// DOM-specific members can be reached without casting.
        /// </summary>
        private DOMDataModelBase _scalperData;
        private OrderCursorHintRenderer _newOrderTooltipRenderer;

        private readonly INativeWindow _parentWindow;

        /// <summary>
        /// Chooses the meaning of every WidthRatio: true means fractions of Bounds.Width, false
        /// means pixel widths; the constructor starts it as true.
        /// </summary>
        private bool _autoSizeColumns;

        /// <summary>
        /// Filled by InitOrderTypes whenever the symbol changes and handed out by the OrderType
        /// property; both are null while the symbol is missing or not fully loaded.
        /// </summary>
        private OrderType _limitOrderTypeWithTif;
        private OrderType _stopOrderTypeWithTif;

        /// <summary>
        /// Needs the trades and comment renderers to exist, so the symbol can only be assigned
        /// after InitRenderers. The base setter runs first so that the renderers reset here
        /// recalculate against the new symbol, and the order types and volume analysis data are
        /// then rebuilt for it.
        /// </summary>
        public override Symbol Symbol
        {
            set
            {
                base.Symbol = value;

                _buyTradesColumnRenderer.ResetData();
                _sellTradesColumnRenderer.ResetData();
                _buySellTradesColumnRenderer.ResetData();
                _buyTradesColumnRenderer.RecalculateData();
                _sellTradesColumnRenderer.RecalculateData();
                _buySellTradesColumnRenderer.RecalculateData();
                _commentRenderer.Reset();

                if (_positionInfoRenderer != null)
                    _positionInfoRenderer.Instrument = value;

                if (_profitLossRenderer != null)
                    _profitLossRenderer.Symbol = value;

                _volumeAnalysisProfileColumnRenderer?.Localize();
                _volumeAnalysisDeltaColumnRenderer?.Localize();
                _volumeAnalysisPocColumnRenderer?.Localize();
                _volumeAnalysisVahColumnRenderer?.Localize();
                _volumeAnalysisValColumnRenderer?.Localize();

                InitOrderTypes();
                RequestReloadVolumeAnalysisColumns();
            }
        }

        /// <summary>
        /// Same reset-and-recalculate pass over the three trades columns as the Symbol setter, so
        /// their contents are rebuilt for the new account; the position and profit/loss renderers
        /// receive the account directly.
        /// </summary>
        public override Account Account
        {
            set
            {
                base.Account = value;

                _buyTradesColumnRenderer.ResetData();
                _sellTradesColumnRenderer.ResetData();
                _buySellTradesColumnRenderer.ResetData();
                _buyTradesColumnRenderer.RecalculateData();
                _sellTradesColumnRenderer.RecalculateData();
                _buySellTradesColumnRenderer.RecalculateData();

                if (_positionInfoRenderer != null)
                    _positionInfoRenderer.Account = value;

                if (_profitLossRenderer != null)
                    _profitLossRenderer.Account = value;
            }
        }

        /// <summary>
        /// Both this and CenterDirection cast the base model, so they only work once InitDataModel
        /// has assigned a DOMDataModelBase.
        /// </summary>
        public TradingPlatform.BusinessLayer.TimeZone CurrentTimeZone => ((DOMDataModelBase)model).CurrentTimeZone;

        /// <summary>
        /// Only repaints; layout is not redone here, because InitRenderers subscribes
        /// LayoutRenderers to the position renderer's VisabilityChanged event.
        /// </summary>
        public bool ShowPositionBar
        {
            get
            {
                return _positionInfoRenderer.Visible;
            }
            set
            {
                if (_positionInfoRenderer.Visible != value)
                {
                    _positionInfoRenderer.Visible = value;
                    RedrawBuffer();
                }
            }
        }

        /// <summary>
        /// Unlike most toggles here, this one and ShowTotalBar return early when the value is
        /// unchanged, and they skip ApplyStaticColumnSizes because the header and total bar are
        /// rows and do not take column width.
        /// </summary>
        public bool ShowTableHeader
        {
            get
            {
                return _settings.Visible;
            }

            set
            {
                if (_settings.Visible != value)
                {
                    _settings.Visible = value;
                    LayoutRenderers();
                    RedrawBuffer();
                }
            }
        }

        public bool ShowTotalBar
        {
            get
            {
                return _totalBarRenderer.Visible;
            }

            set
            {
                if (_totalBarRenderer.Visible != value)
                {
                    _totalBarRenderer.Visible = value;
                    LayoutRenderers();
                    RedrawBuffer();
                }
            }
        }

        /// <summary>
        /// Every assignment repaints, even when the value is the same, so the prompt drawn by Draw
        /// appears or disappears immediately.
        /// </summary>
        public bool InEditQuantityMode
        {
            get { return _isInEditQuantityMode; }
            set
            {
                _isInEditQuantityMode = value;
                RedrawBuffer();
            }
        }

        public ScalperAutocenterDirection CenterDirection => ((DOMDataModelBase)model).CenterDirection;

        /// <summary>
        /// Turning split on shows the bid and ask size columns and hides the combined one; turning
        /// it off does the opposite. Because visible columns change, ratios are renormalised before
        /// layout so the visible widths again add up to the whole control.
        /// </summary>
        public bool SplitSizeColumns
        {
            get { return _splitSizeColumns; }
            set
            {
                _splitSizeColumns = value;
                _bidSizeColumnRenderer.Visible = _splitSizeColumns;
                _askSizeColumnRenderer.Visible = _splitSizeColumns;
                _allSizeColumnRenderer.Visible = !_splitSizeColumns;

                // Hidden is kept as the inverse of Visible for each pair, so the settings header
                // can tell which form of the column is not in use for the current mode.
                _bidSizeColumnRenderer.Hidden = _askSizeColumnRenderer.Hidden = !SplitSizeColumns;
                _allSizeColumnRenderer.Hidden = SplitSizeColumns;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        /// <summary>
        /// Same pattern as SplitSizeColumns, switching between the separate buy and sell trades
        /// columns and the combined buy/sell column.
        /// </summary>
        public bool SplitBuySellColumns
        {
            get { return _splitBuySellColumns; }
            set
            {
                _splitBuySellColumns = value;
                _buyTradesColumnRenderer.Visible = _splitBuySellColumns;
                _sellTradesColumnRenderer.Visible = _splitBuySellColumns;
                _buySellTradesColumnRenderer.Visible = !_splitBuySellColumns;

                _buyTradesColumnRenderer.Hidden = _sellTradesColumnRenderer.Hidden = !_splitBuySellColumns;
                _buySellTradesColumnRenderer.Hidden = _splitBuySellColumns;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        /// <summary>
        /// Switches the liquidity-changes display between separate bid and ask columns and one
        /// combined column, with the same Visible and Hidden pairing as the other split setters.
        /// </summary>
        public bool SplitLiquidityChangesColumns
        {
            get { return _splitLiquidityChangesColumns; }
            set
            {
                _splitLiquidityChangesColumns = value;
                _bidLiquidityChangesSplitColumnRenderer.Visible = _splitLiquidityChangesColumns;
                _askLiquidityChangesSplitColumnRenderer.Visible = _splitLiquidityChangesColumns;
                _liquidityChangesColumnRenderer.Visible = !_splitLiquidityChangesColumns;

                _bidLiquidityChangesSplitColumnRenderer.Hidden = _askLiquidityChangesSplitColumnRenderer.Hidden = !_splitLiquidityChangesColumns;
                _liquidityChangesColumnRenderer.Hidden = _splitLiquidityChangesColumns;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        /// <summary>
        /// Each single-column toggle from here on sets one renderer's Visible, renormalises the
        /// ratios of the visible columns, lays out and repaints; none of them checks whether the
        /// value actually changed.
        /// </summary>
        public bool ShowLiquidityChanges
        {
            get { return _liquidityChangesColumnRenderer.Visible; }
            set
            {
                _liquidityChangesColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowBidLiquidityChanges
        {
            get { return _bidLiquidityChangesSplitColumnRenderer.Visible; }
            set
            {
                _bidLiquidityChangesSplitColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowAskLiquidityChanges
        {
            get { return _askLiquidityChangesSplitColumnRenderer.Visible; }
            set
            {
                _askLiquidityChangesSplitColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowComments
        {
            get { return _commentRenderer.Visible; }
            set
            {
                _commentRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowBidSize
        {
            get
            {
                return _bidSizeColumnRenderer.Visible;
            }
            set
            {
                _bidSizeColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowAskSize
        {
            get
            {
                return _askSizeColumnRenderer.Visible;
            }
            set
            {
                _askSizeColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowSize
        {
            get
            {
                return _allSizeColumnRenderer.Visible;
            }
            set
            {
                _allSizeColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowPrice
        {
            get
            {
                return _priceColumnRenderer.Visible;
            }
            set
            {
                _priceColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowBuy
        {
            get
            {
                return _buyTradesColumnRenderer.Visible;
            }
            set
            {
                _buyTradesColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowSell
        {
            get
            {
                return _sellTradesColumnRenderer.Visible;
            }
            set
            {
                _sellTradesColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowBuySell
        {
            get
            {
                return _buySellTradesColumnRenderer.Visible;
            }
            set
            {
                _buySellTradesColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        /// <summary>
        /// Switches the liquidity-change quantity columns between the bid/ask pair and the combined
        /// column, in the same way as the other split setters.
        /// </summary>
        public bool SplitLiquidityChangesNumbersColumns
        {
            get { return _splitLiquidityChangesNumbersColumns; }
            set
            {
                _splitLiquidityChangesNumbersColumns = value;
                _bidQuantityLiquidityChangesSplitColumnRenderer.Visible = _splitLiquidityChangesNumbersColumns;
                _askQuantityLiquidityChangesSplitColumnRenderer.Visible = _splitLiquidityChangesNumbersColumns;
                _quantityLiquidityChangesColumnRenderer.Visible = !_splitLiquidityChangesNumbersColumns;

                _bidQuantityLiquidityChangesSplitColumnRenderer.Hidden = _askQuantityLiquidityChangesSplitColumnRenderer.Hidden = !_splitLiquidityChangesNumbersColumns;
                _quantityLiquidityChangesColumnRenderer.Hidden = _splitLiquidityChangesNumbersColumns;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowLiquidityChangesNumbers
        {
            get { return _quantityLiquidityChangesColumnRenderer.Visible; }
            set
            {
                _quantityLiquidityChangesColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowBidLiquidityChangesNumbers
        {
            get { return _bidQuantityLiquidityChangesSplitColumnRenderer.Visible; }
            set
            {
                _bidQuantityLiquidityChangesSplitColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowAskLiquidityChangesNumbers
        {
            get { return _askQuantityLiquidityChangesSplitColumnRenderer.Visible; }
            set
            {
                _askQuantityLiquidityChangesSplitColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        /// <summary>
        /// Switches the cumulative-changes columns between the bid/ask pair and the combined
        /// column, in the same way as the other split setters.
        /// </summary>
        public bool SplitCumulativeChangesColumns
        {
            get { return _splitCumulativeChangesColumns; }
            set
            {
                _splitCumulativeChangesColumns = value;
                _bidCumulativeChangesSplitColumnRenderer.Visible = _splitCumulativeChangesColumns;
                _askCumulativeChangesSplitColumnRenderer.Visible = _splitCumulativeChangesColumns;
                _cumulativeChangesColumnRenderer.Visible = !_splitCumulativeChangesColumns;

                _bidCumulativeChangesSplitColumnRenderer.Hidden = _askCumulativeChangesSplitColumnRenderer.Hidden = !_splitCumulativeChangesColumns;
                _cumulativeChangesColumnRenderer.Hidden = _splitCumulativeChangesColumns;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowCumulativeChanges
        {
            get { return _cumulativeChangesColumnRenderer.Visible; }
            set
            {
                _cumulativeChangesColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowBidCumulativeChanges
        {
            get { return _bidCumulativeChangesSplitColumnRenderer.Visible; }
            set
            {
                _bidCumulativeChangesSplitColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowAskCumulativeChanges
        {
            get { return _askCumulativeChangesSplitColumnRenderer.Visible; }
            set
            {
                _askCumulativeChangesSplitColumnRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowImbalance
        {
            get { return _imbalanceRenderer.Visible; }
            set
            {
                _imbalanceRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowCumulative
        {
            get { return _cumulativeRenderer.Visible; }
            set
            {
                _cumulativeRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowProfitLoss
        {
            get { return _profitLossRenderer.Visible; }
            set
            {
                _profitLossRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        /// <summary>
        /// The center line is drawn over the level area in Draw rather than taking a column, so
        /// only a repaint is needed.
        /// </summary>
        public bool ShowCenterLine
        {
            get
            {
                return _centerLineRenderer.Visible;
            }
            set
            {
                _centerLineRenderer.Visible = value;

                RedrawBuffer();
            }
        }

        public bool ShowRecentAskTradeSize
        {
            get
            {
                return _recentAskTradeSizeRenderer.Visible;
            }
            set
            {
                _recentAskTradeSizeRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowRecentBidTradeSize
        {
            get
            {
                return _recentBidTradeSizeRenderer.Visible;
            }

            set
            {
                _recentBidTradeSizeRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        public bool ShowRecentLastTradeSize
        {
            get
            {
                return _recentLastTradeSizeRenderer.Visible;
            }

            set
            {
                _recentLastTradeSizeRenderer.Visible = value;

                ApplyStaticColumnSizes();
                LayoutRenderers();
                RedrawBuffer();
            }
        }

        /// <summary>
        /// Returns early on an unchanged value; otherwise relayout is needed because the strip
        /// changes the top offset of every column.
        /// </summary>
        public bool DayMapVisible
        {
            get
            {
                return _dayMap.Visible;
            }
            set
            {
                if (_dayMap.Visible == value)
                    return;
                _dayMap.Visible = value;
                LayoutRenderers();
                RedrawBuffer();
                // Setting this base flag asks for the level 2 data to be refreshed, because the
                // visible price range depends on the height left after the strip.
                needUpdateLevel2 = true;
            }
        }

        /// <summary>
        /// This and DayHighLowZoneVisible only change how the price column draws, so they repaint
        /// without relayout.
        /// </summary>
        public bool DayHighLowVisible
        {
            get
            {
                return _priceColumnRenderer.HighLowVisible;
            }
            set
            {
                if (_priceColumnRenderer.HighLowVisible == value)
                    return;
                _priceColumnRenderer.HighLowVisible = value;
                RedrawBuffer();
            }
        }

        public bool DayHighLowZoneVisible
        {
            get
            {
                return _priceColumnRenderer.DayHighLowZoneVisible;
            }
            set
            {
                if (_priceColumnRenderer.DayHighLowZoneVisible == value)
                    return;
                _priceColumnRenderer.DayHighLowZoneVisible = value;
                RedrawBuffer();
            }
        }

        /// <summary>
        /// Toggles the hint drawn near the cursor when a new order is about to be placed; returns
        /// early on an unchanged value.
        /// </summary>
        public bool ShowNewOrderTradingToolTip
        {
            get
            {
                return _newOrderTooltipRenderer.Visible;
            }
            set
            {
                if (_newOrderTooltipRenderer.Visible == value)
                    return;

                _newOrderTooltipRenderer.Visible = value;
                RedrawBuffer();
            }
        }

        protected override int AutoScrollDelay => _autoScrollDelay;

        /// <summary>
        /// The getter falls back to false before the data model exists and the setter then does
        /// nothing; after a change, needUpdateLevel2 makes the base control rebuild the ladder
        /// levels.
        /// </summary>
        public bool CollapseSpread
        {
            get => _scalperData?.CollapseSpread ?? false;
            set
            {
                if (model == null)
                    return;
                _scalperData.CollapseSpread = value;
                needUpdateLevel2 = true;
            }
        }

        /// <summary>
        /// This and the other event wrappers forward handlers straight to the data model, so
        /// subscribing before InitDataModel has run throws because _scalperData is still null.
        /// </summary>
        public event Action CollapseSpreadChanged
        {
            add
            {
                _scalperData.CollapseSpreadChanged += value;
            }
            remove
            {
                _scalperData.CollapseSpreadChanged -= value;
            }
        }

        /// <summary>
        /// Like the following trading-mode properties, reads default to a fixed value when no model
        /// exists and writes are dropped in that case.
        /// </summary>
        public bool IsMouseTradingLocked
        {
            get => _scalperData?.IsMouseTradingLocked ?? false;
            set
            {
                if (model == null)
                    return;
                _scalperData.IsMouseTradingLocked = value;
            }
        }

        public event Action IsMouseTradingLockedChanged
        {
            add
            {
                _scalperData.IsMouseTradingLockedChanged += value;
            }
            remove
            {
                _scalperData.IsMouseTradingLockedChanged -= value;
            }
        }

        public bool IsKeyBoardTradingActive
        {
            get => _scalperData?.IsKeyBoardTradingActive ?? false;
            set
            {
                if (model == null)
                    return;
                _scalperData.IsKeyBoardTradingActive = value;
            }
        }

        public event Action IsKeyBoardTradingActiveChanged
        {
            add
            {
                _scalperData.IsKeyBoardTradingActiveChanged += value;
            }
            remove
            {
                _scalperData.IsKeyBoardTradingActiveChanged -= value;
            }
        }

        /// <summary>
        /// Falls back to NoCentering before the data model exists.
        /// </summary>
        public AutoCenteringMode AutoCenteringMode
        {
            get => _scalperData?.AutoCenteringMode ?? AutoCenteringMode.NoCentering;
            set
            {
                if (model == null)
                    return;
                _scalperData.AutoCenteringMode = value;
            }
        }

        /// <summary>
        /// Falls back to the Outright book type before the data model exists.
        /// </summary>
        public ImplicitOrderBookType BookType
        {
            get => _scalperData?.BookType ?? ImplicitOrderBookType.Outright;
            set
            {
                if (model == null)
                    return;
                _scalperData.BookType = value;
            }
        }

        public event Action BookTypeChanged
        {
            add
            {
                _scalperData.BookTypeChanged += value;
            }
            remove
            {
                _scalperData.BookTypeChanged -= value;
            }
        }

        public bool SupportImpliedBook => _scalperData?.SupportImpliedBook ?? false;

        public event Action AutocenterChanged
        {
            add
            {
                _scalperData.AutocenterChanged += value;
            }
            remove
            {
                _scalperData.AutocenterChanged -= value;
            }
        }

        public event Action AutocenterBehaviourChanged
        {
            add
            {
                _scalperData.AutoCenteringModeChanged += value;
            }
            remove
            {
                _scalperData.AutoCenteringModeChanged -= value;
            }
        }

        /// <summary>
        /// Checks the ask, then the bid, then the combined size column, returning the first price
        /// that is not NaN. A NaN result means the cursor is over none of the size columns.
        /// </summary>
        public double MouseOnPrice
        {
            get
            {
                var value = _askSizeColumnRenderer.MouseOnPrice;

                if (!double.IsNaN(value))
                    return value;

                value = _bidSizeColumnRenderer.MouseOnPrice;

                if (!double.IsNaN(value))
                    return value;

                value = _allSizeColumnRenderer.MouseOnPrice;
                return value;
            }
        }

        /// <summary>
        /// Returns NaN when there is no symbol or account, or when neither of their netting types
        /// equals the value tested here. Otherwise the first position passing IsCorrectPosition
        /// supplies the open price.
        /// </summary>
        public double PositionPrice
        {
            get
            {
                if (model.Symbol == null)
                    return Double.NaN;

                if (model.Account == null)
                    return Double.NaN;

                if (model.Symbol.NettingType != (NettingType)3
                    && model.Account.NettingType != (NettingType)3)
                    return Double.NaN;

                // Scans every position known to Core and takes the first one for this connection,
                // account and symbol; if several match, the others are ignored.
                var position = Core.Instance
                    .Positions
                    .FirstOrDefault(x => IsCorrectPosition(x));

                if (position == null)
                    return Double.NaN;

                // The open price is rounded to the ladder's custom tick size so it lines up with
                // one of the displayed price rows.
                return model.Symbol.RoundPriceToTickSize(position.OpenPrice, _scalperData.CustomTickSize);
            }
        }

        /// <summary>
        /// Uses the same guards as PositionPrice, but falls back to Side.Buy instead of NaN
        /// whenever no position can be resolved, so callers cannot tell "no position" from a buy
        /// position by this value alone.
        /// </summary>
        public Side PositionSide
        {
            get
            {
                if (model.Symbol == null)
                    return Side.Buy;

                if (model.Account == null)
                    return Side.Buy;

                if (model.Symbol.NettingType != (NettingType)3
                    && model.Account.NettingType != (NettingType)3)
                    return Side.Buy;

                var position = Core.Instance
                    .Positions
                    .FirstOrDefault(x => IsPositionOnAnotherSide(x));

                if (position == null)
                    return Side.Buy;

                return position.Side;
            }
        }

        /// <summary>
        /// Chooses the pen with the same ask, bid, combined priority as MouseOnPrice, so the
        /// outline matches the column that supplied the price.
        /// </summary>
        public Pen NewOrderRectanglePen
        {
            get
            {
                if (!double.IsNaN(_askSizeColumnRenderer.MouseOnPrice))
                    return _askSizeColumnRenderer.NewOrderRectanglePen;
                if (!double.IsNaN(_bidSizeColumnRenderer.MouseOnPrice))
                    return _bidSizeColumnRenderer.NewOrderRectanglePen;
                return _allSizeColumnRenderer.NewOrderRectanglePen;
            }
        }

        /// <summary>
        /// Both this and MarkPriceMode forward straight to the data model without a null check.
        /// </summary>
        public bool ReduceOnlyMode
        {
            get
            {
                return _scalperData.ReduceOnlyMode;
            }
            set
            {
                _scalperData.ReduceOnlyMode = value;
            }
        }

        public bool MarkPriceMode
        {
            get
            {
                return _scalperData.MarkPriceMode;
            }
            set
            {
                _scalperData.MarkPriceMode = value;
            }
        }

        /// <summary>
        /// Converts every column's WidthRatio between its two meanings. Turning on, a pixel width
        /// becomes a fraction of Bounds.Width, raised to at least MinColumnWidth/Width: at width
        /// 500, 100 px becomes 0.2 and 5 px becomes 0.04. Turning off, a fraction becomes pixels:
        /// 0.2 at width 500 becomes 100. With empty bounds only the flag changes and no conversion
        /// happens.
        /// </summary>
        public bool AutoSizeColumns
        {
            get
            {
                return _autoSizeColumns;
            }
            set
            {
                if (_autoSizeColumns == value)
                    return;

                _autoSizeColumns = value;

                if (Bounds == Rectangle.Empty)
                    return;

                double minColumnWidth;

                // After conversion the fractions may not add up to 1, so ApplyStaticColumnSizes
                // rescales them over the visible columns.
                if (_autoSizeColumns)
                {
                    const double desiredColumnWidth = DOMControl.MinColumnWidth;
                    minColumnWidth = desiredColumnWidth / Bounds.Width;

                    foreach (var renderer in _autoSizedRenderers)
                    {
                        // At this point WidthRatio still holds the pixel width stored while
                        // auto-size was off.
                        double absoluteWidth = renderer.WidthRatio;
                        renderer.WidthRatio = Math.Max(minColumnWidth,
                            absoluteWidth / Bounds.Width);
                    }
                    ApplyStaticColumnSizes();
                }
                else
                {
                    // The reverse conversion needs no normalisation: manual widths need not fill
                    // the control, and LayoutRenderers only enforces the minimum width.
                    foreach (var renderer in _autoSizedRenderers)
                    {
                        double absoluteWidth = renderer.WidthRatio * Bounds.Width;
                        renderer.WidthRatio = absoluteWidth;
                    }
                }

                LayoutRenderers();
            }
        }

        /// <summary>
        /// Auto-size starts enabled, so the first layout splits the visible columns evenly across
        /// the control.
        /// </summary>
        public DOMControl(IRenderingNativeControl native, IGetOrderParameters visualTradingController,
            INativeWindow parentWindow, IFormattedValueProvider formattedValueProvider)
            : base(native, visualTradingController, formattedValueProvider)
        {
            _parentWindow = parentWindow;
            _autoSizeColumns = true;
        }

        /// <summary>
        /// Trading availability can change which columns are shown, so ratios are renormalised
        /// before repainting.
        /// </summary>
        public override void UpdateTradingEnability()
        {
            base.UpdateTradingEnability();
            ApplyStaticColumnSizes();
            RedrawBuffer();
        }

        /// <summary>
        /// Marks the control populated, which enables ApplyStaticColumnSizes, then sorts the
        /// managed columns by ColumnNumber so layout and the neighbour search in
        /// OnAnyRendererWidthChanged follow the column order.
        /// </summary>
        public override void Populate()
        {
            base.Populate();
            _isPopulated = true;
            _autoSizedRenderers.Sort((a, b) => a.ColumnNumber.CompareTo(b.ColumnNumber));

            ApplyStaticColumnSizes();
            LayoutRenderers();
        }

        /// <summary>
        /// Creates the data model and stores it in both fields, then subscribes to its change
        /// events: changes of filtered volume, session, time zone or delta calculation all reload
        /// the volume analysis columns.
        /// </summary>
        protected override void InitDataModel()
        {
            _scalperData = new DOMDataModelBase(this);
            model = _scalperData;

            _scalperData.FilteredVolumeChanged += RequestReloadVolumeAnalysisColumns;
            _scalperData.SessionChanged += RequestReloadVolumeAnalysisColumns;
            _scalperData.TimeZoneChanged += RequestReloadVolumeAnalysisColumns;
            _scalperData.DeltaCalculationTypeChanged += RequestReloadVolumeAnalysisColumns;
            _scalperData.CustomTickSizeChanged += OnCustomTickSizeChanged;
            _scalperData.AutocenterChanged += OnAutocenterChanged;
        }

        /// <summary>
        /// Creates every renderer, wires their events and applies default visibility. The order
        /// matters: renderers must exist before the property setters at the end run, because those
        /// setters touch them and call LayoutRenderers.
        /// </summary>
        protected override void InitRenderers()
        {
            base.InitRenderers();
            _positionInfoRenderer = new PositionInfoRenderer();
            _centerLineRenderer = new CenterLineRenderer(_scalperData);

            _positionInfoRenderer.VisabilityChanged += LayoutRenderers;

            // Created before the columns because the trades column constructors take it as an
            // argument; it is added to Renderers only later.
            _newOrderSizesRenderer = new NewOrderSizesRenderer(GeneralSettings, model);

            this.Renderers.Add(_dayMap = new ScalperElements.HighLowRangeRenderer(GeneralSettings, model)
            {
                Name = "Daymap"
            });
            this.Renderers.Add(_buySellTradesColumnRenderer = new BuySellTradesColumnRenderer(GeneralSettings, _scalperData, visualTradingController, _newOrderSizesRenderer, NativeControl, RedrawBuffer)
            {
                Name = "Buy sell volume distribution"
            });
            this.Renderers.Add(_buyTradesColumnRenderer = new LastTradesColumnRenderer(GeneralSettings, _scalperData, Side.Buy, visualTradingController, _newOrderSizesRenderer, NativeControl, RedrawBuffer)
            {
                Name = "Buy"
            });
            // Created here but added to Renderers further down, because the ask size column below
            // takes it as a constructor argument.
            _sellTradesColumnRenderer = new LastTradesColumnRenderer(GeneralSettings, _scalperData, Side.Sell, visualTradingController, _newOrderSizesRenderer, NativeControl, RedrawBuffer)
            {
                Name = "Sell"
            };
            this.Renderers.Add(_priceColumnRenderer = new PriceColumnRenderer(GeneralSettings, model, NativeControl, this, this)
            {
                Name = "Price"
            });
            this.Renderers.Add(_allSizeColumnRenderer = new SizeColumnRenderer(GeneralSettings, _scalperData, NativeControl, visualTradingController, this, this, _parentWindow)
            {
                Name = "Size"
            });
            // The bid and ask size columns receive the buy and sell trades renderers in the
            // argument where the combined size column receives this control.
            this.Renderers.Add(_bidSizeColumnRenderer = new SizeColumnRenderer(GeneralSettings, _scalperData, NativeControl, visualTradingController, this, _buyTradesColumnRenderer, _parentWindow)
            {
                Name = "Bid size",
                DataType = SizeColumnType.Bid,
                ContentAligment = NativeAlignment.Right,
                HistogramAlignment = VolumeColumnAlignment.Left
            });
            this.Renderers.Add(_askSizeColumnRenderer = new SizeColumnRenderer(GeneralSettings, _scalperData, NativeControl, visualTradingController, this, _sellTradesColumnRenderer, _parentWindow)
            {
                Name = "Ask size",
                DataType = SizeColumnType.Ask
            });
            // All nine liquidity and cumulative change columns share the data model's
            // LiquidityChangesCache; they differ in renderer type and in DataType, which selects
            // all, bid or ask data.
            this.Renderers.Add(_liquidityChangesColumnRenderer = new LiquidityChangesColumnRenderer(GeneralSettings, model, _scalperData.LiquidityChangesCache, NativeControl)
            {
                Name = "Liquidity changes",
                DataType = LiquidityChangesDataType.All
            });
            this.Renderers.Add(_bidLiquidityChangesSplitColumnRenderer = new LiquidityChangesColumnRenderer(GeneralSettings, model, _scalperData.LiquidityChangesCache, NativeControl)
            {
                Name = "Bid Liquidity changes",
                DataType = LiquidityChangesDataType.Bid,
                ContentAligment = NativeAlignment.Right
            });
            this.Renderers.Add(_askLiquidityChangesSplitColumnRenderer = new LiquidityChangesColumnRenderer(GeneralSettings, model, _scalperData.LiquidityChangesCache, NativeControl)
            {
                Name = "Ask Liquidity changes",
                DataType = LiquidityChangesDataType.Ask
            });
            this.Renderers.Add(_quantityLiquidityChangesColumnRenderer = new LiquidityChangesQuantityColumnRenderer(GeneralSettings, model, _scalperData.LiquidityChangesCache, NativeControl)
            {
                Name = "Quantity liquidity changes",
                DataType = LiquidityChangesDataType.All
            });
            this.Renderers.Add(_bidQuantityLiquidityChangesSplitColumnRenderer = new LiquidityChangesQuantityColumnRenderer(GeneralSettings, model, _scalperData.LiquidityChangesCache, NativeControl)
            {
                Name = "Bid Quantity liquidity changes",
                DataType = LiquidityChangesDataType.Bid,
                ContentAligment = NativeAlignment.Right
            });
            this.Renderers.Add(_askQuantityLiquidityChangesSplitColumnRenderer = new LiquidityChangesQuantityColumnRenderer(GeneralSettings, model, _scalperData.LiquidityChangesCache, NativeControl)
            {
                Name = "Ask Quantity liquidity changes",
                DataType = LiquidityChangesDataType.Ask
            });
            this.Renderers.Add(_cumulativeChangesColumnRenderer = new CumulativeChangesColumnRenderer(GeneralSettings, model, _scalperData.LiquidityChangesCache, NativeControl)
            {
                Name = "Cumulative changes",
                DataType = LiquidityChangesDataType.All
            });
            this.Renderers.Add(_bidCumulativeChangesSplitColumnRenderer = new CumulativeChangesColumnRenderer(GeneralSettings, model, _scalperData.LiquidityChangesCache, NativeControl)
            {
                Name = "Bid Cumulative changes",
                DataType = LiquidityChangesDataType.Bid,
                ContentAligment = NativeAlignment.Right
            });
            this.Renderers.Add(_askCumulativeChangesSplitColumnRenderer = new CumulativeChangesColumnRenderer(GeneralSettings, model, _scalperData.LiquidityChangesCache, NativeControl)
            {
                Name = "Ask Cumulative changes",
                DataType = LiquidityChangesDataType.Ask
            });
            this.Renderers.Add(_commentRenderer = new CommentRenderer(GeneralSettings, _scalperData, model, NativeControl)
            {
                Name = "Comment"
            });
            // The three recent trade size columns start hidden, and their reset events are routed
            // to the shared recent-levels cache further down.
            this.Renderers.Add(_recentLastTradeSizeRenderer = new RecentLastTradeSizeRenderer(GeneralSettings, model, NativeControl)
            {
                Name = "Recent last trade size",
                Visible = false
            });
            this.Renderers.Add(_recentBidTradeSizeRenderer = new RecentBidTradeSizeRenderer(GeneralSettings, model, true, NativeControl)
            {
                Name = "Recent bid trade size",
                Visible = false
            });
            this.Renderers.Add(_recentAskTradeSizeRenderer = new RecentAskTradeSizeRenderer(GeneralSettings, model, true, NativeControl)
            {
                Name = "Recent ask trade size",
                Visible = false
            });
            this.Renderers.Add(_imbalanceRenderer = new ImbalanceRenderer(GeneralSettings, _scalperData, NativeControl)
            {
                Name = "Sell imbalance"
            });
            this.Renderers.Add(_cumulativeRenderer = new CumulativeRenderer(GeneralSettings, model, NativeControl)
            {
                Name = "Sell cumulative",
                Visible = false
            });
            this.Renderers.Add(_profitLossRenderer = new ProfitLossRenderer(GeneralSettings, model, NativeControl)
            {
                Name = "Profit and Loss",
                Visible = false
            });
            // The five volume analysis columns differ only in FieldType and UniqueID, start
            // hidden, and are reloaded together by RequestReloadVolumeAnalysisColumns.
            this.Renderers.Add(_volumeAnalysisProfileColumnRenderer = new VolumeAnalysisRenderer(GeneralSettings, model, NativeControl)
            {
                Name = "Volume Analysis",
                FieldType = (VolumeAnalysisField)3,
                UniqueID = 1,
                Visible = false
            });
            this.Renderers.Add(_volumeAnalysisDeltaColumnRenderer = new VolumeAnalysisRenderer(GeneralSettings, model, NativeControl)
            {
                Name = "Volume Analysis Profile",
                FieldType = 0,
                UniqueID = 2,
                Visible = false
            });
            this.Renderers.Add(_volumeAnalysisPocColumnRenderer = new VolumeAnalysisRenderer(GeneralSettings, model, NativeControl)
            {
                Name = "Volume poc",
                FieldType = (VolumeAnalysisField)13,
                UniqueID = 3,
                Visible = false
            });
            this.Renderers.Add(_volumeAnalysisVahColumnRenderer = new VolumeAnalysisRenderer(GeneralSettings, model, NativeControl)
            {
                Name = "Volume VAH",
                FieldType = (VolumeAnalysisField)15,
                UniqueID = 4,
                Visible = false
            });
            this.Renderers.Add(_volumeAnalysisValColumnRenderer = new VolumeAnalysisRenderer(GeneralSettings, model, NativeControl)
            {
                Name = "Volume VAL",
                FieldType = (VolumeAnalysisField)6,
                UniqueID = 5,
                Visible = false
            });

            // Added now, after the other columns, although it was created earlier.
            this.Renderers.Add(_sellTradesColumnRenderer);
            // Each column's reset request is routed to a handler that clears only the matching
            // part of a shared cache, so resetting one column does not clear the data of another.
            _recentBidTradeSizeRenderer.ResetRecentCumulativeSize += ResetRecentCumulativeSizeColumns;
            _recentBidTradeSizeRenderer.ResetRecentCumulativeSizeMouseWheel += ResetRecentCumulativeSizeColumns;
            _liquidityChangesColumnRenderer.ResetRecentCumulativeSize += this.ResetLiquidityChangesColumns;
            _bidLiquidityChangesSplitColumnRenderer.ResetRecentCumulativeSize += this.ResetBidLiquidityChangesColumns;
            _askLiquidityChangesSplitColumnRenderer.ResetRecentCumulativeSize += this.ResetAskLiquidityChangesColumns;
            _quantityLiquidityChangesColumnRenderer.ResetRecentCumulativeSize += this.ResetQuantityLiquidityChangesColumns;
            _bidQuantityLiquidityChangesSplitColumnRenderer.ResetRecentCumulativeSize += this.ResetBidQuantityLiquidityChangesColumns;
            _askQuantityLiquidityChangesSplitColumnRenderer.ResetRecentCumulativeSize += this.ResetAskQuantityLiquidityChangesColumns;
            _cumulativeChangesColumnRenderer.ResetRecentCumulativeSize += this.ResetCumulativeChangesColumns;
            _bidCumulativeChangesSplitColumnRenderer.ResetRecentCumulativeSize += this.ResetBidCumulativeChangesColumns;
            _askCumulativeChangesSplitColumnRenderer.ResetRecentCumulativeSize += this.ResetAskCumulativeChangesColumns;
            _recentAskTradeSizeRenderer.ResetRecentCumulativeSize += ResetRecentCumulativeSizeColumns;
            _recentAskTradeSizeRenderer.ResetRecentCumulativeSizeMouseWheel += ResetRecentCumulativeSizeColumns;

            // The order here sets the initial ColumnNumber values and therefore the initial
            // left-to-right order. Only renderers listed here are laid out as columns and can be
            // resized by dragging; the strips, header and overlays are placed separately in
            // LayoutRenderers.
            _autoSizedRenderers.AddRange(new DOMRendererBase[]
                {
                    _buySellTradesColumnRenderer,
                    _buyTradesColumnRenderer,

                    _bidSizeColumnRenderer,
                    _priceColumnRenderer,
                    _allSizeColumnRenderer,
                    _askSizeColumnRenderer,

                    _sellTradesColumnRenderer,

                    _bidLiquidityChangesSplitColumnRenderer,
                    _liquidityChangesColumnRenderer,
                    _askLiquidityChangesSplitColumnRenderer,

                    _bidQuantityLiquidityChangesSplitColumnRenderer,
                    _quantityLiquidityChangesColumnRenderer,
                    _askQuantityLiquidityChangesSplitColumnRenderer,

                    _commentRenderer,

                    _recentLastTradeSizeRenderer,
                    _recentBidTradeSizeRenderer,
                    _recentAskTradeSizeRenderer,
                    _cumulativeRenderer,
                    _imbalanceRenderer,
                    _profitLossRenderer,

                    _volumeAnalysisProfileColumnRenderer,
                    _volumeAnalysisDeltaColumnRenderer,
                    _volumeAnalysisPocColumnRenderer,
                    _volumeAnalysisVahColumnRenderer,
                    _volumeAnalysisValColumnRenderer
                });

            // Numbers the columns in list order and routes each column's width and visibility
            // changes back to this control, which owns all width calculations.
            int i = 0;

            foreach (var renderer in _autoSizedRenderers)
            {
                renderer.ColumnNumber = i++;
                renderer.WidthRatioChanged += OnAnyRendererWidthChanged;
                renderer.VisibilityChanged += OnAnyRendererVisibilityChanged;
                renderer.PointToScreenConverter = NativeControl;
                renderer.SupportAutoSizeColumns = this;
            }

            // Each split trades column keeps a reference to the other side.
            _buyTradesColumnRenderer.OppositeSideRenderer = _sellTradesColumnRenderer;
            _sellTradesColumnRenderer.OppositeSideRenderer = _buyTradesColumnRenderer;

            // The total bar, the level renderer and the settings header receive the managed list
            // itself, so they see later sorting and visibility changes.
            this.Renderers.Add(_totalBarRenderer = new TotalBarRenderer(GeneralSettings, model, _autoSizedRenderers));

            this.Renderers.Add(_levelRenderer = new LevelRenderer(model)
            {
                AutoSizedRenderers = _autoSizedRenderers
            });
            this.Renderers.Add(_settings = new SettingsRenderer(GeneralSettings)
            {
                Name = "Settings",
                AllowSetColumnsVisibility = true,
                AutoSizedRenderers = _autoSizedRenderers
            });
            _settings.AutoSizedColumnsChanged += SettingsOnAutoSizedColumnsChanged;
            this.Renderers.Add(_newOrderSizesRenderer);
            this.Renderers.Add(_orderParameters = new OrderParametersRenderer(model));
            this.Renderers.Add(_dataLatencyRenderer = new DataLatencyRenderer(GeneralSettings, _scalperData, NativeControl, dataLatencyObserver));
            this.Renderers.Add(_newOrderTooltipRenderer = new OrderCursorHintRenderer(this, this, visualTradingController, this));
            // Defaults are applied through the public setters. The first setter that calls
            // LayoutRenderers also performs the one-time even split of column widths.
            DayMapVisible = false;
            SplitSizeColumns = true;
            SplitBuySellColumns = true;
            SplitLiquidityChangesColumns = false;
            SplitLiquidityChangesNumbersColumns = false;
            ShowImbalance = true;
            ShowCumulative = false;
            ShowComments = false;
            ShowRecentLastTradeSize = false;
            ShowRecentAskTradeSize = false;
            ShowRecentBidTradeSize = false;
            ShowLiquidityChanges = false;
            ShowLiquidityChangesNumbers = false;
            SplitCumulativeChangesColumns = false;
            ShowCumulativeChanges = false;
            // Set directly, without its setter, so this column is marked hidden for the settings
            // header even though the split mode is off.
            _cumulativeChangesColumnRenderer.Hidden = true;
            ShowNewOrderTradingToolTip = true;
        }

        /// <summary>
        /// Clears the selected kinds of data for one side, or for all, in the shared liquidity
        /// changes cache; does nothing if the data model is missing.
        /// </summary>
        private void ResetLiquidityChanges(bool cumulative = false, bool quantity = false, bool liquidity = false, LiquidityChangesDataType dataType = LiquidityChangesDataType.All)
        {
            _scalperData?.LiquidityChangesCache.Reset(cumulative, quantity, liquidity, dataType);
        }

        /// <summary>
        /// Public so the recent trade size renderers can clear the shared recent-levels cache for
        /// the given level types; also wired to their mouse-wheel reset event.
        /// </summary>
        public void ResetRecentCumulativeSizeColumns(RecentCumulativeLevelType levelTypes)
        {
            _scalperData?.RecentCumulativeLevelsCache.Reset(levelTypes);
        }

        /// <summary>
        /// A column shown or hidden from elsewhere, for example by the settings header, gets the
        /// same renormalise, layout and repaint sequence as the setters.
        /// </summary>
        private void OnAnyRendererVisibilityChanged(ScalperRendererBase renderer)
        {
            ApplyStaticColumnSizes();
            LayoutRenderers();
            RedrawBuffer();
        }

        /// <summary>
        /// Unpacks the event arguments and forwards them to the overload that does the resizing.
        /// </summary>
        private void OnAnyRendererWidthChanged(ColumnWidthChangedEventArgs arg)
        {
            this.OnAnyRendererWidthChanged(arg.Column, arg.NewWidth);
        }

        /// <summary>
        /// Only layout is needed here; ratios are not renormalised.
        /// </summary>
        private void SettingsOnAutoSizedColumnsChanged()
        {
            LayoutRenderers();
        }

        /// <summary>
        /// Unsubscribes the width handlers, the position bar handler and the recent trade size
        /// resets before disposing the owned renderers and the data model, then lets the base class
        /// finish.
        /// </summary>
        public override void Dispose()
        {
            foreach (var renderer in _autoSizedRenderers)
                renderer.WidthRatioChanged -= OnAnyRendererWidthChanged;

            _positionInfoRenderer.VisabilityChanged -= LayoutRenderers;

            if (_recentBidTradeSizeRenderer != null)
            {
                _recentBidTradeSizeRenderer.ResetRecentCumulativeSize -= ResetRecentCumulativeSizeColumns;
                _recentBidTradeSizeRenderer.ResetRecentCumulativeSizeMouseWheel -= ResetRecentCumulativeSizeColumns;
            }
            if (_recentAskTradeSizeRenderer != null)
            {
                _recentAskTradeSizeRenderer.ResetRecentCumulativeSize -= ResetRecentCumulativeSizeColumns;
                _recentAskTradeSizeRenderer.ResetRecentCumulativeSizeMouseWheel -= ResetRecentCumulativeSizeColumns;
            }

            _positionInfoRenderer?.Dispose();

            _centerLineRenderer?.Dispose();

            _scalperData?.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// The position renderer is not in Renderers, so it is localised separately.
        /// </summary>
        public override void Localize()
        {
            base.Localize();
            _positionInfoRenderer?.Localize();
            Renderers?.ForEach(r => r.Localize());
        }

        /// <summary>
        /// Computes every rectangle from top to bottom. Example at 400 × 600 with the day map,
        /// header, position bar and a 20 px tick: topOffset = 30 + 24 = 54, bottomLine = 600 − 30 −
        /// 20 = 550, so the columns get height 496.
        /// </summary>
        protected override void LayoutRenderers()
        {
            base.LayoutRenderers();

            int topOffset = 0;
            if (_dayMap.Visible)
            {
                _dayMap.Rectangle = new Rectangle(0, topOffset, Bounds.Width, 30);
                topOffset += _dayMap.Rectangle.Height;
            }

            if (_settings.Visible)
            {
                _settings.Rectangle = new Rectangle(0, topOffset, Bounds.Width, 24);
                topOffset += _settings.Rectangle.Height;
            }
            // The bottom rows are stacked upward from the bottom edge: the position bar is the
            // lowest, with the total bar above it.
            int bottomLine = Bounds.Height;

            if (_positionInfoRenderer.Visible)
            {
                bottomLine -= 30;
                _positionInfoRenderer.ControlBounds = new Rectangle(0, bottomLine, Bounds.Width, 30);
            }

            if (_totalBarRenderer.Visible)
            {
                // The total bar is exactly one price row tall, using the model's row height.
                bottomLine -= model.Tick_HeightPixel;
                _totalBarRenderer.Rectangle = new Rectangle(0, bottomLine, Bounds.Width, model.Tick_HeightPixel);
            }

            // Clamped at zero so a control too small for its header and footer rows gets an empty
            // level area rather than a negative height.
            var height = Math.Max(bottomLine - topOffset, 0);
            _levelRenderer.Rectangle = new Rectangle(0, topOffset, Bounds.Width, height);
            _centerLineRenderer.ControlBounds = _levelRenderer.Rectangle;

            // On the very first layout every column starts with an equal share, which gives
            // ApplyStaticColumnSizes valid ratios to normalise from then on.
            if (!_initialAutosizingApplied)
            {
                EvenlyResizeColumnsAcrossWidth();
                _initialAutosizingApplied = true;
            }

            // In auto mode each width is ratio × Bounds.Width truncated to int, and the last
            // visible column takes what remains so rounding leaves no gap: at width 401 with three
            // columns of 1/3, the widths are 133, 133 and 135.
            if (_autoSizeColumns)
            {
                int xOffset = 0;
                var items = _autoSizedRenderers.Where(x => x.Visible);

                // Except works as a set difference, so the last visible column is excluded from
                // the loop; it is placed after the loop.
                var lastItem = items.LastOrDefault();

                foreach (var item in items.Except(new[] { lastItem }))
                {
                    int width = (int)(item.WidthRatio * Bounds.Width);
                    item.Rectangle = new Rectangle(xOffset, topOffset, width, height);
                    xOffset += width;
                }

                // Null only when no column is visible, in which case nothing is placed.
                if (lastItem != null)
                    lastItem.Rectangle = new Rectangle(xOffset, topOffset, Bounds.Width - xOffset, height);
            }
            else
            {
                // In manual mode WidthRatio is a pixel width, floored at MinColumnWidth; columns
                // are placed left to right and may be narrower or wider than the control.
                int xOffset = 0;
                var items = _autoSizedRenderers.Where(x => x.Visible);

                foreach (var item in items)
                {
                    int width = Math.Max((int)item.WidthRatio, MinColumnWidth);
                    item.Rectangle = new Rectangle(xOffset, topOffset, width, height);
                    xOffset += width;
                }
            }

            // The model gets the level area height, which decides how many price rows fit.
            model.Height = height;

            _newOrderSizesRenderer.Rectangle =
            _newOrderTooltipRenderer.Rectangle =
                new Rectangle(Bounds.Left, topOffset, Bounds.Width, height);

            // The order parameters overlay follows the price column's rectangle, and the data
            // latency indicator uses the full bounds.
            _orderParameters.Rectangle = _priceColumnRenderer.Rectangle;
            _dataLatencyRenderer.Rectangle = Bounds;
        }

        /// <summary>
        /// Public entry point that just reruns layout with the current ratios.
        /// </summary>
        public void ApplyColumnSizes()
        {
            LayoutRenderers();
        }

        /// <summary>
        /// Lets each visible column compute its own fitting width, then lays out once for all of
        /// them.
        /// </summary>
        public void FitAllColumnsWidth()
        {
            foreach (var column in _autoSizedRenderers)
            {
                if (!column.Visible)
                    continue;

                column.FitWidth();
            }

            LayoutRenderers();
        }

        /// <summary>
        /// Rescales WidthRatio so the visible columns add up to 1. Example: visible ratios 0.3, 0.3
        /// and 0.6 sum to 1.2 and become 0.25, 0.25 and 0.5. Skipped before the first layout,
        /// before Populate, and in manual mode.
        /// </summary>
        private void ApplyStaticColumnSizes()
        {
            if (!_initialAutosizingApplied)
                return;

            if (!_isPopulated)
                return;

            if (!_autoSizeColumns)
                return;

            var visibleColumnsTotalWidth = _autoSizedRenderers
                .Where(x => x.Visible)
                .Sum(x => x.WidthRatio);

            // Hidden columns are divided by the same total, so their shares stay in proportion if
            // they are shown again.
            foreach (var column in _autoSizedRenderers)
                column.WidthRatio /= visibleColumnsTotalWidth;
        }

        /// <summary>
        /// Gives every managed column, hidden ones included, a share of 1 divided by the number of
        /// visible columns: with 8 visible columns each gets 0.125.
        /// </summary>
        private void EvenlyResizeColumnsAcrossWidth()
        {
            if (!_autoSizeColumns)
                return;

            int visibleColumnsCount = _autoSizedRenderers.Count(x => x.Visible);

            foreach (var column in _autoSizedRenderers)
                column.WidthRatio = 1.0 / visibleColumnsCount;
        }

        /// <summary>
        /// Handles a drag of one column's edge. In auto mode the width taken or given up comes out
        /// of the next visible column, so the total stays at the full width; in manual mode only
        /// the dragged column's pixel width changes.
        /// </summary>
        private void OnAnyRendererWidthChanged(DOMRendererBase sourceColumn, int newWidth)
        {
            if (_autoSizeColumns)
            {
                // The floor is MinColumnWidth, or the column's current width if that is already
                // smaller, so a narrow column is not forced to grow just because it was touched.
                int columnVisibleMinWidth = Math.Min(MinColumnWidth, sourceColumn.Rectangle.Width);
                newWidth = Math.Max(newWidth, columnVisibleMinWidth);

                double newRelativeWidth = (double)newWidth / Bounds.Width;

                // Neighbour search relies on the list order that Populate sorted by ColumnNumber.
                int columnIndex = _autoSizedRenderers.IndexOf(sourceColumn) + 1;
                var nextColumn = _autoSizedRenderers
                    .Skip(columnIndex)
                    .FirstOrDefault(x => x.Visible);

                // Dragging the last visible column does nothing in auto mode, since there is no
                // neighbour to absorb the change.
                if (nextColumn == null)
                    return;

                var minRelativeWidth = (double)MinColumnWidth / Bounds.Width;

                // The current column may grow only until the next one is down to MinColumnWidth.
                // Example at width 400: both at 0.25 and dragged to 180 px, so 0.45 is requested;
                // the limit is 0.25 + 0.25 − 0.05 = 0.45.
                var maxWidthOfCurrentColumn = sourceColumn.WidthRatio + nextColumn.WidthRatio - minRelativeWidth;
                sourceColumn.WidthRatio = Math.Min(newRelativeWidth, maxWidthOfCurrentColumn);
                // The next column takes whatever the other visible columns leave, which keeps the
                // visible sum at exactly 1; in the example, with the other columns totalling 0.5,
                // it becomes 1 − 0.95 = 0.05.
                nextColumn.WidthRatio = 1 - _autoSizedRenderers
                    .Where(x => x.Visible)
                    .Except(new[] { nextColumn })
                    .Sum(x => x.WidthRatio);
            }
            else
                // still preserving the minimal column width
                sourceColumn.WidthRatio = Math.Max(newWidth, MinColumnWidth);

            LayoutRenderers();
        }

        /// <summary>
        /// The position bar and center line are drawn after the base renderers, and the
        /// edit-quantity prompt last, so each sits on top of what came before.
        /// </summary>
        public override void Draw(Graphics gr)
        {
            base.Draw(gr);
            _positionInfoRenderer.Draw(gr);
            _centerLineRenderer.Draw(gr);

            // The prompt box is 150 × 70, offset from the centre by 75 left and 25 up, and filled
            // with the theme's secondary background at alpha 240 so the ladder barely shows
            // through.
            if (InEditQuantityMode)
            {
                var textBounds = new Rectangle(Bounds.Width / 2 - 75, Bounds.Height / 2 - 25, 150, 70);
                gr.FillRectangle(
                    new SolidBrush(Color.FromArgb(240, ThemeManager.Instance.CurrentTheme.SecondaryBackColor)),
                    textBounds);
                gr.DrawRectangle(new Pen(ThemeManager.Instance.CurrentTheme.AccentColor), textBounds);

                gr.DrawString(loc._("Set the new quantity and" + Environment.NewLine + "press ENTER", null, "DOM"), GeneralSettings.MainTextFont,
                    new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor),
                    textBounds.Left + 10, textBounds.Top + 10);
            }
        }

        /// <summary>
        /// Applies one queued scroll position per call: it sets the model's top tick, recalculates
        /// the rows, and recomputes the center line only while it is shown.
        /// </summary>
        protected override void AnimateScrolling()
        {
            if (model.animationQueue.Count > 0)
            {
                double value;
                // The dequeued value becomes the new top tick; model and _scalperData are the same
                // object, so the count check above applies to this queue.
                _scalperData.animationQueue.TryDequeue(out value);

                _scalperData.Tick_Top = value;
                model.RecalculateItems();
                if (ShowCenterLine)
                    _centerLineRenderer?.Calculate();
                RedrawBuffer();
            }
        }

        /// <summary>
        /// The position and center line renderers are not refreshed by the base class, so they
        /// receive the theme change here.
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            _positionInfoRenderer?.ThemeChanged(true);
            _centerLineRenderer?.OnThemeChanged();
        }

        /// <summary>
        /// The position bar is recalculated before the base timer work runs.
        /// </summary>
        protected override void InstanceOnTimer1BackgrEvent()
        {
            _positionInfoRenderer?.Recalculate();
            base.InstanceOnTimer1BackgrEvent();
        }

        /// <summary>
        /// Only a click inside the visible position bar is passed to it; every click still reaches
        /// the base handler afterwards.
        /// </summary>
        protected override void ProcessMouseDown(ScalperMouseNativeEventArgs e)
        {
            if (_positionInfoRenderer != null)
                if (_positionInfoRenderer.Visible)
                    if (_positionInfoRenderer.ControlBounds.Contains(e.Location))
                        _positionInfoRenderer.ProcessMouseDown(e);
            base.ProcessMouseDown(e);
        }

        /// <summary>
        /// Over either split trades column the delay is set to the largest int value, otherwise to
        /// 5.
        /// </summary>
        protected override void ProcessMouseMove(ScalperMouseNativeEventArgs e)
        {
            base.ProcessMouseMove(e);

            _autoScrollDelay = ((_buyTradesColumnRenderer.Rectangle.Contains(e.Location)
                || _sellTradesColumnRenderer.Rectangle.Contains(e.Location)) ? Int32.MaxValue : 5);
        }

        protected override void ProcessMouseLeave(EventArgs e)
        {
            _positionInfoRenderer.ProcessMouseLeave(e);
            base.ProcessMouseLeave(e);
        }

        /// <summary>
        /// The center line position depends on the scale, so it is recalculated after a reset when
        /// shown.
        /// </summary>
        public override void ResetScale()
        {
            base.ResetScale();
            if (ShowCenterLine)
                _centerLineRenderer.Calculate();
        }

        /// <summary>
        /// Collects the prices from the buy column and then the sell column into one list;
        /// duplicates are kept.
        /// </summary>
        public ICollection<double> GetTradeObjectsPrices()
        {
            List<double> list = new List<double>();
            if (_buyTradesColumnRenderer is not null)
                list.AddRange(_buyTradesColumnRenderer.GetTradeObjectsPrices());

            if (_sellTradesColumnRenderer is not null)
                list.AddRange(_sellTradesColumnRenderer.GetTradeObjectsPrices());

            return list;
        }

        /// <summary>
        /// The getter appends this control's items to the base list. The numeric argument on each
        /// item is a group value passed through as given, and many items repeat the "Footer" text
        /// while the key tells them apart.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settingItems = base.Settings;

                // The position bar settings are included always but are hidden from the user when
                // trading is not allowed.
                settingItems.Add(new SettingItemGroup("Header", _positionInfoRenderer.Settings, 0)
                {
                    VisibilityMode = model.IsTradingAllowed ? VisibilityMode.Visible : VisibilityMode.Hidden
                });
                settingItems.Add(new SettingItemGroup("Center Line", _centerLineRenderer.Settings, 0));

                settingItems.Add(new SettingItemBoolean("SplitSizeColumns", SplitSizeColumns, 15)
                { Text = loc._("Split size columns", null, "DOM") });
                settingItems.Add(new SettingItemBoolean("SplitLiquidityChangesColumns", SplitLiquidityChangesColumns, 15)
                { Text = loc._("Split liquidity change columns", null, "DOM") });
                settingItems.Add(new SettingItemBoolean("SplitLiquidityChangesNumbersColumns", SplitLiquidityChangesNumbersColumns, 15)
                { Text = loc._("Split changes quantity columns", null, "DOM") });
                settingItems.Add(new SettingItemBoolean("SplitBuySellColumns", SplitBuySellColumns, 16)
                { Text = loc._("Split Buy/Sell columns", null, "DOM") });
                settingItems.Add(new SettingItemBoolean("ShowNewOrderTradingToolTip", ShowNewOrderTradingToolTip, 17)
                { Text = loc._("New order quantity tooltip", null, "DOM") });

                //footer
                settingItems.Add(new SettingItemBooleanSwitcher("ShowRecentLastTradeSize", ShowRecentLastTradeSize, 10)
                { Text = loc._("Footer", null, "DOM") });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowRecentBidTradeSize", ShowRecentBidTradeSize, 10)
                { Text = loc._("Footer", null, "DOM") });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowRecentAskTradeSize", ShowRecentAskTradeSize, 10)
                { Text = loc._("Footer", null, "DOM") });

                // Each bid/ask pair and its combined alternative are shown or hidden according to
                // the split mode, so only the form currently in use is offered; this item also
                // carries the imbalance renderer's separator group.
                settingItems.Add(new SettingItemBooleanSwitcher("ShowImbalance", ShowImbalance, 10)
                { Text = loc._("Footer", null, "DOM"), SeparatorGroup = _imbalanceRenderer?.HighlightValueSeparator });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowCumulative", ShowCumulative, 10)
                { Text = loc._("Footer", null, "DOM") });

                // Liquidity change footer
                settingItems.Add(new SettingItemBooleanSwitcher("ShowBidLiquidityChanges", ShowBidLiquidityChanges, 10)
                { Text = loc._("Footer", null, "DOM"), VisibilityMode = SplitLiquidityChangesColumns ? VisibilityMode.Visible : VisibilityMode.Hidden });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowAskLiquidityChanges", ShowAskLiquidityChanges, 10)
                { Text = loc._("Footer", null, "DOM"), VisibilityMode = SplitLiquidityChangesColumns ? VisibilityMode.Visible : VisibilityMode.Hidden });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowLiquidityChanges", ShowLiquidityChanges, 10)
                { Text = loc._("Footer", null, "DOM"), VisibilityMode = SplitLiquidityChangesColumns ? VisibilityMode.Hidden : VisibilityMode.Visible });

                settingItems.Add(new SettingItemBooleanSwitcher("ShowBidLiquidityChangesNumbers", ShowBidLiquidityChangesNumbers, 10)
                { Text = loc._("Footer", null, "DOM"), VisibilityMode = SplitLiquidityChangesNumbersColumns ? VisibilityMode.Visible : VisibilityMode.Hidden });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowAskLiquidityChangesNumbers", ShowAskLiquidityChangesNumbers, 10)
                { Text = loc._("Footer", null, "DOM"), VisibilityMode = SplitLiquidityChangesNumbersColumns ? VisibilityMode.Visible : VisibilityMode.Hidden });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowLiquidityChangesNumbers", ShowLiquidityChangesNumbers, 10)
                { Text = loc._("Footer", null, "DOM"), VisibilityMode = SplitLiquidityChangesNumbersColumns ? VisibilityMode.Hidden : VisibilityMode.Visible });

                settingItems.Add(new SettingItemBooleanSwitcher("ShowComments", ShowComments, 10)
                { Text = loc._("Footer", null, "DOM") });

                // Current bid size column and prices
                settingItems.Add(new SettingItemBooleanSwitcher("ShowBidSize", ShowBidSize, 10)
                { Text = loc._("Footer", null, "DOM"), VisibilityMode = SplitSizeColumns ? VisibilityMode.Visible : VisibilityMode.Hidden });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowAskSize", ShowAskSize, 10)
                { Text = loc._("Footer", null, "DOM"), VisibilityMode = SplitSizeColumns ? VisibilityMode.Visible : VisibilityMode.Hidden });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowSize", ShowSize, 10)
                { Text = loc._("Footer", null, "DOM"), VisibilityMode = SplitSizeColumns ? VisibilityMode.Hidden : VisibilityMode.Visible });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowPrice", ShowPrice, 10)
                { Text = loc._("Footer", null, "DOM") });

                // Last trade sizes

                settingItems.Add(new SettingItemBooleanSwitcher("ShowBuy", ShowBuy, 10)
                { Text = loc._("Footer", null, "DOM"), VisibilityMode = SplitBuySellColumns ? VisibilityMode.Visible : VisibilityMode.Hidden });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowSell", ShowSell, 10)
                { Text = loc._("Footer", null, "DOM"), VisibilityMode = SplitBuySellColumns ? VisibilityMode.Visible : VisibilityMode.Hidden });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowBuySell", ShowBuySell, 10)
                { Text = loc._("Footer", null, "DOM"), VisibilityMode = SplitBuySellColumns ? VisibilityMode.Hidden : VisibilityMode.Visible });
                settingItems.Add(new SettingItemBooleanSwitcher("ShowProfitLoss", ShowProfitLoss, 10)
                { Text = loc._("Footer", null, "DOM") });

                // Saved under the same key that the setter reads first.
                settingItems.Add(new SettingItemBoolean("AutoSizeColumns", AutoSizeColumns, 10)
                { Text = loc._("Autosize columns", null, "DOM") });

                return settingItems;
            }
            // Applies saved settings by key; missing keys leave the current value unchanged.
            set
            {
                SettingsHolder settingsHolder = new SettingsHolder(value);
                // The sizing mode is restored before everything else, so the layout triggered by
                // the later setters already uses the saved mode.
                if (settingsHolder.TryGetValue("AutoSizeColumns", out SettingItem setting))
                    AutoSizeColumns = (bool)setting.Value;

                base.Settings = value;

                if (settingsHolder.TryGetValue("Header", out setting))
                    _positionInfoRenderer.Settings = (IList<SettingItem>)setting.Value;

                if (settingsHolder.TryGetValue("Center Line", out setting))
                    _centerLineRenderer.Settings = (IList<SettingItem>)setting.Value;

                // Split modes are applied before the individual Show toggles, because each split
                // setter overwrites the Visible flags of both forms and the saved visibility must
                // win.
                if (settingsHolder.TryGetValue("SplitSizeColumns", out setting))
                    SplitSizeColumns = (bool)setting.Value;

                if (settingsHolder.TryGetValue("SplitLiquidityChangesColumns", out setting))
                    SplitLiquidityChangesColumns = (bool)setting.Value;
                if (settingsHolder.TryGetValue("SplitLiquidityChangesNumbersColumns", out setting))
                    SplitLiquidityChangesNumbersColumns = (bool)setting.Value;
                if (settingsHolder.TryGetValue("SplitBuySellColumns", out setting))
                    SplitBuySellColumns = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowImbalance", out setting))
                    ShowImbalance = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowCumulative", out setting))
                    ShowCumulative = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowRecentLastTradeSize", out setting))
                    ShowRecentLastTradeSize = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowRecentAskTradeSize", out setting))
                    ShowRecentAskTradeSize = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowRecentBidTradeSize", out setting))
                    ShowRecentBidTradeSize = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowBidLiquidityChanges", out setting))
                    ShowBidLiquidityChanges = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowAskLiquidityChanges", out setting))
                    ShowAskLiquidityChanges = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowLiquidityChanges", out setting))
                    ShowLiquidityChanges = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowBidLiquidityChangesNumbers", out setting))
                    ShowBidLiquidityChangesNumbers = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowAskLiquidityChangesNumbers", out setting))
                    ShowAskLiquidityChangesNumbers = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowLiquidityChangesNumbers", out setting))
                    ShowLiquidityChangesNumbers = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowComments", out setting))
                    ShowComments = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowNewOrderTradingToolTip", out setting))
                    ShowNewOrderTradingToolTip = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowBidSize", out setting))
                    ShowBidSize = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowAskSize", out setting))
                    ShowAskSize = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowSize", out setting))
                    ShowSize = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowPrice", out setting))
                    ShowPrice = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowBuy", out setting))
                    ShowBuy = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowSell", out setting))
                    ShowSell = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowBuySell", out setting))
                    ShowBuySell = (bool)setting.Value;

                if (settingsHolder.TryGetValue("ShowProfitLoss", out setting))
                    ShowProfitLoss = (bool)setting.Value;
            }
        }

        /// <summary>
        /// Holding exactly Shift, with no other modifier, inverts the UseStopInsteadLimit general
        /// setting, choosing between the limit and stop types found by InitOrderTypes. Either may
        /// be null when no symbol is fully loaded.
        /// </summary>
        public OrderType OrderType
        {
            get
            {
                bool useStop = GeneralSettings.UseStopInsteadLimit;
                if (NativeControl.ModifierKeys == NativeModifierKeys.Shift)
                    useStop = !useStop;

                if (!useStop)
                    return _limitOrderTypeWithTif;
                else
                    return _stopOrderTypeWithTif;
            }
        }

        /// <summary>
        /// Picks the first limit and first stop order type on the symbol's connection, and only
        /// when the symbol is fully loaded; otherwise both are cleared.
        /// </summary>
        private void InitOrderTypes()
        {
            if (model.Symbol != null && model.Symbol.State == BusinessObjectState.Fully)
            {
                _limitOrderTypeWithTif = Core.Instance.OrderTypes.FirstOrDefault(IsCorrectOrderType);
                _stopOrderTypeWithTif = Core.Instance.OrderTypes.FirstOrDefault(IsStopOrderType);
            }
            else
            {
                _limitOrderTypeWithTif = null;
                _stopOrderTypeWithTif = null;
            }
        }

        /// <summary>
        /// Asks each volume analysis column to load its data again; the columns are null-checked
        /// because this handler can fire before they exist.
        /// </summary>
        public void RequestReloadVolumeAnalysisColumns()
        {
            _volumeAnalysisProfileColumnRenderer?.RequestDataLoad(false);
            _volumeAnalysisDeltaColumnRenderer?.RequestDataLoad(false);
            _volumeAnalysisPocColumnRenderer?.RequestDataLoad(false);
            _volumeAnalysisVahColumnRenderer?.RequestDataLoad(false);
            _volumeAnalysisValColumnRenderer?.RequestDataLoad(false);
        }

        /// <summary>
        /// Trade columns are rebuilt, volume analysis data is cleared, and comments and the center
        /// line are reset, since their data is bucketed by tick size.
        /// </summary>
        private void OnCustomTickSizeChanged()
        {
            _buyTradesColumnRenderer?.ResetData();
            _sellTradesColumnRenderer?.ResetData();
            _buySellTradesColumnRenderer?.ResetData();

            _sellTradesColumnRenderer?.RecalculateData();
            _buyTradesColumnRenderer?.RecalculateData();
            _buySellTradesColumnRenderer?.RecalculateData();

            _volumeAnalysisProfileColumnRenderer?.ClearData();
            _volumeAnalysisDeltaColumnRenderer?.ClearData();
            _volumeAnalysisPocColumnRenderer?.ClearData();
            _volumeAnalysisVahColumnRenderer?.ClearData();
            _volumeAnalysisValColumnRenderer?.ClearData();

            _commentRenderer.Reset();

            _centerLineRenderer?.Reset();
        }

        /// <summary>
        /// No general context menu is shown over any of the three trades columns.
        /// </summary>
        protected override void ShowContextMenu(ScalperMouseNativeEventArgs e)
        {
            if (_buyTradesColumnRenderer.Rectangle.Contains(e.Location)
                || _sellTradesColumnRenderer.Rectangle.Contains(e.Location)
                || _buySellTradesColumnRenderer.Rectangle.Contains(e.Location))
                return;
            base.ShowContextMenu(e);
        }

        /// <summary>
        /// Returns null unless the cursor is over the visible price column.
        /// </summary>
        public IEnumerable<NativeMenuItem> GetHoverRendererContextMenu(ScalperMouseNativeEventArgs e)
        {
            if (_priceColumnRenderer.Visible)
                if (_priceColumnRenderer.Rectangle.Contains(e.Location))
                    return _priceColumnRenderer.GenerateContextMenu();

            return default;
        }

        /// <summary>
        /// Forwards the price to the buy and sell trades columns only; the combined buy/sell column
        /// is not called.
        /// </summary>
        public void Close(double price)
        {
            _buyTradesColumnRenderer.Close(price);
            _sellTradesColumnRenderer.Close(price);
        }

        /// <summary>
        /// A position matches when its connection, account id and symbol all agree with the current
        /// model.
        /// </summary>
        private bool IsCorrectPosition(Position item)
        {
            if (item.ConnectionId != model.Account.ConnectionId)
                return false;

            if (item.Account.Id != model.Account.Id)
                return false;

            if (!model.Symbol.IsCorrectSymbolForTradingObject(item))
                return false;

            return true;
        }

        /// <summary>
        /// Applies the same connection, account and symbol checks as IsCorrectPosition, so
        /// PositionSide reports the side of the first position that matches them.
        /// </summary>
        private bool IsPositionOnAnotherSide(Position item)
        {
            if (item.ConnectionId != model.Account.ConnectionId)
                return false;

            if (item.Account.Id != model.Account.Id)
                return false;

            if (!model.Symbol.IsCorrectSymbolForTradingObject(item))
                return false;

            return true;
        }

        /// <summary>
        /// Triggered by the model's autocenter event; flags the ladder levels for rebuilding.
        /// </summary>
        private void OnAutocenterChanged()
        {
            needUpdateLevel2 = true;
        }

        /// <summary>
        /// The nine handlers below map one column to a cache reset: liquidity, quantity or
        /// cumulative data, for all, bid or ask.
        /// </summary>
        private void ResetLiquidityChangesColumns()
        {
            this.ResetLiquidityChanges(false, false, true, LiquidityChangesDataType.All);
        }

        private void ResetBidLiquidityChangesColumns()
        {
            this.ResetLiquidityChanges(false, false, true, LiquidityChangesDataType.Bid);
        }

        private void ResetAskLiquidityChangesColumns()
        {
            this.ResetLiquidityChanges(false, false, true, LiquidityChangesDataType.Ask);
        }

        private void ResetQuantityLiquidityChangesColumns()
        {
            this.ResetLiquidityChanges(false, true, false, LiquidityChangesDataType.All);
        }

        private void ResetBidQuantityLiquidityChangesColumns()
        {
            this.ResetLiquidityChanges(false, true, false, LiquidityChangesDataType.Bid);
        }

        private void ResetAskQuantityLiquidityChangesColumns()
        {
            this.ResetLiquidityChanges(false, true, false, LiquidityChangesDataType.Ask);
        }

        private void ResetCumulativeChangesColumns()
        {
            this.ResetLiquidityChanges(true, false, false, LiquidityChangesDataType.All);
        }

        private void ResetBidCumulativeChangesColumns()
        {
            this.ResetLiquidityChanges(true, false, false, LiquidityChangesDataType.Bid);
        }

        private void ResetAskCumulativeChangesColumns()
        {
            this.ResetLiquidityChanges(true, false, false, LiquidityChangesDataType.Ask);
        }

        /// <summary>
        /// Both filters need a non-null symbol; InitOrderTypes only calls them once the symbol is
        /// fully loaded.
        /// </summary>
        private bool IsCorrectOrderType(OrderType item)
        {
            return item.Behavior == OrderTypeBehavior.Limit &&
                    item.ConnectionId == model.Symbol.ConnectionId;
        }

        private bool IsStopOrderType(OrderType item)
        {
            return item.Behavior == OrderTypeBehavior.Stop &&
                    item.ConnectionId == model.Symbol.ConnectionId;
        }
    }
}
