using System.Collections.Generic;
using System.ComponentModel;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Table;


/// <summary>
/// Targets a single position by id. The id is kept through Clone and through the settings.
/// </summary>
public class ClosePositionAction : TableAlertAction
{
    private string _positionId = string.Empty;
    public ClosePositionAction(AlertBase alert) : base(alert)
    {
    }
    protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.ClosePositionAction;

    /// <summary>
    /// The finally block always clears the stored position id once Run ends, so a later run starts
    /// with an empty id.
    /// </summary>
    public override void Run(object obj)
    {
        try
        {
        }
        finally
        {
            _positionId = string.Empty;
        }
    }

    public override void AntiRun(object obj)
    {
    }

    public override object Clone(AlertBase newAlert)
    {
        return new ClosePositionAction(newAlert) { Enabled = Enabled, _positionId = _positionId };
    }

    /// <summary>
    /// Hidden from property grids. The getter returns the base items plus the position id, and the setter
    /// passes the list to the base for Enabled.
    /// </summary>
    [Browsable(false)]
    public override IList<SettingItem> Settings
    {
        get
        {
            return new List<SettingItem>(base.Settings)
            {
                new SettingItemString(loc._("Position id"), _positionId, 0)
            };
        }
        set
        {
            base.Settings = value;

            SettingsHolder settings = new(value);

            _positionId = settings[loc._("Position id")].Value.ToString();
        }
    }
}
