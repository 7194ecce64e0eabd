/*
 * Ways to show a volume profile value area, each with a Description text; BordersOnly and AreaOnly
 * are displayed as Borders and Area.
 */
using System.ComponentModel;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils
{
    /// <summary>
    /// Volume Profile ValueArea View
    /// </summary>
    public enum VolumeProfileValueAreaView
    {
        [Description("None")]
        None,

        [Description("Borders")]
        BordersOnly,

        [Description("Area")]
        AreaOnly,

        [Description("Full view")]
        FullView,
    }
}
