/*
 * Hotkey row that edits the symbol of a ChangeSymbolCustomHotkeyInformation through a
 * SymbolLookupViewController. Populate copies the stored symbol into the lookup before populating
 * it. The lookup's ValueChanged event copies each choice back, so lookup and information stay in
 * step while events are subscribed.
 */
namespace 겱;

using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using 걤;

internal class ChangeSymbolCustomHotkeyController : CustomHotkeyItemViewController
{

    private readonly ChangeSymbolCustomHotkeyInformation _CustomHotkeyInformation;
    private readonly SymbolLookupViewController _SymbolLookupViewController;

    public ChangeSymbolCustomHotkeyController(IHtmlBindable bindedObject, ChangeSymbolCustomHotkeyInformation customHotkeyInformation, string elementId = default) : base(bindedObject, customHotkeyInformation, j.ll.걬겘(), elementId)
    {
        _CustomHotkeyInformation = customHotkeyInformation;
        // Uses the same id suffix as the indicator lookup in AddIndicatorCustomHotkeyController.
        _SymbolLookupViewController = new SymbolLookupViewController(bindedObject, ElementId + j.ll.걩걓());
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        _SymbolLookupViewController.Initialize();

        BindedObject.UpdateHtml(ElementId, HtmlAction.AddClass, j.ll.겺겒());
    }

    protected override void OnPopulate()
    {
        base.OnPopulate();
        // Set before Populate so the lookup starts from the stored symbol.
        _SymbolLookupViewController.SelectedSymbol = _CustomHotkeyInformation.Symbol;
        _SymbolLookupViewController.Populate();
    }

    protected override void SubscribeEvents()
    {
        base.SubscribeEvents();
        _SymbolLookupViewController.ValueChanged += this.SymbolLookup_OnValueChanged;
    }

    protected override void UnsubscribeEvents()
    {
        base.UnsubscribeEvents();
        _SymbolLookupViewController.ValueChanged -= this.SymbolLookup_OnValueChanged;
    }

    public override void Dispose()
    {
        base.Dispose();
        _SymbolLookupViewController.Dispose();
    }

    /// <summary>
    /// Every lookup change is copied straight into the hotkey information, then UpdateWarning() runs.
    /// </summary>
    private void SymbolLookup_OnValueChanged(ViewController viewController)
    {
        _CustomHotkeyInformation.Symbol = _SymbolLookupViewController.SelectedSymbol;
        this.UpdateWarning();
    }
}
