using System.ComponentModel;
using System.Reflection;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// Describes chart's graphic types.
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public enum ChartDrawingType
{
    /// <summary>
    /// Line.
    /// </summary>
    [Description("Line")]
    Line,

    /// <summary>
    /// Bar.
    /// </summary>
    [Description("Bar")]
    Bar,

    /// <summary>
    /// Candle.
    /// </summary>
    [Description("Candle")]
    Candle,

    /// <summary>
    /// Dot.
    /// </summary>
    [Description("Dotes")]
    Dot,

    /// <summary>
    /// Dot line.
    /// </summary>
    [Description("Dotted line")]
    DotLine,

    /// <summary>
    /// Forest.
    /// </summary>
    [Description("Histogram")]
    Forest,

    /// <summary>
    /// Area.
    /// </summary>
    [Description("Area")]
    Area,

    /// <summary>
    /// Mitano.
    /// </summary>
    [Description("Mitano")]
    Mitano = 8,

    /// <summary>
    /// Point and figure.
    /// </summary>
    [Description("P&F")]
    PointsAndFigures,

    /// <summary>
    /// Kagi.
    /// </summary>
    [Description("Kagi line")]
    Kagi,

    /// <summary>
    /// Lines break.
    /// </summary>
    [Description("Lines break")]
    LinesBreak,

    /// <summary>
    /// Renko.
    /// </summary>
    [Description("Renko")]
    Renko,

    /// <summary>
    /// Cluster.
    /// </summary>
    [Description("Cluster")]
    Cluster,

    /// <summary>
    /// Profile.
    /// </summary>
    [Description("Profile")]
    Profile
}
