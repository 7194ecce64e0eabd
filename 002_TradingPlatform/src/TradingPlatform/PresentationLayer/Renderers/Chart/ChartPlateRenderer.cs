/*
 * Draws two stacked groups of plates, overlays above and indicators below, over a chart window,
 * and routes tooltips, context menus, mouse input and the saved collapse state of each group to
 * them. The constructor builds both groups on the same chart, forwards their hidden-count label
 * clicks to the chart's object-manager request, pushes vertical alignment to both, and applies the
 * current theme. Draw places the overlay group first and then starts the indicator group right
 * under it. Overlays take priority for hover, tooltips and context menus, while mouse-down asks
 * indicators first. Plate lists are supplied from outside through the Update methods, and the
 * GetPlate methods look plates up by the object they wrap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;
using 겅;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public sealed class ChartPlateRenderer : ChartBaseRenderer
    {
        private const int PlatesTopMargin = 5;

        /// <summary>
        /// Created once in the constructor and never replaced. Every member below relies on this
        /// group existing.
        /// </summary>
        private readonly 겅.IndicatorPlateGroup indicatorPlates;

        private readonly 겅.OverlayPlateGroup overlayPlates;

        private global::TradingPlatform.PresentationLayer.Renderers.Chart.Chart chart;

        private Rectangle rectangle;

        /// <summary>
        /// Last pointer position seen by ProcessMouseMove, passed to both groups on Draw. It is
        /// reset to Point.Empty when the mouse leaves.
        /// </summary>
        private Point mouseLocation;

        private ChartPlateRendererAlignmentMode alignmentMode;

        private int lastHeight;

        public Rectangle Rectangle
        {
            get => rectangle;
            set => rectangle = value;
        }

        internal ChartPlateRendererAlignmentMode AlignmentMode
        {
            get => alignmentMode;
            // Each assignment is copied into both groups so they always lay out their plates the
            // same way.
            set
            {
                alignmentMode = value;
                if (indicatorPlates != null)
                {
                    indicatorPlates.AlignmentMode = value;
                }
                if (overlayPlates != null)
                {
                    overlayPlates.AlignmentMode = value;
                }
            }
        }

        /// <summary>
        /// Draw returns before touching the graphics when this is true.
        /// </summary>
        public bool IsEmpty => !indicatorPlates.HasItems && !overlayPlates.HasItems;

        public int LastHeight
        {
            get => lastHeight;
            private set => lastHeight = value;
        }

        public override bool StoreSettingsManually
        {
            get
            {
                return true;
            }
        }

        public ChartPlateRenderer(global::TradingPlatform.PresentationLayer.Renderers.Chart.Chart chart)
        {
            this.chart = chart;
            indicatorPlates = new 겅.IndicatorPlateGroup(this.chart);
            // Dispose removes the same method again. Delegates built from the same target and method
            // compare equal, so the new Action instance there matches this one.
            indicatorPlates.HiddenCountLabelClicked += this.OnObjectManagerRequested;
            overlayPlates = new 겅.OverlayPlateGroup(this.chart);
            overlayPlates.HiddenCountLabelClicked += this.OnObjectManagerRequested;
            // Alignment is set only after both groups exist, so both receive it. ThemeChanged runs
            // here so that theme-dependent brushes, such as the overlay group's accent brush,
            // exist before the first Draw.
            AlignmentMode = ChartPlateRendererAlignmentMode.Vertical;
            ThemeChanged(false);
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            // The cast throws for any other parameter type, and a null argument fails when
            // MainPriceRenderer is read.
            ChartRendererDrawingAdvancedParams chartRendererDrawingAdvancedParams = (ChartRendererDrawingAdvancedParams)advParams;
            if (IsEmpty || !(chartRendererDrawingAdvancedParams.MainPriceRenderer.Series is ChartCashItemSeries series))
            {
                return;
            }
            // Plates are clipped to the window; the clip is cleared again at the end of Draw.
            gr.SetClip(window.ClientRectangle);
            // Start 5 pixels under the renderer's top: with rectangle.Y = 0 this is 5, and a
            // top-docked info window 40 pixels high on the main window moves it to 45.
            int topY = rectangle.Y + 5;
            if (window.IsMainWindow && chart.InfoWindowRenderer != null && chart.InfoWindowRenderer.DisplayVariants != 0 && chart.InfoWindowRenderer.Visible && chart.InfoWindowRenderer.Docked == TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow.InfoWindowDockingType.Top)
            {
                topY += chart.InfoWindowRenderer.LastBounds.Height;
            }
            if (overlayPlates.HasItems)
            {
                // With indicators present, overlays stop early enough to leave the indicators
                // their minimum height, unless that would squeeze the overlays below their own
                // minimum. Client bottom 400, indicator minimum 60, topY 45, overlay minimum 30
                // gives max(340, 75) = 340. With bottom 100 it gives max(40, 75) = 75.
                int bottomY = (!indicatorPlates.HasItems) ? window.ClientRectangle.Bottom : Math.Max(window.ClientRectangle.Bottom - indicatorPlates.RequiredMinHeight, topY + overlayPlates.RequiredMinHeight);
                overlayPlates.Draw(gr, window, topY, rectangle.Right, bottomY, series, mouseLocation);
            }
            if (indicatorPlates.HasItems)
            {
                if (overlayPlates.HasItems)
                {
                    // Indicators follow the overlays' actual bottom edge rather than the computed
                    // limit, one pixel below it.
                    topY = overlayPlates.BottomY + 1;
                }
                indicatorPlates.Draw(gr, window, topY, rectangle.Right, window.ClientRectangle.Bottom, series, mouseLocation);
            }
            gr.ResetClip();
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            overlayPlates.OnThemeChanged();
            indicatorPlates.OnThemeChanged();
        }

        internal override string GetTooltip(TradingPlatform.BusinessLayer.Chart.ChartMouseNativeEventArgs a)
        {
            if (!Visible)
            {
                return null;
            }
            string result;
            // Overlay tooltip wins; the indicator group is asked only when overlays have none.
            if ((result = overlayPlates.GetTooltip()) == null)
            {
                result = (indicatorPlates.GetTooltip() ?? null);
            }
            return result;
        }

        public override NativeContextMenu GetContextMenu(TradingPlatform.BusinessLayer.Native.NativeMouseEventArgs e, ChartBase chart)
        {
            if (!Visible)
            {
                return base.GetContextMenu(e, chart);
            }
            // Only a group with a hovered plate builds a menu; otherwise the base menu is
            // returned.
            if (overlayPlates.HasHoveredPlate)
            {
                return overlayPlates.GetContextMenu(e, chart);
            }
            if (indicatorPlates.HasHoveredPlate)
            {
                return indicatorPlates.GetContextMenu(e, chart);
            }
            return base.GetContextMenu(e, chart);
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                // Two boolean items are appended holding the collapsed state of the overlay group
                // and the indicator group. The setter reads them back by the same names.
                IList<SettingItem> settings = base.Settings;
                settings.Add(new SettingItemBoolean(j.ll.걢걼(), overlayPlates.IsCollapsed));
                settings.Add(new SettingItemBoolean(j.ll.걢걤(), indicatorPlates.IsCollapsed));
                return settings;
            }
            set
            {
                base.Settings = value;
                object collapsed = value.GetItemByName(j.ll.걢걼())?.Value;
                // Missing items or non-boolean values leave the group's current collapse state
                // unchanged.
                if (collapsed is bool)
                {
                    bool isCollapsed = (bool)collapsed;
                    overlayPlates.IsCollapsed = isCollapsed;
                }
                collapsed = value.GetItemByName(j.ll.걢걤())?.Value;
                if (collapsed is bool)
                {
                    bool indicatorsCollapsed = (bool)collapsed;
                    indicatorPlates.IsCollapsed = indicatorsCollapsed;
                }
            }
        }

        public override void Dispose()
        {
            // OnObjectManagerRequested reads chart, so the handlers are detached here before the
            // groups are disposed.
            chart = null;
            overlayPlates.HiddenCountLabelClicked -= this.OnObjectManagerRequested;
            indicatorPlates.HiddenCountLabelClicked -= this.OnObjectManagerRequested;
            overlayPlates?.Dispose();
            indicatorPlates?.Dispose();
            base.Dispose();
        }

        public override bool ProcessMouseDown(TradingPlatform.BusinessLayer.Chart.ChartMouseNativeEventArgs e)
        {
            // Right clicks are left to the context-menu path.
            if (!Visible || e.Button == NativeMouseButtons.Right)
            {
                return false;
            }
            // Short-circuit: when the indicator group handles the click, overlays are not asked.
            return indicatorPlates.OnMouseClick(e) || overlayPlates.OnMouseClick(e);
        }

        public override bool ProcessMouseMove(TradingPlatform.BusinessLayer.Chart.ChartMouseNativeEventArgs e)
        {
            if (!Visible)
            {
                return false;
            }
            // Overlays get the move first. Indicators are only asked when overlays return false,
            // and the group that did not take it clears its hover.
            if (overlayPlates.OnMouseMove(e))
            {
                indicatorPlates.ClearHover();
            }
            else if (indicatorPlates.OnMouseMove(e))
            {
                overlayPlates.ClearHover();
            }
            // Stored after hover has been resolved, so the next Draw uses the latest position.
            mouseLocation = e.Location;
            return base.ProcessMouseMove(e);
        }

        public override void ProcessMouseLeave(TradingPlatform.BusinessLayer.Native.NativeMouseEventArgs e)
        {
            base.ProcessMouseLeave(e);
            // Both groups drop their hover state so no plate stays highlighted after the pointer
            // leaves.
            overlayPlates.ClearHover();
            indicatorPlates.ClearHover();
            mouseLocation = Point.Empty;
        }

        public PlateOverlay GetPlateOverlay(ChartOverlay overlay, bool createIfNotExist = true)
        {
            PlateOverlay plateOverlay = overlayPlates.Plates.FirstOrDefault((PlateOverlay plate) => plate.ChartOverlay == overlay);
            // A newly created plate is only returned, not added to the group. The group changes
            // only through UpdatePlateOverlays.
            if (plateOverlay == null && createIfNotExist)
            {
                return new PlateOverlay(overlay);
            }
            return plateOverlay;
        }

        public PlateIndicator GetPlateIndicator(ChartIndicatorRenderer renderer, bool createIfNotExist = true)
        {
            PlateIndicator plateIndicator = indicatorPlates.Plates.FirstOrDefault((PlateIndicator plate) => plate.Renderer == renderer);
            // No plate is created for a renderer without an indicator, so null is returned in that
            // case.
            if (plateIndicator == null && createIfNotExist && renderer.Indicator != null)
            {
                return renderer.ToPlate();
            }
            return plateIndicator;
        }

        public void UpdatePlateIndicators(List<PlateIndicator> plates)
        {
            // Replaces the group's plates with the given list.
            indicatorPlates.SetPlates(plates);
        }

        public void UpdatePlateOverlays(List<PlateOverlay> plates)
        {
            overlayPlates?.SetPlates(plates);
        }

        private void OnObjectManagerRequested()
        {
            // Fired by either group's hidden-count label.
            chart.CallObjectManagerRequested();
        }
    }
}
