using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.View;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Members of the chart that the other pieces use and that none of them declares.
    /// </summary>
    public partial class Chart : ChartBase, ICustomizable, IScrollableChart, ICrosshairable, IMvcView<ModelDataType>, IChart
    {
        #region Keys of the localized texts

        private const string A_DOT_Filter_String = "A_DOT_Filter_String";
        private const string KeyboardIsActive_String = "KeyboardIsActive_String";
        private const string Strike_String = "Strike_String";
        private const string Take_Profit_String = "Take_Profit_String";
        private const string Stop_String = "Stop_String";
        private const string Stop_Loss_String = "Stop_Loss_String";

        #endregion Keys of the localized texts

        /// <summary>
        /// When set, the whole chart background is filled with this brush instead of the top and
        /// bottom colours.
        /// </summary>
        public Brush OverrideBackgroundBrush { get; set; }

        /// <summary>
        /// Background of the labels drawings put at their arrows (price targets' billets): the
        /// theme's secondary background, so the labels read on any chart background.
        /// </summary>
        public Color ArrowBackColor => ThemeManager.Instance.CurrentTheme.SecondaryBackColor;

        #region Toolbars of the panel

        private bool tradingRowVisible = true;

        public bool IsTradingRowVisible() => this.tradingRowVisible;

        public void ChangeTradingRowVisible()
        {
            // The chart keeps only the state the view commands toggle; the panel hosting it shows or
            // hides its trading toolbar on the request.
            this.tradingRowVisible = !this.tradingRowVisible;
            this.CallShowTradingToolbarRequested();
        }

        /// <summary>
        /// The drawing tools toolbar is the panel's: the chart asks it (ShowObjectsToolbarStatusRequested)
        /// and asks it to show or hide the toolbar (ShowObjectsToolbarRequested).
        /// </summary>
        public bool IsToolsToolBarVisible() => this.CallShowObjectsToolbarStatusRequested();

        public void ChangeToolsToolBarVisible() => this.CallShowObjectsToolbarRequested();

        #endregion Toolbars of the panel

        private string mouseTradingTooltipText => loc._("Mouse trading is active");
        private string activeToolTooltipText => loc._("Drawing mode is active");
        private string reduceOnlyTooltipText => loc._("Reduce only mode");
        private string tradingNotAllowedTooltipText => loc._("Trading is not allowed");

        /// <summary>
        /// Background calculations of the chart; the chart cancels them when it is disposed.
        /// </summary>
        private CancellationTokenSource calculationTokenSource;
        private CancellationTokenSource realTimeToken;

        /// <summary>
        /// The price range changed (a reload refitted it): the scales are recalculated and the
        /// chart is repainted.
        /// </summary>
        private void OnScaleChanged()
        {
            this.MainWindow?.CalcScales();
            this.RedrawBuffer();
        }

        /// <summary>
        /// Lays the chart out again for its size, as a resize does, after new data came.
        /// </summary>
        private void RaiseResize(bool forceReload)
        {
            this.OnResize();
        }

        /// <summary>
        /// Overlays came or went: a crosshair shared with other charts is shown again over the new
        /// set of windows.
        /// </summary>
        private void TryUpdateCrosshairListeners()
        {
            this.OnChartCrossHairSynchronizerStateChanged();
        }

        /// <summary>
        /// Shows the indicators' new allowance (after CheckIndicatorsAvailability) on their plates.
        /// </summary>
        private void RefreshIndicatorsState()
        {
            this.UpdateIndicatorPlateVisibility();
            this.RedrawBuffer();
        }

        /// <summary>
        /// Switches the chart to another symbol through its controller.
        /// </summary>
        private void ChangeSymbol(Symbol symbol)
        {
            this.Controller.ExecuteCommand(new ChartMvcCommand(ModelDataType.Symbol), symbol);
        }

        /// <summary>
        /// Shows a menu of the chart (the menus of controls that drawings paint on the chart).
        /// </summary>
        internal void ShowContextMenu(NativeContextMenu menu)
        {
            this.CallContextMenuReady(menu);
        }

        private NativeMenuItem ToRangeMenuItem(KeyValuePair<string, DateTimeRange> range)
        {
            return new SetRangeChartCommand(this, range.Key, range.Value).ToNativeMenuItem(this.CommandProcessor);
        }

        private NativeMenuItem ToHistoryTypeMenuItem(ChartHistoryType historyType)
        {
            return new SetDataTypeChartCommand(this, historyType).ToNativeMenuItem(this.CommandProcessor);
        }
    }
}
