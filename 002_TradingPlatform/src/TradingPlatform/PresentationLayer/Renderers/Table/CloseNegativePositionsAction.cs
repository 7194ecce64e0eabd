/*
 * Table alert action that asks TradingOperationsProcessor to close negative positions, either for
 * one symbol or, in the parameterless overload, with no symbol given.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table;

internal class CloseNegativePositionsAction : TradingTableAlertAction
{
    public CloseNegativePositionsAction(AlertBase alert) : base(alert)
    {
    }
    /// <summary>
    /// Private copy path for Clone: base state comes from origin and the alert comes from the
    /// argument.
    /// </summary>
    private CloseNegativePositionsAction(CloseNegativePositionsAction origin, AlertBase alert) : base(origin, alert)
    {
    }
    protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.CloseNegativePositionsAction;
    protected override void Run(Symbol symbol)
    {
        TradingOperationsProcessor.CloseAllNegativePositions(symbol);
    }
    protected override void Run()
    {
        TradingOperationsProcessor.CloseAllNegativePositions();
    }
    public override object Clone(AlertBase alert)
    {
        return new CloseNegativePositionsAction(this, alert);
    }

    /// <summary>
    /// Shadows the base static. It takes TradingTableAlertAction.DefaultSettings and adds an
    /// integer item built from j.ll.겊() and 18, the only value that differs from the other close
    /// actions.
    /// </summary>
    public static new IList<SettingItem> DefaultSettings
    {
        get
        {
            IList<SettingItem> settings = TradingTableAlertAction.DefaultSettings;
            settings.Add(new SettingItemInteger(j.ll.겊(), 18, 0));
            return settings;
        }
    }
}
