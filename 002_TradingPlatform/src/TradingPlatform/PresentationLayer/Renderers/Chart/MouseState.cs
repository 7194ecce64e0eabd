namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// What a press of the mouse started in an overlay that can be dragged: nothing, a move of
    /// the overlay, or a drag of the info window's bubble.
    /// </summary>
    public enum MouseState
    {
        None,
        Default,
        Move,
        BubbleMove
    }
}
