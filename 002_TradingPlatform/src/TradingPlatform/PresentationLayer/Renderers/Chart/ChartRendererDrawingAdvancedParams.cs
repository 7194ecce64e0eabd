/*
 * Declares the layout numbers of a chart's price scales and the parameter bag that chart renderers
 * and tools receive for each draw. Clone gives a copy that a receiver can change freely at the top
 * level: the copy's fields, the pointer list and the Tag dictionary are its own. Objects reached
 * through them, and the layout info, stay shared with the original.
 */
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer;
using System.Windows.Input;
using ChartAccountPosition = TradingPlatform.PresentationLayer.Renderers.Chart.Pointers.ChartAccountPosition;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Widths of the price scales in pixels and two flags. The object is passed by reference, so a
    /// clone's LayoutInfo is the same instance.
    /// </summary>
    public class ChartPriceScaleLayoutInfo
    {
        public int PreferredWidthScales;
        public int PreferredWidthScalesLeft;
        public bool HasOverlays;
        public bool HasDoubledIndicator;
    }

    /// <summary>
    /// Per-draw context handed to chart renderers and tool views.
    /// </summary>
    public class ChartRendererDrawingAdvancedParams : ICloneable
    {
        public Symbol Symbol;
        public Account Account;
        public ChartMainPriceRenderer MainPriceRenderer;
        public Font Font;
        /// <summary>
        /// Point and the two doubles are value types, so Clone copies them outright.
        /// </summary>
        public Point CursorPosition;
        public double HoverWindowXValue;
        public double HoverWindowYValue;
        public Chart EvnorixChart;
        public ChartPriceScaleLayoutInfo LayoutInfo;
        public IFormattedValueProvider formattedValueProvider;
        public List<DrawPointer> DrawPointers;
        /// <summary>
        /// Tag starts as an empty dictionary, so it is not null unless a caller assigns null.
        /// </summary>
        public Dictionary<ChartRendererDrawingAdvancedParamsEnum, object> Tag = new Dictionary<ChartRendererDrawingAdvancedParamsEnum, object>();

        public object Clone()
        {
            // Shallow copy: the symbol, account, chart, font and layout are shared with the
            // original.
            var result = new ChartRendererDrawingAdvancedParams
            {
                Symbol = this.Symbol,
                Account = this.Account,
                MainPriceRenderer = this.MainPriceRenderer,
                Font = this.Font,
                CursorPosition = this.CursorPosition,
                HoverWindowXValue = this.HoverWindowXValue,
                HoverWindowYValue = this.HoverWindowYValue,
                EvnorixChart = this.EvnorixChart,
                LayoutInfo = this.LayoutInfo,
                formattedValueProvider = this.formattedValueProvider
            };

            // A null pointer list stays null in the copy, never an empty list.
            if (DrawPointers != null)
            {
                // The pointer list and Tag are new containers, so adding or removing entries
                // doesn't touch the original, but the items are shared.
                result.DrawPointers = new List<DrawPointer>(DrawPointers);
            }

            // Tag must be non-null when Clone runs. The loop below reads it.
            result.Tag = new Dictionary<ChartRendererDrawingAdvancedParamsEnum, object>();

            foreach (var pair in Tag)
            {
                // Assigning through the indexer copies each pair one for one. The source keys are
                // unique, so nothing is overwritten.
                result.Tag[pair.Key] = pair.Value;
            }

            return result;
        }
    }
}
