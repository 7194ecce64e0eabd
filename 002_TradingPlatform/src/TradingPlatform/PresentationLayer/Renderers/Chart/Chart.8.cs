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
        private NativeMenuItem CreateRolloverMenuItem(Symbol rolloverContract)
        {
            // The entry for the contract already shown is disabled, so the chart cannot switch to
            // the symbol it already has.
            return new NativeMenuItem()
            {
                Text = $"{rolloverContract.Name} Exp. {rolloverContract.ExpirationDate:MMM dd yyyy}",
                Enabled = !rolloverContract.Equals(Instrument),
                Action = _ => ChangeSymbol(rolloverContract)
            };
        }

        public string ID => ChartID.ToString();
        public IChartWindow[] Windows => windowsContainer.Windows.ToArray();

        /// <summary>
        /// Returns 0 while the chart is being disposed, so the main window is not read at that
        /// point.
        /// </summary>
        public int BarsWidth => GoingToDispose ? 0 : (int)MainWindow.XScale;
        IChartWindow IChart.MainWindow => MainWindow;

        /// <summary>
        /// Number of empty bar slots to the right of the last data bar, never negative. With no
        /// series it is 0.
        /// </summary>
        public int RightOffset => GoingToDispose ? 0 : Math.Max(windowsContainer.mainWindow.i1 - MainCashItemSeries?.FIndexList.Count + 1 ?? 0, 0);

        public void Refresh() => RedrawBuffer();
        public double TickSize => Model?.CurrentSymbolTickSize ?? double.NaN;


        #region MouseTradingEntities

        public bool MouseTradingEnabled
        {
            get => EvnorixChartTradingToolsRenderer.MouseTradeEnabled;
            set
            {
                // Mouse trading can be turned on only while trading is allowed; in any other state
                // every set turns it off. The change event is raised on every set, even when the
                // value has not changed.
                if (Core.Instance.TradingStatus == TradingStatus.Allowed)
                    EvnorixChartTradingToolsRenderer.MouseTradeEnabled = value;
                else
                    EvnorixChartTradingToolsRenderer.MouseTradeEnabled = false;
                걽겑?.Invoke();
            }
        }
        #endregion MouseTradingEntities

        #region BusinessLayerRequests
        public event System.Action MouseTradingEnabledChanged { add { 걽겑 += value; } remove { 걽겑 -= value; } }

        public event System.Action SymbolChangingRequested { add { 걽갿 += value; } remove { 걽갿 -= value; } }
        public event System.Action AggregationChangingRequested { add { 걽걐 += value; } remove { 걽걐 -= value; } }
        public event System.Action IndicatorLookupRequested { add { 걽겟 += value; } remove { 걽겟 -= value; } }

        public event System.Action<string> SettingsRequested { add { 걽겼 += value; } remove { 걽겼 -= value; } }
        public event System.Action<string> VASettingsRequested { add { 걽걣 += value; } remove { 걽걣 -= value; } }

        public event System.Action ObjectManagerRequested { add { 걽걂 += value; } remove { 걽걂 -= value; } }

        public event System.Action ShowToolbarRequested { add { 걽겧 += value; } remove { 걽겧 -= value; } }
        public event System.Action ShowTradingToolbarRequested { add { 걽겸 += value; } remove { 걽겸 -= value; } }
        public event System.Action ShowObjectsToolbarRequested { add { 걽겴 += value; } remove { 걽겴 -= value; } }
        public event System.Action ShowVAToolbarRequested { add { 걽겷 += value; } remove { 걽겷 -= value; } }
        public event System.Action ShowTimeSalesRequested { add { 걽겄 += value; } remove { 걽겄 -= value; } }
        public event System.Action<bool> OnTimeAndSalesAllowBarSelectChanged { add { 걽걱 += value; } remove { 걽걱 -= value; } }
        public event System.Action<bool, bool> OnPowerTradesVisibilityChanged { add { 걽걙 += value; } remove { 걽걙 -= value; } }

        public event System.Action<ShowToolBarStatusEventArgs> ShowToolbarStatusRequested { add { 걽겘 += value; } remove { 걽겘 -= value; } }
        public event System.Action<ShowToolBarStatusEventArgs> ShowVAToolbarStatusRequested { add { 걽걟 += value; } remove { 걽걟 -= value; } }
        public event System.Action<ShowToolBarStatusEventArgs> ShowTimeSalesStatusRequested { add { 걽걘 += value; } remove { 걽걘 -= value; } }
        public event System.Action<ShowToolBarStatusEventArgs> ShowTradingToolbarStatusRequested { add { 걽겞 += value; } remove { 걽겞 -= value; } }
        public event System.Action<ShowToolBarStatusEventArgs> ShowObjectsToolbarStatusRequested { add { 걽겡 += value; } remove { 걽겡 -= value; } }


        /// <summary>
        /// Occurs when range changing requested.
        /// </summary>
        public event System.Action OnRangeChanged { add { 걽걸 += value; } remove { 걽걸 -= value; } }

        /// <summary>
        /// Occurs when export screen requested.
        /// </summary>
        public event System.Action ExportScreenRequested { add { 걽걜 += value; } remove { 걽걜 -= value; } }

        #endregion BusinessLayerRequests

        public void CallOnTimeAndSalesAllowBarSelectChanged(bool state)
        {
            걽걱?.Invoke(state);
        }
        public void CallOnPowerTradesVisibilityChanged(bool state, bool clear = true)
        {
            걽걙?.Invoke(state, clear);
        }
        public void CallOnRangeChanged() => 걽걸?.Invoke();
        public void CallObjectManagerRequested() => 걽걂?.Invoke();
        public void CallSymbolChangingRequested() => 걽갿?.Invoke();
        public void CallAggregationChangingRequested() => 걽걐?.Invoke();
        public void CallIndicatorLookupRequested() => 걽겟?.Invoke();
        /// <summary>
        /// The group name picks the settings section to open; it defaults to "View".
        /// </summary>
        public void CallSettingsRequested(string group = "View") => 걽겼?.Invoke(group);
        public void CallVASettingsRequested(string group = "General") => 걽걣?.Invoke(group);
        public void CallShowToolbarRequested() => 걽겧?.Invoke();

        internal void CallShowTradingToolbarRequested() => 걽겸?.Invoke();
        internal void CallShowObjectsToolbarRequested() => 걽겴?.Invoke();
        public void CallShowVAToolbarRequested() => 걽겷?.Invoke();

        public void CallShowTimeSalesRequested() => 걽겄?.Invoke();

        /// <summary>
        /// Unlike the other raisers, the status raisers call the event with no null check and need
        /// at least one subscriber. The returned status is whatever the handlers last left in the
        /// args.
        /// </summary>
        public bool CallShowTollbarStatusRequested()
        {
            ShowToolBarStatusEventArgs args = new ShowToolBarStatusEventArgs();
            걽겘.Invoke(args);

            return args.Status;
        }
        public bool CallShowVATollbarStatusRequested()
        {
            ShowToolBarStatusEventArgs args = new ShowToolBarStatusEventArgs();
            걽걟.Invoke(args);

            return args.Status;
        }
        internal bool CallShowTradingToolbarStatusRequested()
        {
            ShowToolBarStatusEventArgs args = new ShowToolBarStatusEventArgs();
            걽겞.Invoke(args);

            return args.Status;
        }
        internal bool CallShowObjectsToolbarStatusRequested()
        {
            ShowToolBarStatusEventArgs args = new ShowToolBarStatusEventArgs();
            걽겡.Invoke(args);

            return args.Status;
        }
        public bool CallShowTimeSalesStatusRequested()
        {
            ShowToolBarStatusEventArgs args = new ShowToolBarStatusEventArgs();
            걽걘.Invoke(args);

            return args.Status;
        }
        public void CallExportScreenRequested() => 걽걜?.Invoke();

        protected override bool NeedDisplayContextMenu(NativeMouseEventArgs e)
        {
            // The context menu opens only when the pointer has moved no more than 5 pixels on each
            // axis from the stored point, so a right-button drag does not open it.
            return Math.Abs(e.X - 걽걈.X) <= 5 && Math.Abs(e.Y - 걽걈.Y) <= 5 && base.NeedDisplayContextMenu(e);
        }

        public void UpdateTradingStatus()
        {
            QuickOERenderer?.UpdateTradingStatus();
            EndofBarRenderer?.UpdateTradingStatus();
        }

        protected virtual void ValidateCalcScalesForMainWindow()
        {
            // Only point-and-figure charts with a symbol set are affected; every other chart keeps
            // its own vertical scale.
            if (UseQuadraticScaling)
            {
                // Square scaling: a vertical move of one box (box size times tick size) takes as
                // many pixels as one bar takes horizontally. For example, X scale 10, box size 2
                // and tick 0.5 give a Y scale of 10 pixels per price unit.
                var newValue = MainWindow.XScale / (QuadraticScalingSize * Model.Symbol.TickSize);

                switch ((ChartCashItemSeriesDataType)(cashItemSeriesSettings?.DataType ?? 0))
                {
                    // With relative data the axis holds converted values, so the scale is put back
                    // through the converter before it is compared and applied.
                    case ChartCashItemSeriesDataType.Relative:
                        newValue = cashItemSeriesSettings.relativeDataConverter.Revert(newValue);
                        break;
                }

                // An exact match means the range is already square, so the window is left as it
                // is.
                if (MainWindow.YScale == newValue)
                    return;

                // Keeps the top edge fixed and finds the bottom that the new scale would give,
                // then splits the gap from the current bottom in half. For example, max 110, min
                // 90, height 200 and new scale 5 give points1 = 70 and points2 = 10, so the range
                // becomes 80..120: both ends move outward by the same amount and the centre stays
                // at 100.
                var points1 = MainWindow.FmaxFloatY - MainWindow.ClientRectangle.Height / newValue;
                var points2 = (MainWindow.FminFloatY - points1) / 2;

                MainWindow.FminFloatY = points1 + points2;
                MainWindow.FmaxFloatY = MainWindow.FmaxFloatY + points2;

                // Computed again from the adjusted range so that Y scale and range stay
                // consistent; with the numbers above it is 200 / 40 = 5.
                MainWindow.YScale = MainWindow.ClientRectangle.Height / (MainWindow.FmaxFloatY - MainWindow.FminFloatY);
            }
        }

        /// <summary>
        /// Falls back to one box when the aggregation is not point-and-figure.
        /// </summary>
        protected virtual int QuadraticScalingSize => (Model.Aggregation as HistoryAggregationPointsAndFigures)?.BoxSize ?? 1;
        protected virtual bool UseQuadraticScaling => Model.Aggregation is HistoryAggregationPointsAndFigures && Model.Symbol != null;

        /// <summary>
        /// The auto/manual switch is hidden for point-and-figure charts because their scaling is
        /// fixed to manual.
        /// </summary>
        public virtual bool AllowAutoManualScaleSwitcher => !(Model.Aggregation is HistoryAggregationPointsAndFigures);

        protected virtual void ValidateAutoScaleOnAggregationChanged()
        {
            // Runs once for each change of aggregation name, so a scale mode the user picks later
            // is not overwritten by every later call.
            if (걽걊 == Model?.Aggregation?.Name)
                return;

            // Point-and-figure charts are held in manual scaling, together with their overlays, so
            // that the square scaling above decides the vertical range.
            if (Model?.Aggregation is HistoryAggregationPointsAndFigures)
            {
                if (MainWindow.ScaleBehavior != ChartWindowScaleBehavior.Manual)
                    MainWindow.ScaleBehavior = ChartWindowScaleBehavior.Manual;

                foreach (var overlay in Overlays)
                    overlay.Window.ScaleBehavior = ChartWindowScaleBehavior.Manual;
            }
            else
            {
                // Only the manual mode is turned back to auto; any other mode on the main window
                // is kept. Overlays are always set to auto.
                if (MainWindow.ScaleBehavior == ChartWindowScaleBehavior.Manual)
                    MainWindow.ScaleBehavior = ChartWindowScaleBehavior.Auto;

                foreach (var overlay in Overlays)
                    overlay.Window.ScaleBehavior = ChartWindowScaleBehavior.Auto;
            }
            걽걊 = Model?.Aggregation?.Name;
        }

        public VolumeAnalysisRenderersSet VolumeAnalysisRenderersSet { get => 걽결; set => 걽결 = value; }
    }
}
