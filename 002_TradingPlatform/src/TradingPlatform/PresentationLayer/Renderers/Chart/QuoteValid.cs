/*
 * Serializable quote validity states, with Last as the zero value.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;

    [Serializable]
    public enum QuoteValid
    {
        Last, 
        Valid, 
        Invalid,
        ValidForMarket
    }
}
