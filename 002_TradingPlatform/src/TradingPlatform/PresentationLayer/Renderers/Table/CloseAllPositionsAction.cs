/*
 * Table alert action that closes positions through TradingOperationsProcessor, either for one
 * symbol or, in the parameterless overload, with no symbol given.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table;

internal class CloseAllPositionsAction : TradingTableAlertAction
{
    public CloseAllPositionsAction(AlertBase alert) : base(alert)
    {
    }
    /// <summary>
    /// Reached only from Clone: the copy inherits origin's base state and takes the new alert.
    /// </summary>
    private CloseAllPositionsAction(CloseAllPositionsAction origin, AlertBase alert) : base(origin, alert)
    {
    }
    protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.CloseAllPositions;
    protected override void Run(Symbol symbol)
    {
        TradingOperationsProcessor.CloseAllPositions(symbol);
    }
    protected override void Run()
    {
        TradingOperationsProcessor.CloseAllPositions();
    }
    public override object Clone(AlertBase alert)
    {
        return new CloseAllPositionsAction(this, alert);
    }

    /// <summary>
    /// Declared new because static members cannot be overridden. It extends
    /// TradingTableAlertAction.DefaultSettings with an integer item built from j.ll.겊() and 16.
    /// </summary>
    public static new IList<SettingItem> DefaultSettings
    {
        get
        {
            IList<SettingItem> settings = TradingTableAlertAction.DefaultSettings;
            settings.Add(new SettingItemInteger(j.ll.겊(), 16, 0));
            return settings;
        }
    }
}
