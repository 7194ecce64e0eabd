/*
 * Hotkey row with a drop-down for picking one of the symbol lists that the hotkey information
 * reports as available. Populate rebuilds a name-keyed map of those lists, fills the drop-down
 * from it and preselects the stored list by name. A change in the drop-down looks the chosen name
 * up in the map and stores that SymbolList back on the information.
 */
namespace 겱;

using System;
using System.Linq;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using 걤;

internal class ApplySymbolListCustomHotkeyController : CustomHotkeyItemViewController
{

    private readonly ApplySymbolListCustomHotkeyInformation _CustomHotkeyInformation;
    private readonly DropDownViewController _DropDownViewController;
    /// <summary>
    /// Keyed by list name, so lists sharing a name collapse to the last one enumerated. Drop-down
    /// items use the name as both text and value, which is what lets DropDown_OnValueChanged find
    /// the list again.
    /// </summary>
    private readonly IDictionary<string, SymbolList> _SymbolLists;

    public ApplySymbolListCustomHotkeyController(IHtmlBindable bindedObject, ApplySymbolListCustomHotkeyInformation customHotkeyInformation, string elementId = default) : base(bindedObject, customHotkeyInformation, j.ll.걬겘(), elementId)
    {
        _CustomHotkeyInformation = customHotkeyInformation;
        _SymbolLists = new Dictionary<string, SymbolList>();
        _DropDownViewController = new DropDownViewController(bindedObject, ElementId + j.ll.겺걞());
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        _DropDownViewController.Initialize();

        BindedObject.UpdateHtml(ElementId, HtmlAction.AddClass, j.ll.겺겣());
    }

    protected override void OnPopulate()
    {
        base.OnPopulate();

        if (_CustomHotkeyInformation is not null)
        {
            // Cleared before refilling so that lists no longer available disappear on repopulate.
            _SymbolLists.Clear();
            foreach (var item in _CustomHotkeyInformation.GetAvailableSymbolLists())
            {
                _SymbolLists[item.Name] = item;
            }
            this.PopulateSymbolLists();
        }
    }

    protected override void SubscribeEvents()
    {
        base.SubscribeEvents();
        _DropDownViewController.ValueChanged += this.DropDown_OnValueChanged;
    }

    protected override void UnsubscribeEvents()
    {
        base.UnsubscribeEvents();
        _DropDownViewController.ValueChanged -= this.DropDown_OnValueChanged;
    }

    public override void Dispose()
    {
        base.Dispose();
        _DropDownViewController.Dispose();
    }

    /// <summary>
    /// An unknown or empty selection keeps the previous list, but UpdateWarning() is still called in that case.
    /// </summary>
    private void DropDown_OnValueChanged(ViewController viewController)
    {
        var itemValue = _DropDownViewController.SelectedItem?.Value as string;

        if (itemValue is not null && _SymbolLists.TryGetValue(itemValue, out var value))
        {
            _CustomHotkeyInformation.SelectedSymbolList = value;
        }
        this.UpdateWarning();
    }

    private void PopulateSymbolLists()
    {
        // With no lists the drop-down items are left as they were, but the drop-down is still
        // populated.
        if (_SymbolLists is not null && _SymbolLists.Count > 0)
        {
            _DropDownViewController.Items = _SymbolLists.Values.Select(x => new ComboItem(x.Name, x.Name)).ToList();

            if (_CustomHotkeyInformation.SelectedSymbolList is not null)
            {
                // Matches by name; if no item has the stored list's name, SelectedItem becomes
                // null.
                _DropDownViewController.SelectedItem = _DropDownViewController.Items.FirstOrDefault(this.IsSelectedSymbolList);
            }
        }
        _DropDownViewController.Populate();
    }

    /// <summary>
    /// Called only after SelectedSymbolList has been checked to be non-null.
    /// </summary>
    private bool IsSelectedSymbolList(ComboItem item) => item.Value.Equals(_CustomHotkeyInformation.SelectedSymbolList.Name);
}
