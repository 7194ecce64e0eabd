/*
 * Ten TPO coloring modes: single color, up/down, heat map, then delta and volume modes by profile,
 * price or bars.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{

    public enum TPOChartColoringMode
    {
        SingleColor,
        UpDownProfile,
        UpDownBars,
        HeatMap,

        DeltaProfile,
        DeltaPrice,
        DeltaBars,

        VolumeProfile,
        VolumePrice,
        VolumeBars
    }
}
