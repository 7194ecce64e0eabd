/*
 * Table alert action that cancels orders with stop behavior through TradingOperationsProcessor,
 * either for one symbol or, in the parameterless overload, with no symbol given.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table;

internal class CancelStopOrdersAction : TradingTableAlertAction
{
    public CancelStopOrdersAction(AlertBase alert) : base(alert)
    {
    }
    /// <summary>
    /// Private copy path for Clone: base state comes from origin and the alert comes from the
    /// argument.
    /// </summary>
    private CancelStopOrdersAction(CancelStopOrdersAction origin, AlertBase alert) : base(origin, alert)
    {
    }
    protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.CancelStopOrdersAction;
    protected override void Run(Symbol symbol)
    {
        TradingOperationsProcessor.CancelAllOrdersByOrderType(symbol, OrderTypeBehavior.Stop);
    }
    protected override void Run()
    {
        TradingOperationsProcessor.CancelAllOrdersByOrderType(OrderTypeBehavior.Stop);
    }
    public override object Clone(AlertBase alert)
    {
        return new CancelStopOrdersAction(this, alert);
    }

    /// <summary>
    /// Shadows the base static. It takes TradingTableAlertAction.DefaultSettings and adds an
    /// integer item built from j.ll.겊() and 15; only that number differs from the other cancel
    /// actions.
    /// </summary>
    public static new IList<SettingItem> DefaultSettings
    {
        get
        {
            IList<SettingItem> settings = TradingTableAlertAction.DefaultSettings;
            settings.Add(new SettingItemInteger(j.ll.겊(), 15, 0));
            return settings;
        }
    }
}
