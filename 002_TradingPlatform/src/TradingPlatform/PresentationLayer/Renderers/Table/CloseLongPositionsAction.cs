/*
 * Table alert action that closes positions on the buy side through TradingOperationsProcessor,
 * either for one symbol or, in the parameterless overload, with no symbol filter.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table;

internal class CloseLongPositionsAction : TradingTableAlertAction
{
    protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.CloseLongPositionsAction;
    public CloseLongPositionsAction(AlertBase alert) : base(alert)
    {
    }
    /// <summary>
    /// Used only by Clone, so the copy takes base state from origin but is bound to the new alert.
    /// </summary>
    private CloseLongPositionsAction(CloseLongPositionsAction origin, AlertBase alert) : base(origin, alert)
    {
    }
    /// <summary>
    /// Closing long positions is expressed as Side.Buy; the parameterless overload below passes the
    /// same side.
    /// </summary>
    protected override void Run(Symbol symbol)
    {
        TradingOperationsProcessor.CloseAllPositionsBySide(symbol, Side.Buy);
    }
    protected override void Run()
    {
        TradingOperationsProcessor.CloseAllPositionsBySide(Side.Buy);
    }
    public override object Clone(AlertBase alert)
    {
        return new CloseLongPositionsAction(this, alert);
    }

    /// <summary>
    /// Hides the base static with new and appends an integer item built from j.ll.겊() and 20 to
    /// TradingTableAlertAction.DefaultSettings.
    /// </summary>
    public static new IList<SettingItem> DefaultSettings
    {
        get
        {
            IList<SettingItem> settings = TradingTableAlertAction.DefaultSettings;
            settings.Add(new SettingItemInteger(j.ll.겊(), 20, 0));
            return settings;
        }
    }
}
