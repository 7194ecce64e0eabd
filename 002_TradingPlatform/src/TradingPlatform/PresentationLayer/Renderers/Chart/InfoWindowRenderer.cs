/*
 * Draws a draggable information panel on a chart window and keeps it in step with user settings
 * and mouse input. The panel has three layout components; the docking type picks which one is
 * active. It also has two menu helpers; the display variant picks which one is active. Each draw
 * first runs UpdateData, which picks a set of menu items from the chart's aggregation and history
 * type and the bar under the mouse, then draws the active component with those items. Mouse
 * handlers track a press-drag-release sequence and move the active component. The Settings
 * property round-trips docking, position, per-item visibility, display variant, short mode and
 * font through nested SettingsHolder groups.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.InfoWindow;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;
using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class InfoWindowRenderer : ChartBaseRenderer, IInfoWindow, ISupportsContextMenu, ILifeless, IInstrumentableRenderer
    {
        /// <summary>
        /// Maps each chart kind to the menu items drawn for it; Draw indexes it with
        /// infoWindowShowingType, so that field must always hold one of the three keys added in the
        /// constructor.
        /// </summary>
        private readonly Dictionary<InfoWindowShowingType, List<IInfoWindowMenuItem>> infoWindowShowingDictionary;
        private bool abbreviateVolume;
        private Account account;
        private bool isAlive = true;
        /// <summary>
        /// Holds the current DisplayVariants value, including Hidden, which makes Visible return
        /// false.
        /// </summary>
        private DisplayVariants disableVisibility = DisplayVariants.SeparateWindow;
        private InfoWindowDockingType dockingType;
        /// <summary>
        /// Items exposed as per-item visibility settings and localized by Localize; the tick volume
        /// and tick time items are not in this list.
        /// </summary>
        private List<IInfoWindowMenuItem> mainProperties;
        private Chart parentChart;
        private ChartWindow parentWindow;
        /// <summary>
        /// BubbleMove from a left press inside the active component until the next left press or
        /// release; while set, mouse moves drag the panel.
        /// </summary>
        private MouseState lastMouseState;
        /// <summary>
        /// Menu helper that the DisplayVariants setter makes active for AttachedToCursor.
        /// </summary>
        private 걼.CursorMagnet attachedMenu;
        /// <summary>
        /// Menu helper that the DisplayVariants setter makes active for SeparateWindow; it is also
        /// the default.
        /// </summary>
        private Infos.ChartInfoCustom separateWindowMenu;
        private 걤.LayoutTopTransparent infoWindowLastPrice;
        private 걤.LayoutBottomTransparent infoWindowLastTick;
        private 걤.InfoGeneratorDefault infoWindowLastTicksTable;
        /// <summary>
        /// Component chosen by Docked; Draw, hit testing, Bounds-based settings and Move all act
        /// only on this one.
        /// </summary>
        private IInfoWindowComponent activeComponent;
        /// <summary>
        /// Receives mouse position and hover state; only the two menu helpers created in the
        /// constructor are ever assigned here.
        /// </summary>
        private 걼.걼걔 activeMenu;
        private bool shortMode;
        private Font lastFont;
        private Symbol instrument;
        /// <summary>
        /// Starts as None, but the constructor replaces it with IntradayAbsoluteChart so the first
        /// dictionary lookup in Draw finds a key.
        /// </summary>
        private InfoWindowShowingType infoWindowShowingType = InfoWindowShowingType.None;

        /// <summary>
        /// Passes the flag to all three components, then drops cached widths and redraws, since
        /// abbreviated values change text width.
        /// </summary>
        public bool AbbreviateVolume
        {
            get => abbreviateVolume;
            set
            {
                abbreviateVolume = value;
                infoWindowLastPrice.Abbreviate = value;
                infoWindowLastTick.Abbreviate = value;
                infoWindowLastTicksTable.Abbreviate = value;

                ClearCache();
                parentChart.RedrawBuffer();
            }
        }

        public Account Account
        {
            get => account;
            set
            {
                // Only the width caches are reset here; no redraw is requested, so the change
                // shows on the next draw.
                account = value;
                ClearCache();
            }
        }

        /// <summary>
        /// Setting Hidden keeps whichever menu helper was active, because the switch has no case
        /// for it; only Visible and the early checks in Draw and GetContextMenu react to Hidden.
        /// </summary>
        public DisplayVariants DisplayVariants
        {
            get => disableVisibility;
            set
            {
                disableVisibility = value;

                switch (value)
                {
                    case DisplayVariants.SeparateWindow:
                        {
                            activeMenu = separateWindowMenu;
                            return;
                        }
                    case DisplayVariants.AttachedToCursor:
                        {
                            activeMenu = attachedMenu;
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Maps Top to infoWindowLastPrice, Bottom to infoWindowLastTick and None to
        /// infoWindowLastTicksTable. Assigning the current value returns early, and any other value
        /// leaves activeComponent unchanged.
        /// </summary>
        public InfoWindowDockingType Docked
        {
            get => dockingType;
            set
            {
                if (dockingType == value)
                {
                    return;
                }

                dockingType = value;

                switch (value)
                {
                    case InfoWindowDockingType.Top:
                        {
                            activeComponent = infoWindowLastPrice;
                            return;
                        }
                    case InfoWindowDockingType.Bottom:
                        {
                            activeComponent = infoWindowLastTick;
                            return;
                        }
                    case InfoWindowDockingType.None:
                        {
                            activeComponent = infoWindowLastTicksTable;
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Bounds of whichever component is active now, so the value jumps when Docked changes.
        /// </summary>
        public Rectangle LastBounds => activeComponent.Bounds;

        public bool IsMouseIn
        {
            get => activeMenu.IsMouseIn;
            set => activeMenu.IsMouseIn = value;
        }

        /// <summary>
        /// Combines the base flag with the display variant, so a Hidden panel reports invisible
        /// even while base.Visible is true.
        /// </summary>
        public override bool Visible
        {
            get => base.Visible && DisplayVariants != DisplayVariants.Hidden;
            set => base.Visible = value;
        }

        /// <summary>
        /// Pushes the flag to all three components so switching docking keeps the same mode.
        /// </summary>
        public bool ShortMode
        {
            get => shortMode;
            set
            {
                shortMode = value;
                infoWindowLastPrice.ShortMode = value;
                infoWindowLastTick.ShortMode = value;
                infoWindowLastTicksTable.ShortMode = value;
                parentChart.RedrawBuffer();
            }
        }

        /// <summary>
        /// Sets both label and value fonts on every component to the same font and redraws.
        /// </summary>
        public Font MainFont
        {
            get => lastFont;
            set
            {
                lastFont = value;
                infoWindowLastPrice.LabelFont = infoWindowLastPrice.ValueFont = value;
                infoWindowLastTick.LabelFont = infoWindowLastTick.ValueFont = value;
                infoWindowLastTicksTable.LabelFont = infoWindowLastTicksTable.ValueFont = value;
                parentChart.RedrawBuffer();
            }
        }

        /// <summary>
        /// parentChart must be assigned before ShortMode is set below, because that setter calls
        /// parentChart.RedrawBuffer.
        /// </summary>
        public InfoWindowRenderer(Chart chart, ChartWindow window)
        {
            parentChart = chart;

            parentWindow = window;

            infoWindowLastPrice = new 걤.LayoutTopTransparent();
            infoWindowLastTick = new 걤.LayoutBottomTransparent();
            infoWindowLastTicksTable = new 걤.InfoGeneratorDefault();

            // Assigned directly so a component is active even if the Docked setter below returns
            // early on an unchanged value.
            activeComponent = infoWindowLastPrice;

            separateWindowMenu = new Infos.ChartInfoCustom(window);
            attachedMenu = new 걼.CursorMagnet(window);

            activeMenu = separateWindowMenu;

            Docked = InfoWindowDockingType.Top;
            ShortMode = true;

            // Each item is created once and shared between mainProperties and the per-chart-kind
            // lists, so toggling an item's Visible affects every list that contains it.
            InfoWindowOpenPriceMenuItem infoWindowOpenPriceMenuItem = new InfoWindowOpenPriceMenuItem(parentChart);
            InfoWindowHighPriceMenuItem infoWindowHighPriceMenuItem = new InfoWindowHighPriceMenuItem(parentChart);
            InfoWindowLowPriceMenuItem infoWindowLowPriceMenuItem = new InfoWindowLowPriceMenuItem(parentChart);
            InfoWindowClosePriceMenuItem infoWindowClosePriceMenuItem = new InfoWindowClosePriceMenuItem(parentChart);
            InfoWindowVolumeMenuItem infoWindowVolumeMenuItem = new InfoWindowVolumeMenuItem(parentChart);
            InfoWindowTimeMenuItem infoWindowTimeMenuItem = new InfoWindowTimeMenuItem(parentChart);
            InfoWindowWeekDayMenuItem infoWindowWeekDayMenuItem = new InfoWindowWeekDayMenuItem(parentChart);

            InfoWindowBidMenuItem infoWindowBidMenuItem = new InfoWindowBidMenuItem(parentChart);
            InfoWindowAskMenuItem infoWindowAskMenuItem = new InfoWindowAskMenuItem(parentChart);
            InfoWindowInstrumentMenuItem infoWindowInstrumentMenuItem = new InfoWindowInstrumentMenuItem(parentChart);
            InfoWindowQuoteAssetMenuItem infoWindowQuoteAssetMenuItem = new InfoWindowQuoteAssetMenuItem(parentChart);

            InfoWindowBaseAssetMenuItem infoWindowBaseAssetMenuItem = new InfoWindowBaseAssetMenuItem(parentChart);

            InfoWindowMarkPriceMenuItem infoWindowMarkPriceMenuItem = new InfoWindowMarkPriceMenuItem(parentChart);
            InfoWindowIndexPriceMenuItem infoWindowIndexPriceMenuItem = new InfoWindowIndexPriceMenuItem(parentChart);
            InfoWindowOpenInterestMenuItem infoWindowOpenInterestMenuItem = new InfoWindowOpenInterestMenuItem(parentChart);
            InfoWindowTickVolumeMenuItem infoWindowTickVolumeMenuItem = new InfoWindowTickVolumeMenuItem(parentChart);
            InfoWindowTickTimeMenuItem infoWindowTickTimeMenuItem = new InfoWindowTickTimeMenuItem(parentChart);
            InfoWindowTradeSizeMenuItem infoWindowTradeSizeMenuItem = new InfoWindowTradeSizeMenuItem(parentChart);
            InfoWindowFundingRateMenuItem infoWindowFundingRateMenuItem = new InfoWindowFundingRateMenuItem(parentChart);
            InfoWindowSecondsLeftMenuItem infoWindowSecondsLeftMenuItem = new InfoWindowSecondsLeftMenuItem(parentChart);

            // Contains every item except the tick volume and tick time items, which appear only in
            // the ticks list of the dictionary.
            mainProperties = new List<IInfoWindowMenuItem> {
                infoWindowOpenPriceMenuItem,
                infoWindowHighPriceMenuItem,
                infoWindowLowPriceMenuItem,
                infoWindowClosePriceMenuItem,
                infoWindowVolumeMenuItem,
                infoWindowTimeMenuItem,
                infoWindowWeekDayMenuItem,
                infoWindowBidMenuItem,
                infoWindowAskMenuItem,
                infoWindowInstrumentMenuItem,
                infoWindowQuoteAssetMenuItem,
                infoWindowBaseAssetMenuItem,
                infoWindowMarkPriceMenuItem,
                infoWindowIndexPriceMenuItem,
                infoWindowOpenInterestMenuItem,
                infoWindowTradeSizeMenuItem,
                infoWindowFundingRateMenuItem,
                infoWindowSecondsLeftMenuItem
            };

            // Defines the items per chart kind. Intraday charts show the full set apart from trade
            // size and the two tick items. Tick charts show open, high, low and the two tick
            // items. Last-trade tick charts show open, high, low, trade size, funding rate and
            // seconds left.
            infoWindowShowingDictionary = new Dictionary<InfoWindowShowingType, List<IInfoWindowMenuItem>>
            {
                {
                    InfoWindowShowingType.IntradayAbsoluteChart,
                    new List<IInfoWindowMenuItem>()
                    {
                        infoWindowOpenPriceMenuItem,
                        infoWindowHighPriceMenuItem,
                        infoWindowLowPriceMenuItem,
                        infoWindowClosePriceMenuItem,
                        infoWindowVolumeMenuItem,
                        infoWindowTimeMenuItem,
                        infoWindowWeekDayMenuItem,
                        infoWindowBidMenuItem,
                        infoWindowAskMenuItem,
                        infoWindowInstrumentMenuItem,
                        infoWindowQuoteAssetMenuItem,
                        infoWindowBaseAssetMenuItem,
                        infoWindowMarkPriceMenuItem,
                        infoWindowIndexPriceMenuItem,
                        infoWindowOpenInterestMenuItem,
                        infoWindowFundingRateMenuItem,
                        infoWindowSecondsLeftMenuItem
                    }
                },
                {
                    InfoWindowShowingType.TicksAbsoluteChart,
                    new List<IInfoWindowMenuItem>()
                    {
                        infoWindowOpenPriceMenuItem,
                        infoWindowHighPriceMenuItem,
                        infoWindowLowPriceMenuItem,
                        infoWindowTickVolumeMenuItem,
                        infoWindowTickTimeMenuItem
                    }
                },
                {
                    InfoWindowShowingType.LastChart,
                    new List<IInfoWindowMenuItem>()
                    {
                        infoWindowOpenPriceMenuItem,
                        infoWindowHighPriceMenuItem,
                        infoWindowLowPriceMenuItem,
                        infoWindowTradeSizeMenuItem,
                        infoWindowFundingRateMenuItem,
                        infoWindowSecondsLeftMenuItem
                    }
                }
            };

            infoWindowShowingType = InfoWindowShowingType.IntradayAbsoluteChart;
        }

        /// <summary>
        /// UpdateData runs before drawing so the showing type and bar index match the current
        /// frame; advParams must be a ChartRendererDrawingAdvancedParams, because UpdateData casts
        /// it directly.
        /// </summary>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (window == null || DisplayVariants == DisplayVariants.Hidden || !Visible)
            {
                return;
            }

            UpdateData(advParams);

            // The caller's smoothing mode is saved and restored after drawing, so the high-quality
            // setting does not carry over to renderers drawn later.
            SmoothingMode smoothingMode = gr.SmoothingMode;

            gr.SmoothingMode = SmoothingMode.HighQuality;
            activeComponent.Draw(gr, window, infoWindowShowingDictionary[infoWindowShowingType]);
            base.Draw(gr, window, windowsContainer, advParams);

            gr.SmoothingMode = smoothingMode;
        }

        /// <summary>
        /// Returns false without updating hover or position when the chart has no correct data, so
        /// a drag in progress stops following the mouse.
        /// </summary>
        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            if (!Visible || !parentChart.HasCorrectData)
            {
                return false;
            }

            activeComponent.Hover = activeComponent.Bounds.Contains(e.Location);
            activeMenu.CurrentMousePosition = e.Location;

            bool isDrag = false;

            // Drag in progress: move the panel and ask for a redraw; returning true keeps the move
            // from reaching the base handler.
            if (lastMouseState == MouseState.BubbleMove)
            {
                Move();

                isDrag = true;
                e.NeedRedraw = true;
            }

            // In cursor-attached mode the panel follows every move; during a drag Move therefore
            // runs twice on the same event.
            if (disableVisibility == DisplayVariants.AttachedToCursor)
            {
                Move();
            }

            // Updated only after Move, so during Move the menu still holds the previous position
            // while CurrentMousePosition holds the new one.
            activeMenu.LastMouseMove = e.Location;

            // Dragging outside the window's client area is treated as leaving the chart; the last
            // bar is then shown, and IsMouseIn is cleared.
            if (parentWindow.ClientRectangle.Contains(e.Location) == false && lastMouseState == MouseState.BubbleMove)
            {
                ProcessMouseLeave(null);
            }
            else
            {
                activeMenu.IsMouseLeaveChart = false;
                activeMenu.IsMouseIn = activeComponent.Bounds.Contains(e.Location);
            }

            return isDrag || base.ProcessMouseMove(e);
        }

        /// <summary>
        /// IsMouseLeaveChart makes UpdateData show the last bar instead of the bar under the
        /// cursor.
        /// </summary>
        public override void ProcessMouseLeave(NativeMouseEventArgs e)
        {
            activeMenu.IsMouseLeaveChart = true;
            activeMenu.IsMouseIn = false;
        }

        /// <summary>
        /// Only left presses are handled; any left press first clears the drag state, and a press
        /// inside the active component starts a new drag and requests mouse capture.
        /// </summary>
        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            if (e.Button != NativeMouseButtons.Left || Visible == false)
            {
                return base.ProcessMouseDown(e);
            }

            lastMouseState = MouseState.None;

            if (activeMenu.IsMouseIn && activeComponent.Bounds.Contains(e.Location))
            {
                activeMenu.LastMouseMove = e.Location;
                lastMouseState = MouseState.BubbleMove;
                e.NeedMouseCapture = true;

                return true;
            }

            return base.ProcessMouseDown(e);
        }

        /// <summary>
        /// A left release ends the drag; the event still reaches the base handler.
        /// </summary>
        public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
        {
            if (e.Button != NativeMouseButtons.Left || Visible == false)
            {
                return base.ProcessMouseUp(e);
            }

            lastMouseState = MouseState.None;

            return base.ProcessMouseUp(e);
        }

        /// <summary>
        /// Double clicks inside the active component are consumed even when the panel is hidden,
        /// since no visibility check is made here.
        /// </summary>
        public override bool ProcessMouseDoubleClick(ChartMouseNativeEventArgs e)
        {
            if (activeComponent.Bounds.Contains(e.Location))
            {
                return true;
            }

            return base.ProcessMouseDoubleClick(e);
        }

        /// <summary>
        /// The components are refreshed and the theme's default font is applied through MainFont,
        /// which also redraws.
        /// </summary>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            infoWindowLastPrice?.겅();
            infoWindowLastTick?.겅();
            infoWindowLastTicksTable?.겅();

            MainFont = Resources.Fonts.InfoWindowDefault;
        }

        public override void Dispose()
        {
            // Marks the renderer as dead before base disposal so IsAlive reads false from then on.
            IsAlive = false;
            base.Dispose();
        }

        /// <summary>
        /// Picks the showing type from the aggregation and history type, then the bar index. With
        /// tick aggregation and a tick count up to TICK1's multiplier, trade-based charts get
        /// LastChart and others get TicksAbsoluteChart. A non-tick aggregation gives a null
        /// ticksCount; a comparison of null with &lt;= is false, so it falls through to
        /// IntradayAbsoluteChart.
        /// </summary>
        protected virtual void UpdateData(object obj)
        {
            ChartRendererDrawingAdvancedParams advParams = (ChartRendererDrawingAdvancedParams)obj;

            ChartCashItemSeries series = advParams.MainPriceRenderer.Series as ChartCashItemSeries;
            // Non-cash series leave both the showing type and the bar index as they were on the
            // previous draw.
            if (series == null)
            {
                return;
            }

            ChartHistoryType currentChartHistoryType = advParams.EvnorixChart.ChartHistoryType;
            HistoryType currentHistoryType = advParams.Symbol.HistoryType;
            int? ticksCount = (parentChart.Model.Aggregation as HistoryAggregationTick)?.TicksCount;

            bool isPreCalculated =
                new[]
                    {
                        ChartHistoryType.ByAsk, ChartHistoryType.ByBid, ChartHistoryType.ByBidAskAverage,
                    }
                    .Contains(currentChartHistoryType)
                || (currentChartHistoryType == ChartHistoryType.Default
                    && new[] { HistoryType.Mid, HistoryType.Bid, HistoryType.Ask }.Contains(currentHistoryType));

            if (ticksCount <= Period.TICK1.PeriodMultiplier)
            {
                if (parentChart.ChartHistoryType == ChartHistoryType.ByTrades
                    || (parentChart.ChartHistoryType == ChartHistoryType.Default && advParams.Symbol.HistoryType == HistoryType.Last))
                {
                    infoWindowShowingType = InfoWindowShowingType.LastChart;
                }
                else
                {
                    infoWindowShowingType = InfoWindowShowingType.TicksAbsoluteChart;
                }
            }
            else
            {
                infoWindowShowingType = InfoWindowShowingType.IntradayAbsoluteChart;
            }

            // While the mouse is over the chart, the bar under its last X is shown. After it
            // leaves, the last bar is shown instead: with 500 items in the series, BarIndex
            // becomes 499.
            if (activeComponent != null)
            {
                activeComponent.BarIndex = !activeMenu.IsMouseLeaveChart
                    ? (int)parentWindow.PointsConverter.GetBarIndexByScreenX(activeMenu.LastMouseMove.X)
                    : series.Count - 1;
            }
        }

        /// <summary>
        /// The panel's own menu replaces the base menu only when the mouse is over it and it is
        /// shown. Each command closes the menu on click and runs through the chart's command
        /// processor.
        /// </summary>
        public override NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart)
        {
            if (IsMouseIn && DisplayVariants != DisplayVariants.Hidden && Visible)
            {
                List<NativeMenuItem> items = new List<NativeMenuItem>
                {
                    new HideInfoWindowChartCommand(this).ToNativeMenuItem(parentChart.CommandProcessor, NativeMenuClickType.Close),
                    new NativeMenuSeparator(),
                    new InfoWindowShortModeChartCommand(this).ToNativeMenuItem(parentChart.CommandProcessor, NativeMenuClickType.Close),
                    new NativeMenuSeparator(),
                    new ShowInfoWindowSettingsChartCommand(parentChart).ToNativeMenuItem(parentChart.CommandProcessor, NativeMenuClickType.Close)
                };

                return new NativeContextMenu { Items = items };
            }

            return base.GetContextMenu(e, chart);
        }

        /// <summary>
        /// The window argument is not used. If the panel is already docked at Top, the Docked
        /// setter returns early and nothing changes.
        /// </summary>
        public void SetDefaultLocation(ChartWindow window)
        {
            Docked = InfoWindowDockingType.Top;
        }

        /// <summary>
        /// The move cursor is shown over the active component's bounds under the same conditions
        /// that allow dragging, plus a visible, non-hidden panel.
        /// </summary>
        internal override NativeCursors GetCursor(ChartMouseNativeEventArgs a)
        {
            if (LastBounds.Contains(a.Location) && parentChart.HasCorrectData && Visible &&
                DisplayVariants != DisplayVariants.Hidden)
            {
                return NativeCursors.SizeAll;
            }

            return base.GetCursor(a);
        }

        /// <summary>
        /// Only items in mainProperties are localized.
        /// </summary>
        public override void Localize()
        {
            base.Localize();

            foreach (var p in mainProperties)
            {
                p.Localize();
            }
        }

        /// <summary>
        /// Builds one group under LastPricePropertyGroup. It holds the hidden docking and X/Y
        /// values, the display-type selector, short mode, per-item visibility flags and the font.
        /// The setter looks up the same keys.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                var groups = new List<SettingItem>();
                groups.AddRange(GetHiddenProperties());

                var newDisplayType = new List<SelectItem>
                {
                    new SelectItem(loc.str_infowindow_advanced, (int)DisplayVariants.AttachedToCursor)
                    {
                        Text = loc._(loc.str_infowindow_advanced, null, loc.str_settings_viewsettingsgroupplugins)
                    },
                    new SelectItem(loc.str_infowindow_standard, (int)DisplayVariants.SeparateWindow)
                    {
                        Text = loc._(loc.str_infowindow_standard, null, loc.str_settings_viewsettingsgroupplugins)
                    },
                    new SelectItem(loc.str_infowindow_disable, (int)DisplayVariants.Hidden)
                    {
                        Text = loc._(loc.str_infowindow_disable, null, loc.str_settings_viewsettingsgroupplugins)
                    }
                };

                // Dependent settings are enabled only while the selector's chosen item has an
                // integer value of 1 or 2.
                var relation =
                    new SettingItemRelationEnability(ChartRendererProperty.DisableVolumeTableVisibility,
                        newDisplayType.Where(a => ((int)a.Value == 1 || (int)a.Value == 2)).ToArray());

                groups.Add(new SettingItemSelectorLocalized(ChartRendererProperty.DisableVolumeTableVisibility, newDisplayType.GetItemByValue((int)DisplayVariants), newDisplayType)
                {
                    Text = loc._(loc.str_infowindow_displaytype_full, null, loc.str_settings_viewsettingsgroupplugins)
                });

                groups.AddRange(GetVisibilityProperties(loc.str_settings_viewsettingsgrouptype, relation,
                    loc.str_settings_viewsettingsgroupplugins + loc._(loc.str_settings_visibility, null, loc.str_settings_viewsettingsgroupplugins)));

                groups.AddRange(GetViewProperties(loc.str_settings_viewsettingsgrouptype, relation,
                    loc.str_settings_viewsettingsgroupplugins + loc._(loc.str_settings_view, null, loc.str_settings_viewsettingsgroupplugins)));

                groups.AddRange(GetFontColorsProperties(loc.str_settings_viewsettingsgrouptype, relation,
                    loc.str_settings_viewsettingsgroupplugins + loc._(loc.str_settings_fontcolors, null, loc.str_settings_viewsettingsgroupplugins)));

                return new List<SettingItem>
                {
                    new SettingItemGroup(ChartRendererProperty.LastPricePropertyGroup,groups)
                    {
                        Text = loc._(ChartRendererProperty.LastPricePropertyGroup, null, loc.str_settings_viewsettingsgroupplugins)
                    }
                };
            }
            // Docking is applied before X and Y, so the stored position lands on the component
            // that docking selects. Any exception is swallowed, so values already applied stay in
            // place and the rest are skipped.
            set
            {
                try
                {
                    SettingsHolder hashtable = new SettingsHolder(value);
                    if (hashtable.TryGetValue(ChartRendererProperty.LastPricePropertyGroup, out var s))
                    {
                        SettingsHolder localHashtable = new SettingsHolder((IList<SettingItem>)s.Value);
                        if (localHashtable.TryGetValue(ChartRendererProperty.LastPriceDocking, out s))
                        {
                            Docked = (InfoWindowDockingType)s.Value;
                        }

                        if (localHashtable.TryGetValue(ChartRendererProperty.LastPriceX, out s))
                        {
                            Rectangle rectangle = activeComponent.Bounds;
                            rectangle.X = (int)s.Value;

                            activeComponent.Bounds = rectangle;
                        }

                        if (localHashtable.TryGetValue(ChartRendererProperty.LastPriceY, out s))
                        {
                            Rectangle rectangle = activeComponent.Bounds;
                            rectangle.Y = (int)s.Value;

                            activeComponent.Bounds = rectangle;
                        }

                        if (localHashtable.TryGetValue("shPropertyGroup", out SettingItem properties))
                        {
                            IList<SettingItem> dict = properties.Value as IList<SettingItem>;

                            if (dict != null)
                            {
                                SettingsHolder propertiesHashtable = new SettingsHolder(dict);

                                foreach (var item in mainProperties)
                                {
                                    // The key is built the same way as in GetViewProperties; the
                                    // two must match, or stored flags are silently ignored.
                                    if (propertiesHashtable.TryGetValue("ToShowGlobal" + item.Id + "Flag", out s))
                                    {
                                        item.Visible = (bool)s.Value;
                                    }
                                }
                            }
                        }

                        if (localHashtable.TryGetValue(ChartRendererProperty.DisableVolumeTableVisibility, out s))
                        {
                            // The stored value is a SelectItem whose Value is the DisplayVariants
                            // integer, matching the items built by the getter.
                            DisplayVariants = (DisplayVariants)((SelectItem)s.Value).Value;
                        }

                        if (localHashtable.TryGetValue(ChartRendererProperty.LastPriceShortMode, out s))
                        {
                            ShortMode = (bool)s.Value;
                        }

                        if (localHashtable.TryGetValue(ChartRendererProperty.LastPriceFont, out s))
                        {
                            MainFont = (Font)s.Value;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        public Symbol Instrument
        {
            get => instrument;
            set
            {
                instrument = value;

                ClearCache();
            }
        }

        /// <summary>
        /// Only the two docked layouts have width caches reset; the table component is not touched.
        /// </summary>
        public void ClearCache()
        {
            infoWindowLastPrice?.ResetWidthCache();
            infoWindowLastTick?.ResetWidthCache();
        }

        /// <summary>
        /// Saved with VisibilityMode.Hidden so docking and position are persisted without appearing
        /// in the settings UI.
        /// </summary>
        protected IList<SettingItem> GetHiddenProperties()
        {
            List<SettingItem> groups = new List<SettingItem>();

            groups.Add(new SettingItemInteger(ChartRendererProperty.LastPriceDocking, (int)Docked)
            {
                VisibilityMode = VisibilityMode.Hidden
            });
            groups.Add(new SettingItemInteger(ChartRendererProperty.LastPriceX, LastBounds.X)
            {
                VisibilityMode = VisibilityMode.Hidden
            });
            groups.Add(new SettingItemInteger(ChartRendererProperty.LastPriceY, LastBounds.Y)
            {
                VisibilityMode = VisibilityMode.Hidden
            });

            return groups;
        }

        protected virtual IList<SettingItem> GetVisibilityProperties(string groupName,
            SettingItemRelationEnability relation, string separatorGroup = null)
        {
            List<SettingItem> groups = new List<SettingItem>();
            // Passes 1 as the third argument; the item flags in GetViewProperties continue from 2.
            groups.Add(new SettingItemBoolean(ChartRendererProperty.LastPriceShortMode, ShortMode, 1)
            {
                Text = loc._(loc.lastPrice_ShowInfoWindowMode10, null, loc.str_settings_viewsettingsgroupplugins),
                Relation = relation
            });

            return groups;
        }

        protected virtual IList<SettingItem> GetViewProperties(string groupName,
            SettingItemRelationEnability relation, string separatorGroup = null)
        {
            IList<SettingItem> groups = new List<SettingItem>();
            // Running counter for the third argument. The first item passes 2, and with the 18
            // items in mainProperties the last passes 19.
            int i = 2;

            foreach (var member in mainProperties)
            {
                if (member is InfoWindowTickVolumeMenuItem || member is InfoWindowTickTimeMenuItem)
                {
                    continue;
                }

                // The key format "ToShowGlobal" + Id + "Flag" is what the Settings setter looks up
                // inside the shPropertyGroup entry.
                var setting = new SettingItemBoolean("ToShowGlobal" + member.Id + "Flag", member.Visible, i++)
                {
                    Text = member.LocatizedLongLabel,
                    Relation = relation
                };

                groups.Add(setting);
            }

            return new[]{

                new SettingItemBooleanLocalized("shPropertyGroup", groups, 10)
                {
                    Relation = relation
                }
            };
        }

        protected virtual IList<SettingItem> GetFontColorsProperties(string group,
            SettingItemRelationEnability relation, string separatorGroup = null)
        {
            List<SettingItem> groups = new List<SettingItem>();
            groups.Add(new SettingItemFont(ChartRendererProperty.LastPriceFont, MainFont) { Text = loc.fontName6 });

            return groups;
        }

        /// <summary>
        /// The menu helper adjusts the bounds in place and returns a docking type. Assigning it to
        /// Docked can switch activeComponent, so the adjusted bounds are written to whichever
        /// component is active afterwards.
        /// </summary>
        private void Move()
        {
            Rectangle bounds = activeComponent.Bounds;

            Docked = activeMenu.UpdateLocation(ref bounds, Docked, infoWindowLastTick.Bounds, infoWindowLastTicksTable.Bounds);

            activeComponent.Bounds = bounds;
        }

        /// <summary>
        /// True until Dispose; it can only be changed from inside this class.
        /// </summary>
        public bool IsAlive
        {
            get => isAlive;
            private set => isAlive = value;
        }
    }
}
