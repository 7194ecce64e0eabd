namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Why an action was cancelled.
    /// </summary>
    public enum CancelReason
    {
        /// <summary>
        /// Unknown reason
        /// </summary>
        Unknown,
        
        /// <summary>
        /// Mouse right button click
        /// </summary>
        MouseRightButtonClick,

        /// <summary>
        /// Escape key pressed
        /// </summary>
        EscapePressed
    }
}
