/*
 * Table alert action that cancels buy-side orders through TradingOperationsProcessor, either for
 * one symbol or, in the parameterless overload, with no symbol filter.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table;

internal class CancelBuyOrdersAction : TradingTableAlertAction
{
    public CancelBuyOrdersAction(AlertBase alert) : base(alert)
    {
    }
    /// <summary>
    /// Private copy path for Clone: base state comes from origin and the alert comes from the
    /// argument.
    /// </summary>
    private CancelBuyOrdersAction(CancelBuyOrdersAction origin, AlertBase alert) : base(origin, alert)
    {
    }
    protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.CancelBuyOrdersAction;
    protected override void Run(Symbol symbol)
    {
        TradingOperationsProcessor.CancelAllOrdersBySide(symbol, Side.Buy);
    }
    protected override void Run()
    {
        TradingOperationsProcessor.CancelAllOrdersBySide(Side.Buy);
    }
    public override object Clone(AlertBase alert)
    {
        return new CancelBuyOrdersAction(this, alert);
    }

    /// <summary>
    /// Declared new because static members cannot be overridden. It extends
    /// TradingTableAlertAction.DefaultSettings with an integer item built from j.ll.겊() and 12.
    /// </summary>
    public static new IList<SettingItem> DefaultSettings
    {
        get
        {
            IList<SettingItem> settings = TradingTableAlertAction.DefaultSettings;
            settings.Add(new SettingItemInteger(j.ll.겊(), 12, 0));
            return settings;
        }
    }
}
