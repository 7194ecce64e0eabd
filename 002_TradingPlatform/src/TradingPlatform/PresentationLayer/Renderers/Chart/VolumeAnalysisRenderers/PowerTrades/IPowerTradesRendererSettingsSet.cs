/*
 * Power trades renderer settings: settable total volume, time interval, enabled flag and view
 * mode; a read-only level count, alert sound permission and active coloring mode; and three
 * settings lists for general, visual and per-symbol use. Two events signal calculation setting
 * changes and view mode changes, and the view mode event carries a PowerTradesViewMode.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades
{
    using System;
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.PowerTrades;
    using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades.ColoringModes;

    public interface IPowerTradesRendererSettingsSet : IPowerTradesBaseSettings
    {
        event Action OnPowerTradesCalculationSettingsChanged;
        event Action<PowerTradesViewMode> OnViewModeChanged;

        double TotalVolume { get; set; }

        double TimeInterval { get; set; }

        int Level2LevelsCount { get; }

        bool AllowPlayAlertSound { get; }

        bool PowerTradesEnabled { get; set; }
        PowerTradesViewMode ViewMode { get; set; }

        IPowerTradesColoringMode ActiveColoringMode { get; }

        IList<SettingItem> GetPowerTradesSettings();

        IList<SettingItem> GetVisualSettings();

        IList<SettingItem> GetPowerTradesSettingsForSymbol();
    }
}
