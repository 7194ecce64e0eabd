/*
 * A toolbar lookup item whose selection is a Symbol, shown by its name. Clicking it sends an
 * ApplicationCommandOpenPlugin for a plugin chosen by ItemType, with Action_SymbolChanged as the
 * callback. That callback fetches the first reported symbol and stores it as the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar;

public class ToolBarRendererSymbolItem: ToolBarRendererBaseLookupItem
{
    private IPlugin owner;
    private ToolBarRendererSymbolItemType itemType;
    private SymbolLookupViewControllerFiltration filtration;
    public Symbol SelectedSymbol
    {
        // Null when the selected object is not a Symbol.
        get => SelectedObject as Symbol;
        set => SelectedObject = value;
    }
    public IPlugin Owner
    {
        get => owner;
        set => owner = value;
    }
    public ToolBarRendererSymbolItemType ItemType
    {
        get => itemType;
        set => itemType = value;
    }

    protected override string MainText => SelectedSymbol?.Name;
    public SymbolLookupViewControllerFiltration Filtration
    {
        get => filtration;
        set => filtration = value;
    }
    public bool AddHistoricaSymbols;

    protected override void MouseClickAction()
    {
        base.MouseClickAction();

        // parentToolbar must be set, which happens when the item is added to a toolbar; it turns
        // the item's top-left corner, shifted 8 pixels up and left, into screen coordinates.
        // Filtration is passed only when set.
        var parameters = new PluginParameters()
            .Add(j.ll.걼겓(), new Action<IList<Symbol>>(Action_SymbolChanged))
            .Add(j.ll.겵(), parentToolbar.PointToScreen(ClientRectangle.X - 8, ClientRectangle.Y - 8))
            .Add(j.ll.걮걥(), SelectionMode.SingleSelect)
            .Add(j.ll.걳걭(), SelectedObject)
            .Add(j.ll.걮갾(), AddHistoricaSymbols);
        if (Filtration != null)
            parameters.Add(j.ll.걮걎(), Filtration);

        string pluginName = j.ll.건겡();

        // The Options and Futures item types switch to their own plugin names; any other type
        // keeps the default.
        if (ItemType == ToolBarRendererSymbolItemType.Options)
            pluginName = j.ll.걪걿();
        else if (ItemType == ToolBarRendererSymbolItemType.Futures)
            pluginName = j.ll.걪걷();

        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
        {
            Name = pluginName,
            Parameters = parameters,
            Owner = Owner
        });
    }

    public void ShowLookup()
    {
        MouseClickAction();
    }

    private void Action_SymbolChanged(IList<Symbol> symbols)
    {
        // Only the first symbol is used. It is fetched by Id and connection on a background task,
        // so SelectedSymbol is set off the calling thread. An empty list clears the selection at
        // once.
        var item = symbols.FirstOrDefault();
        if (item != null)
        {
            void  action()
            {
                var symbol = Core.Instance.GetSymbol(new GetSymbolRequestParameters { SymbolId = item.Id }, item.ConnectionId);
                SelectedSymbol = symbol;
            }
            Task.Factory.StartNew(action);
        }
        else
        {
            SelectedSymbol = null;
        }
    }

}
