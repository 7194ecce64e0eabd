/*
 * Base for actions bound to an AlertBase. Each action keeps its alert and an Enabled flag, must
 * implement Run and Clone, and may override AntiRun and Dispose, whose defaults do nothing.
 * Enabled is read from and written to the Settings list.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Table;

public abstract class ActionBase : ICustomizable, IDisposable
{
    private AlertBase _alert;
    protected ActionBase(AlertBase alert)
    {
        Alert = alert;
    }

    /// <summary>
    /// Only Enabled is copied from origin; Alert becomes the alert passed in.
    /// </summary>
    protected ActionBase(ActionBase origin, AlertBase alert) : this(alert)
    {
        Enabled = origin.Enabled;
    }

    public virtual void Dispose()
    {
    }

    public abstract void Run(object obj);

    public virtual void AntiRun(object obj)
    {

    }

    public bool Enabled { get; protected set; } = true;

    public AlertBase Alert
    {
        get { return _alert; }
        set { _alert = value; }
    }

    public abstract object Clone(AlertBase alert);

    public virtual IList<SettingItem> Settings
    {
        get
        {
            return new List<SettingItem>
            {
                new SettingItemBoolean(loc._("Enabled"), Enabled, 0)
            };
        }
        set
        {
            SettingsHolder settings = new(value);

            // If the list has no Enabled entry, the flag keeps its current value.
            if(settings.TryGetValue(loc._("Enabled"), out SettingItem settingItemForPresetTypeCode))
                Enabled = (bool)settingItemForPresetTypeCode.Value;
        }
    }

    internal static IList<SettingItem> DefaultSettings
    {
        // Unlike Settings, this list always has Enabled set to true.
        get
        {
            return new List<SettingItem>
            {
                new SettingItemBoolean(loc._("Enabled"), true, 0)
            };
        }
    }
}
