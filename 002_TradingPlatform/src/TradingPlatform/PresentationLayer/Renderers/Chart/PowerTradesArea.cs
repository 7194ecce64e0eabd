/*
 * Pairs one power trades history item with its drawn bounds, a selection flag and two ratio
 * percentages. Outside code can read these values, but only code in the same assembly can set
 * them.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer.PowerTrades;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class PowerTradesArea
{
    private readonly IPowerTradesHistoryItem data;

    /// <summary>
    /// A field rather than a property, so SetBounds changes its members in place; through a
    /// property getter the RectangleF would be a copy, and the changes would be lost.
    /// </summary>
    internal RectangleF bounds;

    private bool isSelected;

    private double level2RatioPercent;

    private double askBidRatioPercent;

    public IPowerTradesHistoryItem Data => data;

    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
        internal set
        {
            isSelected = value;
        }
    }

    public double Leve2RatioPercent
    {
        get
        {
            return level2RatioPercent;
        }
        internal set
        {
            level2RatioPercent = value;
        }
    }

    public double AskBidRatioPercent
    {
        get
        {
            return askBidRatioPercent;
        }
        internal set
        {
            askBidRatioPercent = value;
        }
    }

    public PowerTradesArea(IPowerTradesHistoryItem itemPowerTrades)
    {
        data = itemPowerTrades;
    }

    internal void SetBounds(float x, float y, float width, float height)
    {
        bounds.X = x;
        bounds.Y = y;
        bounds.Width = width;
        bounds.Height = height;
    }
}
