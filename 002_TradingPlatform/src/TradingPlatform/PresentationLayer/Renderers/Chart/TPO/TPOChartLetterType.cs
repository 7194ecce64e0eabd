/*
 * Flags for TPO letter marks; each bit is distinct, so OpenOfBar | Halfback is 17.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    using System;

    [Flags]
    public enum TPOChartLetterType
    {
        None            = 0,
        OpenOfBar       = 1,
        CloseOfBar      = 2,
        OpenOfProfile   = 4,
        CloseOfProfile  = 8,
        Halfback        = 16,
    }
}
