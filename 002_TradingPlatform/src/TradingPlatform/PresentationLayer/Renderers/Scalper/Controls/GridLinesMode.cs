namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    using System.ComponentModel;

    /// <summary>
    /// Which grid lines the ladder draws; the Description text is the label shown.
    /// </summary>
    public enum GridLinesMode
    {
        [Description("Vertical")]
        Vertical,
        [Description("Horizontal")]
        Horizontal,
        [Description("Both")]
        Both
    }
}
