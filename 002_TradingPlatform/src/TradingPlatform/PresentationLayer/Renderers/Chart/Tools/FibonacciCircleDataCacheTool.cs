/*
 * Defines the two-point Fibonacci circle drawing, which inherits fill handling from
 * FillableDataCacheTool and adds label font and colors. The base Settings contributes the "Fill
 * color" item, and the setter applies it through base.Settings before copying Font and Colors
 * back. Fixed levels from 0 to 1 are kept in a public array.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Tools
{
    // Fibonacci Circle Tool
    // defined by two points.
    /// <summary>
    /// Data cache tool - <see cref="DrawingType.FibonacciCircle"/>, required 2 points.
    /// </summary>
    class FibonacciCircleDataCacheTool : FillableDataCacheTool
    {
        public override DrawingType Type => DrawingType.FibonacciCircle;
        /// <summary>
        /// readonly fixes only the array reference; its elements can still be changed by any caller
        /// that holds the array.
        /// </summary>
        public readonly double[] levels = new double[] {0.0, 0.236, 0.382, 0.5, 0.618, 0.786, 1.0};

        public FibonacciCircleDataCacheTool()
        {
            InitPoints(2);
        }

        public override int MaxPointsCount => 2;
        public override int MinPointsCount => 2;

        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> list = base.Settings;

                // Font and Colors carry no relation here, unlike in the Gann fan and Fibonacci
                // time extension tools, so they do not depend on any format choice.
                list.Add(new SettingItemFont("Font", this.Font, 22)
                {
                    Text = loc._("Font")
                });

                list.Add(new SettingItemPairColor("Colors", new PairColor(this.FontColor, this.BilletColor, loc._("foreground"), loc._("Background")), 32)
                {
                    Text = loc._("Colors")
                });

                return list;
            }

            set
            {
                base.Settings = value;

                var settings = new SettingsHolder(value);

                if (settings.TryGetValue("Font", out SettingItem fontSetting))
                    this.Font = (System.Drawing.Font)fontSetting.Value;

                if (settings.TryGetValue("Colors", out SettingItem colorsSetting))
                {
                    var colors = (PairColor)colorsSetting.Value;

                    this.FontColor = colors.Color1;
                    this.BilletColor = colors.Color2;
                }
            }
        }
    }
}
