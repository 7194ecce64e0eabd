/*
 * A numeric input that applies typed input without formatting and without surfacing exceptions,
 * and runs the base blur handling only when no error is set.
 */
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers;

public sealed class TradingNumericViewController : NumericViewController
{
    public TradingNumericViewController(IHtmlBindable bindedObject, string elementId)
        : base(bindedObject, elementId)
    {
    }

    protected override void OnInput(string elementId, object args)
    {
        // Formatting is suppressed while OnChange runs, and finally restores it even when OnChange
        // throws; any exception is swallowed.
        base.SkipFormatting = true;
        try
        {
            OnChange(elementId, args);
        }
        catch
        {
        }
        finally
        {
            base.SkipFormatting = false;
        }
    }

    protected override void OnBlur(string elementId, object args)
    {
        if (string.IsNullOrEmpty(Error))
        {
            base.OnBlur(elementId, args);
        }
    }
}
