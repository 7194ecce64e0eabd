namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Where an indicator is drawn. Window numbers 1 and up are the chart's extra windows and
    /// are stored as themselves; the named positions are the negative values and the main
    /// window's 0.
    /// </summary>
    public enum IndicatorPosition
    {
        MainWindow = 0,
        BackGround = -1,
        NewWindow = -2,
        /// <summary>
        /// The position the indicator itself asks for.
        /// </summary>
        Default = -3,
        /// <summary>
        /// The main window, whichever chart the indicator is added to.
        /// </summary>
        GlobalMainWindow = -4,
        /// <summary>
        /// The window the indicator was added from.
        /// </summary>
        ChartWindow = -5,
        /// <summary>
        /// The window with the number saved with the indicator.
        /// </summary>
        WindowNumberN = -6
    }
}
