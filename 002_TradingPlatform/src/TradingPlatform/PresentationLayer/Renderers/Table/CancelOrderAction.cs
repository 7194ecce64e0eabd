/*
 * Table alert action that stores an order id next to the base settings, rebuilding a copy with
 * both on Clone.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Table;


public class CancelOrderAction : TableAlertAction
{
    /// <summary>
    /// Starts empty and changes only through the Settings setter or when Clone copies it.
    /// </summary>
    private string _orderId = string.Empty;
    public CancelOrderAction(AlertBase alert) : base(alert)
    {
    }
    protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.CancelOrderAction;

    public override void Run(object obj)
    {
    }
    public override void AntiRun(object obj)
    {
    }
    /// <summary>
    /// Uses an object initializer rather than a copy constructor. The private _orderId and the
    /// protected Enabled setter are both reachable because the new object is this same class.
    /// </summary>
    public override object Clone(AlertBase newAlert)
    {
        return new CancelOrderAction(newAlert) { Enabled = Enabled, _orderId = _orderId };
    }

    /// <summary>
    /// Hidden from property grids. The getter appends the order id item to the base list. The
    /// setter lets the base read its entries first, then takes the order id from the same list.
    /// </summary>
    [Browsable(false)]
    public override IList<SettingItem> Settings
    {
        get
        {
            IList<SettingItem> settings = base.Settings;

            settings.Add(new SettingItemString(loc._("Order id"), _orderId, 0));

            return settings;
        }
        set
        {
            base.Settings = value;

            SettingsHolder settings = new SettingsHolder(value);

            _orderId = settings[loc._("Order id")].Value.ToString();
        }
    }
}
