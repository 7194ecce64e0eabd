using System.Drawing;
using LadderColumns;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Rendering
{
    /// <summary>
    /// Colours and switches shared by the markers of a fusion ladder.
    /// </summary>
    internal class FusionSettings
    {
        public Color BackColor { get; set; }

        public SideCellStyle BuyColors { get; set; }

        public SideCellStyle SellColors { get; set; }

        /// <summary>
        /// Colours of markers that are neither a buy nor a sell (a group of both).
        /// </summary>
        public SideCellStyle DefaultColors { get; set; }

        /// <summary>
        /// New stop losses and take profits may be dragged out of orders and positions.
        /// </summary>
        public bool AllowNewSLTP { get; set; }
    }
}
