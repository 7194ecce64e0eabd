/*
 * Table alert action that cancels sell-side orders through TradingOperationsProcessor, either for
 * one symbol or, in the parameterless overload, with no symbol filter.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table;

internal class CancelSellOrdersAction : TradingTableAlertAction
{
    public CancelSellOrdersAction(AlertBase alert) : base(alert)
    {
    }
    /// <summary>
    /// Used only by Clone, so the copy keeps origin's base state while being bound to the new
    /// alert.
    /// </summary>
    private CancelSellOrdersAction(CancelSellOrdersAction origin, AlertBase alert) : base(origin, alert)
    {
    }
    protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.CancelSellOrdersAction;
    protected override void Run(Symbol symbol)
    {
        TradingOperationsProcessor.CancelAllOrdersBySide(symbol, Side.Sell);
    }
    protected override void Run()
    {
        TradingOperationsProcessor.CancelAllOrdersBySide(Side.Sell);
    }
    public override object Clone(AlertBase alert)
    {
        return new CancelSellOrdersAction(this, alert);
    }

    /// <summary>
    /// Hides the base static with new. It starts from TradingTableAlertAction.DefaultSettings and
    /// appends an integer item built from j.ll.겊() and 13.
    /// </summary>
    public static new IList<SettingItem> DefaultSettings
    {
        get
        {
            IList<SettingItem> settings = TradingTableAlertAction.DefaultSettings;
            settings.Add(new SettingItemInteger(j.ll.겊(), 13, 0));
            return settings;
        }
    }
}
