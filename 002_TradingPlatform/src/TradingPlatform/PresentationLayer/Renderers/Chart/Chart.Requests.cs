/*
 * Exposes the chart's state, request events and scaling rules to outside callers. Each public or
 * internal request event forwards subscriptions to a private delegate field, and the matching Call
 * method raises that same field. The field names often differ from the event names, so check the
 * add accessor before rewiring. The status requests pass a fresh args object through the handlers
 * and read back the Status they set. For Points and Figures aggregations, scale behaviour is
 * forced to manual, and the vertical scale is recomputed so that a box is square.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.View;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public partial class Chart : ChartBase, ICustomizable, IScrollableChart, ICrosshairable, IMvcView<ModelDataType>, IChart
    {
        /// <summary>
        /// Builds one menu entry per rollover contract: the name, then the expiry as short month,
        /// day and four-digit year. The entry is disabled for the contract already shown, and
        /// choosing it switches the chart to that contract.
        /// </summary>
        private NativeMenuItem CreateRolloverMenuItem(Symbol rolloverContract)
        {
            return new NativeMenuItem()
            {
                Text = $"{rolloverContract.Name} Exp. {rolloverContract.ExpirationDate:MMM dd yyyy}",
                Enabled = !rolloverContract.Equals(Instrument),
                Action = _ => ChangeSymbol(rolloverContract)
            };
        }

        /// <summary>
        /// Formats ChartID as a string, so the ID is only as stable as ChartID itself.
        /// </summary>
        public string ID => ChartID.ToString();
        /// <summary>
        /// ToArray returns a new array on each call, so callers can enumerate it while windows are
        /// added or removed.
        /// </summary>
        public IChartWindow[] Windows => windowsContainer.Windows.ToArray();

        /// <summary>
        /// Returns 0 while the chart is being disposed; otherwise it truncates the main window's
        /// XScale to an int.
        /// </summary>
        public int BarsWidth => GoingToDispose ? 0 : (int)MainWindow.XScale;
        IChartWindow IChart.MainWindow => MainWindow;

        /// <summary>
        /// The null-conditional makes the subtraction nullable, so with no main series the result
        /// is 0. Otherwise it is i1 minus the series count plus 1, clamped at 0. For example, i1 =
        /// 105 and count = 100 give 6, while i1 = 90 gives 0.
        /// </summary>
        public int RightOffset => GoingToDispose ? 0 : Math.Max(windowsContainer.mainWindow.i1 - MainCashItemSeries?.FIndexList.Count + 1 ?? 0, 0);

        /// <summary>
        /// Refresh is a plain alias for RedrawBuffer.
        /// </summary>
        public void Refresh() => RedrawBuffer();
        /// <summary>
        /// Returns NaN, not 0, when there is no model, so callers must test with double.IsNaN.
        /// </summary>
        public double TickSize => Model?.CurrentSymbolTickSize ?? double.NaN;


        #region MouseTradingEntities

        public bool MouseTradingEnabled
        {
            get => EvnorixChartTradingToolsRenderer.MouseTradeEnabled;
            set
            {
                // The setter only honours the value while trading is allowed; otherwise mouse
                // trading is forced off. So reading the property back may not return what was
                // assigned.
                if (Core.Instance.TradingStatus == TradingStatus.Allowed)
                    EvnorixChartTradingToolsRenderer.MouseTradeEnabled = value;
                else
                    EvnorixChartTradingToolsRenderer.MouseTradeEnabled = false;
                // Fires even when the value did not change, and reaches subscribers of
                // MouseTradingEnabledChanged through onChartLoaded.
                onChartLoaded?.Invoke();
            }
        }
        #endregion MouseTradingEntities

        #region BusinessLayerRequests
        /// <summary>
        /// Subscribing here attaches to onChartLoaded, the same delegate the MouseTradingEnabled
        /// setter raises.
        /// </summary>
        public event System.Action MouseTradingEnabledChanged { add { onChartLoaded += value; } remove { onChartLoaded -= value; } }

        public event System.Action SymbolChangingRequested { add { onSymbolChanged += value; } remove { onSymbolChanged -= value; } }
        public event System.Action AggregationChangingRequested { add { onChartCleared += value; } remove { onChartCleared -= value; } }
        public event System.Action IndicatorLookupRequested { add { onHistoryLoadStarted += value; } remove { onHistoryLoadStarted -= value; } }

        public event System.Action<string> SettingsRequested { add { onStatusMessage += value; } remove { onStatusMessage -= value; } }
        public event System.Action<string> VASettingsRequested { add { onErrorMessage += value; } remove { onErrorMessage -= value; } }

        public event System.Action ObjectManagerRequested { add { onDrawingsChanged += value; } remove { onDrawingsChanged -= value; } }

        public event System.Action ShowToolbarRequested { add { onLayoutChanged += value; } remove { onLayoutChanged -= value; } }
        public event System.Action ShowTradingToolbarRequested { add { onAccountUpdated += value; } remove { onAccountUpdated -= value; } }
        public event System.Action ShowObjectsToolbarRequested { add { onSelectionChanged += value; } remove { onSelectionChanged -= value; } }
        public event System.Action ShowVAToolbarRequested { add { onHistoryLoadFinished += value; } remove { onHistoryLoadFinished -= value; } }
        public event System.Action ShowTimeSalesRequested { add { onScrollChanged += value; } remove { onScrollChanged -= value; } }
        /// <summary>
        /// Shares onKeyboardTradingChanged with CallOnTimeAndSalesAllowBarSelectChanged, which is
        /// the only raiser in this code.
        /// </summary>
        public event System.Action<bool> OnTimeAndSalesAllowBarSelectChanged { add { onKeyboardTradingChanged += value; } remove { onKeyboardTradingChanged -= value; } }
        public event System.Action<bool, bool> OnPowerTradesVisibilityChanged { add { onPowerTradesVisibilityChanged += value; } remove { onPowerTradesVisibilityChanged -= value; } }

        /// <summary>
        /// The status events are raised without a null check by the CallShow...StatusRequested
        /// methods below, so a handler must be attached before those calls.
        /// </summary>
        public event System.Action<ShowToolBarStatusEventArgs> ShowToolbarStatusRequested { add { onShowMainToolbar += value; } remove { onShowMainToolbar -= value; } }
        public event System.Action<ShowToolBarStatusEventArgs> ShowVAToolbarStatusRequested { add { onShowAnalysisToolbar += value; } remove { onShowAnalysisToolbar -= value; } }
        public event System.Action<ShowToolBarStatusEventArgs> ShowTimeSalesStatusRequested { add { onShowSettingsToolbar += value; } remove { onShowSettingsToolbar -= value; } }
        public event System.Action<ShowToolBarStatusEventArgs> ShowTradingToolbarStatusRequested { add { onShowTradingToolbar += value; } remove { onShowTradingToolbar -= value; } }
        public event System.Action<ShowToolBarStatusEventArgs> ShowObjectsToolbarStatusRequested { add { onShowDrawingToolbar += value; } remove { onShowDrawingToolbar -= value; } }


        /// <summary>
        /// Occurs when range changing requested.
        /// </summary>
        public event System.Action OnRangeChanged { add { onZoomChanged += value; } remove { onZoomChanged -= value; } }

        /// <summary>
        /// Occurs when export screen requested.
        /// </summary>
        public event System.Action ExportScreenRequested { add { onRedrawRequested += value; } remove { onRedrawRequested -= value; } }

        #endregion BusinessLayerRequests

        public void CallOnTimeAndSalesAllowBarSelectChanged(bool state)
        {
            onKeyboardTradingChanged?.Invoke(state);
        }
        /// <summary>
        /// clear defaults to true and is passed through unchanged as the handler's second argument.
        /// </summary>
        public void CallOnPowerTradesVisibilityChanged(bool state, bool clear = true)
        {
            onPowerTradesVisibilityChanged?.Invoke(state, clear);
        }
        public void CallOnRangeChanged() => onZoomChanged?.Invoke();
        public void CallObjectManagerRequested() => onDrawingsChanged?.Invoke();
        public void CallSymbolChangingRequested() => onSymbolChanged?.Invoke();
        public void CallAggregationChangingRequested() => onChartCleared?.Invoke();
        public void CallIndicatorLookupRequested() => onHistoryLoadStarted?.Invoke();
        /// <summary>
        /// The group argument defaults to "View" and reaches handlers as the string on
        /// onStatusMessage.
        /// </summary>
        public void CallSettingsRequested(string group = "View") => onStatusMessage?.Invoke(group);
        /// <summary>
        /// The group argument defaults to "General" for the volume analysis settings.
        /// </summary>
        public void CallVASettingsRequested(string group = "General") => onErrorMessage?.Invoke(group);
        public void CallShowToolbarRequested() => onLayoutChanged?.Invoke();

        internal void CallShowTradingToolbarRequested() => onAccountUpdated?.Invoke();
        internal void CallShowObjectsToolbarRequested() => onSelectionChanged?.Invoke();
        public void CallShowVAToolbarRequested() => onHistoryLoadFinished?.Invoke();

        public void CallShowTimeSalesRequested() => onScrollChanged?.Invoke();

        /// <summary>
        /// Handlers answer by setting Status on the shared args object, so with several handlers
        /// the last write wins. Unlike the void Call methods, this invoke has no null check.
        /// </summary>
        public bool CallShowTollbarStatusRequested()
        {
            ShowToolBarStatusEventArgs args = new ShowToolBarStatusEventArgs();
            onShowMainToolbar.Invoke(args);

            return args.Status;
        }
        public bool CallShowVATollbarStatusRequested()
        {
            ShowToolBarStatusEventArgs args = new ShowToolBarStatusEventArgs();
            onShowAnalysisToolbar.Invoke(args);

            return args.Status;
        }
        internal bool CallShowTradingToolbarStatusRequested()
        {
            ShowToolBarStatusEventArgs args = new ShowToolBarStatusEventArgs();
            onShowTradingToolbar.Invoke(args);

            return args.Status;
        }
        internal bool CallShowObjectsToolbarStatusRequested()
        {
            ShowToolBarStatusEventArgs args = new ShowToolBarStatusEventArgs();
            onShowDrawingToolbar.Invoke(args);

            return args.Status;
        }
        public bool CallShowTimeSalesStatusRequested()
        {
            ShowToolBarStatusEventArgs args = new ShowToolBarStatusEventArgs();
            onShowSettingsToolbar.Invoke(args);

            return args.Status;
        }
        public void CallExportScreenRequested() => onRedrawRequested?.Invoke();

        /// <summary>
        /// Shows the menu only if the pointer stayed within 5 pixels on both axes since mouse down,
        /// so a right-drag does not open it. For example, down at (100,100) and up at (104,106)
        /// fails on Y.
        /// </summary>
        protected override bool NeedDisplayContextMenu(NativeMouseEventArgs e)
        {
            return Math.Abs(e.X - mouseDownPoint.X) <= 5 && Math.Abs(e.Y - mouseDownPoint.Y) <= 5 && base.NeedDisplayContextMenu(e);
        }

        /// <summary>
        /// Either renderer may be absent; each one present refreshes its own trading-state display.
        /// </summary>
        public void UpdateTradingStatus()
        {
            QuickOERenderer?.UpdateTradingStatus();
            EndofBarRenderer?.UpdateTradingStatus();
        }

        /// <summary>
        /// Makes a box as tall in pixels as one bar is wide, keeping the visible price range
        /// centred.
        /// </summary>
        protected virtual void ValidateCalcScalesForMainWindow()
        {
            if (UseQuadraticScaling)
            {
                // newValue is pixels per price unit, found as bar width divided by box height in
                // price (box size times tick size).
                var newValue = MainWindow.XScale / (QuadraticScalingSize * Model.Symbol.TickSize);

                // When the settings are null the switch sees 0; only the Relative data type
                // converts the value.
                switch (cashItemSeriesSettings?.DataType ?? 0)
                {
                    case ChartCashItemSeriesDataType.Relative:
                        newValue = cashItemSeriesSettings.relativeDataConverter.Revert(newValue);
                        break;
                }

                if (MainWindow.YScale == newValue)
                    return;

                // points1 is the new minimum if the top stayed put, and points2 is half the change
                // in span. Shifting both ends by points2 keeps the centre. For example, min 100,
                // max 110, height 200 and newValue 10 give a span of 20 and a new range of 95 to
                // 115.
                var points1 = MainWindow.FmaxFloatY - MainWindow.ClientRectangle.Height / newValue;
                var points2 = (MainWindow.FminFloatY - points1) / 2;

                MainWindow.FminFloatY = points1 + points2;
                MainWindow.FmaxFloatY = MainWindow.FmaxFloatY + points2;

                // YScale is recomputed from the final range rather than copied from newValue.
                MainWindow.YScale = MainWindow.ClientRectangle.Height / (MainWindow.FmaxFloatY - MainWindow.FminFloatY);
            }
        }

        /// <summary>
        /// Points and Figures uses its box size; every other aggregation uses 1.
        /// </summary>
        protected virtual int QuadraticScalingSize => (Model.Aggregation as HistoryAggregationPointsAndFigures)?.BoxSize ?? 1;
        /// <summary>
        /// A symbol is required because the scaling reads Model.Symbol.TickSize.
        /// </summary>
        protected virtual bool UseQuadraticScaling => Model.Aggregation is HistoryAggregationPointsAndFigures && Model.Symbol != null;

        public virtual bool AllowAutoManualScaleSwitcher => !(Model.Aggregation is HistoryAggregationPointsAndFigures);

        /// <summary>
        /// templateName remembers the last aggregation name handled. Repeat calls for the same name
        /// return early, so they do not overwrite a scale mode the user picked later.
        /// </summary>
        protected virtual void ValidateAutoScaleOnAggregationChanged()
        {
            if (templateName == Model?.Aggregation?.Name)
                return;

            if (Model?.Aggregation is HistoryAggregationPointsAndFigures)
            {
                // Points and Figures needs manual scaling because ValidateCalcScalesForMainWindow
                // sets the range itself.
                if (MainWindow.ScaleBehavior != ChartWindowScaleBehavior.Manual)
                    MainWindow.ScaleBehavior = ChartWindowScaleBehavior.Manual;

                foreach (var overlay in Overlays)
                    overlay.Window.ScaleBehavior = ChartWindowScaleBehavior.Manual;
            }
            else
            {
                // Only a main window left in Manual is moved to Auto, while overlays are all set
                // to Auto regardless of their current mode.
                if (MainWindow.ScaleBehavior == ChartWindowScaleBehavior.Manual)
                    MainWindow.ScaleBehavior = ChartWindowScaleBehavior.Auto;

                foreach (var overlay in Overlays)
                    overlay.Window.ScaleBehavior = ChartWindowScaleBehavior.Auto;
            }
            // Recorded after the switch, so a name that is null because there is no model is also
            // remembered.
            templateName = Model?.Aggregation?.Name;
        }

        public VolumeAnalysisRenderersSet VolumeAnalysisRenderersSet { get => volumeAnalysisRenderers; set => volumeAnalysisRenderers = value; }
    }
}
