namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.DateTimeViewController
{
    /// <summary>
    /// State of one unit of a date/time mask: filled with a valid value, empty, or holding a value out of range.
    /// </summary>
    public enum UnitState
    {
        Correct,
        Enpty,
        Uncorrect,
    }
}
