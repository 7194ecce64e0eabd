// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Drawing;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A mark on one point of a line: a colour and icons above and below it.</summary>
    public class IndicatorLineMarker
    {
        public IndicatorLineMarker(Color color, IndicatorLineMarkerIconType upperIcon, IndicatorLineMarkerIconType bottomIcon)
        {
            this.Color = color;
            this.UpperIcon = upperIcon;
            this.BottomIcon = bottomIcon;
        }

        public Color Color { get; }

        public IndicatorLineMarkerIconType UpperIcon { get; }

        public IndicatorLineMarkerIconType BottomIcon { get; }
    }
}
