/*
 * Specialises the generic 겱.ScriptInfoCustomHotkeyController for
 * AddIndicatorCustomHotkeyInformation by creating an IndicatorLookupViewController and storing it
 * in the inherited lookupController field.
 */
namespace 걼;

using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;

internal class AddIndicatorCustomHotkeyController : 겱.ScriptInfoCustomHotkeyController<IndicatorLookupViewController, IndicatorInfo, AddIndicatorCustomHotkeyInformation>
{

    public AddIndicatorCustomHotkeyController(IHtmlBindable bindedObject, AddIndicatorCustomHotkeyInformation customHotkeyInformation, string elementId = default) : base(bindedObject, customHotkeyInformation, elementId)
    {
        // Assigned after the base constructor has finished, so code in that constructor still sees
        // the field unset.
        lookupController = new IndicatorLookupViewController(bindedObject, ElementId + j.ll.걩걓());
    }
}
