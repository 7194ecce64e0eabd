namespace 겅
{
    /// <summary>
    /// A chart renderer that can stop the chart from tracking the cursor (its crosshair and cursor
    /// price) while the mouse is over something of its own, such as a popup.
    /// </summary>
    public interface 겯
    {
        /// <summary>
        /// False while the cursor must not be tracked.
        /// </summary>
        bool AllowTrackCursor { get; }
    }
}
