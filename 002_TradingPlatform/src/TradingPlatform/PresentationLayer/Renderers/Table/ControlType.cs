/*
 * Table cell control types, with Empty as the zero default.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public enum ControlType
    {
        Empty,

        Link, 
        CheckBox,
        Button, 
        EditPlugin,
        Histogram
    }
}
