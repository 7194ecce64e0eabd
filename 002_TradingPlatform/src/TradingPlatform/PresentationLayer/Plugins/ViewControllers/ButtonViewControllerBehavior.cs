/*
 * Button modes: a plain button, a checkbox toggle, or a radio button.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public enum ButtonViewControllerBehavior
    {
        Standard,
        Checkbox,
        RadioButton
    }
}
