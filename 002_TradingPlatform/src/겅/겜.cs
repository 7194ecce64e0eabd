namespace 겅
{
    /// <summary>
    /// What the mouse does with the chart's scrollbar: nothing (or a click on the track), or
    /// dragging the thumb.
    /// </summary>
    public enum 겜
    {
        /// <summary>No drag.</summary>
        걌겶 = 0,
        /// <summary>The thumb is being dragged.</summary>
        걌겠 = 1
    }
}
