/*
 * Table alert action that cancels orders through TradingOperationsProcessor, either for one symbol
 * or, in the parameterless overload, with no symbol given.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table;

internal class CancelAllOrdersAction : TradingTableAlertAction
{
    public CancelAllOrdersAction(AlertBase alert) : base(alert)
    {
    }
    /// <summary>
    /// Used only by Clone, so the copy takes its base state from origin but is bound to the new
    /// alert.
    /// </summary>
    private CancelAllOrdersAction(CancelAllOrdersAction origin, AlertBase alert) : base(origin, alert)
    {
    }
    protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.CancelAllOrdersAction;
    protected override void Run(Symbol symbol)
    {
        TradingOperationsProcessor.CancelAllOrders(symbol);
    }
    protected override void Run()
    {
        TradingOperationsProcessor.CancelAllOrders();
    }
    public override object Clone(AlertBase alert)
    {
        return new CancelAllOrdersAction(this, alert);
    }

    /// <summary>
    /// Hides the inherited static with new: it starts from TradingTableAlertAction.DefaultSettings
    /// and appends an integer item built from j.ll.겊() and 11.
    /// </summary>
    public static new IList<SettingItem> DefaultSettings
    {
        get
        {
            IList<SettingItem> settings = TradingTableAlertAction.DefaultSettings;
            settings.Add(new SettingItemInteger(j.ll.겊(), 11, 0));
            return settings;
        }
    }
}
