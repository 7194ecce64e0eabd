/*
 * One serializable border of a date range. Data holds its position value, which
 * DateRangeSettings.TryGetFromTo reads.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;
using System.Drawing;

[Serializable]
public class DateRangeStick
{
    public DateRangeStick()
    {
    }

    public Rectangle CollapserRect;
    public TrackSide Side;
    public double Data;

    public string AdditionalText;

    public bool NoData;
}
