// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Line style; the first five are numbered as System.Drawing.Drawing2D.DashStyle.</summary>
    public enum LineStyle
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,
        Dotted,
        SolidDash,
        Histogramm,
        Circle,
    }
}
