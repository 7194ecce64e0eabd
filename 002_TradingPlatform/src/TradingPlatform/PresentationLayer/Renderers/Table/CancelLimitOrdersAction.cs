/*
 * Table alert action that cancels orders with limit behavior through TradingOperationsProcessor,
 * either for one symbol or, in the parameterless overload, with no symbol given.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table;

internal class CancelLimitOrdersAction : TradingTableAlertAction
{
    public CancelLimitOrdersAction(AlertBase alert) : base(alert)
    {
    }
    /// <summary>
    /// Reached only from Clone: the copy inherits origin's base state and takes the new alert.
    /// </summary>
    private CancelLimitOrdersAction(CancelLimitOrdersAction origin, AlertBase alert) : base(origin, alert)
    {
    }
    protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.CancelLimitOrdersAction;
    protected override void Run(Symbol symbol)
    {
        TradingOperationsProcessor.CancelAllOrdersByOrderType(symbol, OrderTypeBehavior.Limit);
    }
    protected override void Run()
    {
        TradingOperationsProcessor.CancelAllOrdersByOrderType(OrderTypeBehavior.Limit);
    }
    public override object Clone(AlertBase alert)
    {
        return new CancelLimitOrdersAction(this, alert);
    }

    /// <summary>
    /// Shadows the base static. It takes TradingTableAlertAction.DefaultSettings and adds an
    /// integer item built from j.ll.겊() and 14; only that number differs from the neighbouring
    /// cancel actions.
    /// </summary>
    public static new IList<SettingItem> DefaultSettings
    {
        get
        {
            IList<SettingItem> settings = TradingTableAlertAction.DefaultSettings;
            settings.Add(new SettingItemInteger(j.ll.겊(), 14, 0));
            return settings;
        }
    }
}
