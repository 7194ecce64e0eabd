/*
 * A hotkey row for running a strategy; the base class drives the lookup, and this constructor only
 * supplies the StrategyLookupViewController that the base uses from its OnInitialize onward.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace 걼
{
    internal class RunStrategyCustomHotkeyController : 겱.ScriptInfoCustomHotkeyController<StrategyLookupViewController, StrategyInfo, RunStrategyCustomHotkeyInformation>
    {
        public RunStrategyCustomHotkeyController(IHtmlBindable bindedObject, RunStrategyCustomHotkeyInformation hotkeyInformation, string parentId = null)
            : base(bindedObject, hotkeyInformation, parentId)
        {
            lookupController = new StrategyLookupViewController(bindedObject, ElementId + j.ll.걩걓());
        }
    }
}
