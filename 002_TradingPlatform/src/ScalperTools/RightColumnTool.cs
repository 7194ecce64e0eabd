namespace ScalperTools
{
    /// <summary>
    /// Marker that takes the right half of a cell it shares with other markers (stop loss and take
    /// profit markers beside their order).
    /// </summary>
    internal abstract class RightColumnTool : ScalperCore.ScalperTool
    {
        protected RightColumnTool(ScalperView scalper)
            : base(scalper)
        {
        }
    }
}
