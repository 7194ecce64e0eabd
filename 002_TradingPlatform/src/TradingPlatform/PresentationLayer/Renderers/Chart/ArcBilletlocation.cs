namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.ComponentModel;

    /// <summary>
    /// Description gives the display text.
    /// </summary>
    public enum ArcBilletlocation
    {
        /// <summary>
        /// Fixed on the top.
        /// </summary>
        [Description("Fixed top")]
        fixedTop,

        /// <summary>
        /// Fixed on the bottom.
        /// </summary>
        [Description("Fixed bottom")]
        fixedBot,

        /// <summary>
        /// Floating on the top.
        /// </summary>
        [Description("Floating top")]
        floatingTop,

        /// <summary>
        /// Floating on the bottom.
        /// </summary>
        [Description("Floating bottom")]
        floationgBot
    }
}
