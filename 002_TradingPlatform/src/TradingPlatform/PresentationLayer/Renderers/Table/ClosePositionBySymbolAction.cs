/*
 * Table alert action that closes positions through TradingOperationsProcessor. Both overloads pass
 * ConnectionsKeys.PrimaryConnectionKey along; the symbol overload also restricts the call to one
 * symbol.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table;

internal class ClosePositionBySymbolAction : TradingTableAlertAction
{
    protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.ClosePositionBySymbol;
    public ClosePositionBySymbolAction(AlertBase alert) : base(alert)
    {
    }
    /// <summary>
    /// Reached only from Clone: the copy inherits origin's base state and takes the new alert.
    /// </summary>
    private ClosePositionBySymbolAction(ClosePositionBySymbolAction origin, AlertBase alert) : base(origin, alert)
    {
    }
    protected override void Run(Symbol symbol)
    {
        TradingOperationsProcessor.CloseAllPositions(symbol, ConnectionsKeys.PrimaryConnectionKey);
    }
    protected override void Run()
    {
        TradingOperationsProcessor.CloseAllPositions(ConnectionsKeys.PrimaryConnectionKey);
    }
    public override object Clone(AlertBase alert)
    {
        return new ClosePositionBySymbolAction(this, alert);
    }

    /// <summary>
    /// Declared new because static members cannot be overridden. It extends
    /// TradingTableAlertAction.DefaultSettings with an integer item built from j.ll.겊() and 24.
    /// </summary>
    public static new IList<SettingItem> DefaultSettings
    {
        get
        {
            IList<SettingItem> settings = TradingTableAlertAction.DefaultSettings;
            settings.Add(new SettingItemInteger(j.ll.겊(), 24, 0));
            return settings;
        }
    }
}
