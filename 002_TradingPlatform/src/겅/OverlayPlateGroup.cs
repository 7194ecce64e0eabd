/*
 * Specializes the generic plate group for chart overlays. Each plate is drawn against its
 * overlay's own price series, and the selected plate is filled with the theme's accent color.
 * Buttons and context-menu entries run visibility, remove, settings and set-active commands for
 * the overlay through the chart's command processor, and clicking a plate body makes that overlay
 * the active one.
 */
using j;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Overlays;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;

namespace 겅
{
    internal class OverlayPlateGroup : TradingPlatform.PresentationLayer.Plugins.Chart.Plates.ChartPlateRendererBase<PlateOverlay>
    {
        /// <summary>
        /// Recreated on each theme change; it is null until OnThemeChanged first runs.
        /// </summary>
        private Brush accentBrush;

        protected override string CollapseButtonGlyph => j.ll.걼갿();

        public OverlayPlateGroup(Chart a) : base(a)
        {
        }

        internal override void DrawPlate(Graphics graphics, ChartWindow window, Pen borderPen, Brush fillBrush, PlateOverlay plate, ChartCashItemSeries series, Point mouseLocation)
        {
            // Plates whose overlay has no cash-item series are skipped. The overlay's series
            // replaces the chart series passed in.
            if (!(plate.ChartOverlay.MainPriceRenderer.Series is ChartCashItemSeries overlaySeries))
            {
                return;
            }
            // The accent fill applies only to a selected, visible plate that is not hovered, so
            // the hover look still takes precedence.
            if (!plate.Hover && plate.Selected && IsPlateActive(plate))
            {
                fillBrush = accentBrush;
            }
            base.DrawPlate(graphics, window, borderPen, fillBrush, plate, overlaySeries, mouseLocation);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            accentBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
        }

        protected override NativeContextMenu CreateContextMenu(NativeMouseEventArgs a, ChartBase b)
        {
            var items = new List<NativeMenuItem>
            {
                new ChangeOverlayVisibilityChartCommand(hoveredPlate.ChartOverlay).ToNativeMenuItem(chart.CommandProcessor, NativeMenuClickType.Close),
                new SetActiveOverlayPlateChartCommand(hoveredPlate).ToNativeMenuItem(chart.CommandProcessor, NativeMenuClickType.Close),
                new RemoveOverlayChartCommand(hoveredPlate.ChartOverlay).ToNativeMenuItem(chart.CommandProcessor, NativeMenuClickType.Close),
                new NativeMenuSeparator(),
                new ShowOverlaySettingsChartCommand(hoveredPlate.ChartOverlay).ToNativeMenuItem(chart.CommandProcessor, NativeMenuClickType.Close)
            };
            // The menu is created empty and then given the assembled list as its items.
            return new NativeContextMenu(new NativeMenuItem[0])
            {
                Items = items
            };
        }

        protected override void OnToggleButtonClicked(PlateOverlay a)
        {
            chart.CommandProcessor.ExecuteCommand(new ChangeOverlayVisibilityChartCommand(a.ChartOverlay));
        }

        protected override void OnLastButtonClicked(PlateOverlay a)
        {
            chart.CommandProcessor.ExecuteCommand(new RemoveOverlayChartCommand(a.ChartOverlay));
        }

        protected override void OnMiddleButtonClicked(PlateOverlay a)
        {
            chart.CommandProcessor.ExecuteCommand(new ShowOverlaySettingsChartCommand(a.ChartOverlay));
        }

        protected override void OnPlateClicked(PlateOverlay a, object b = null)
        {
            // A click on the plate body goes through the same set-active command as the
            // context-menu entry.
            chart.CommandProcessor.ExecuteCommand(new SetActiveOverlayPlateChartCommand(a));
        }

        protected override bool IsPlateActive(PlateOverlay a)
        {
            // An overlay counts as active while its main price renderer is visible.
            return a.ChartOverlay.MainPriceRenderer.Visible;
        }
    }
}
