/*
 * Scalper pop orders, LIFO, FIFO, or max volume, each with Description display text.
 */
using System.ComponentModel;

namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    public enum ScalperPopType
    {
        [Description("LIFO")]
        LIFO,

        [Description("FIFO")]
        FIFO,

        [Description("Max volume")]
        MaxVolume
    }
}
