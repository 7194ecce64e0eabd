/*
 * Crosshair host contract: price and time scale settings, the time scale rectangle, the current
 * time zone, and a TrackCursorInvert call.
 */
using System;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface ICrosshairable
    {
        ChartNumberScaleRendererSettings priceScaleRendererSettings { get; }
        ChartBaseScaleRendererSettings timeScaleRendererSettings { get; }
        void TrackCursorInvert();
        System.Drawing.Rectangle TimeScaleRect { get; }
        TradingPlatform.BusinessLayer.TimeZone CurrentTimeZone { get; }
    }
}
