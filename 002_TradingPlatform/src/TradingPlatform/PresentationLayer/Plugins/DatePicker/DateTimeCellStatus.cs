/*
 * Marks a date picker cell as Normal, the zero default, or Selected.
 */
namespace TradingPlatform.PresentationLayer.Plugins.DatePicker
{
    public enum DateTimeCellStatus
    {
        Normal,
        Selected,
    }
}
