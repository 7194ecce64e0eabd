/*
 * Chart window scale behaviors, with display text in Description attributes. The values are set
 * explicitly and do not follow declaration order (Manual is 1, AutoCentered is 2), so reordering
 * the members leaves each member's number unchanged.
 */
using System.ComponentModel;
using System.Reflection.Emit;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartWindowScaleBehavior
    {
        [Description("Auto")]
        Auto = 0,
        [Description("Auto centered")]
        AutoCentered = 2,
        [Description("Manual")]
        Manual = 1,
        [Description("Keep in view")]
        KeepInView = 3, 
    }
}
