// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// It names presentation-layer types (Chart, the power-trades view and colouring modes), so it is compiled
// with the presentation layer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades.ColoringModes;

namespace TradingPlatform.BusinessLayer.PowerTrades
{
    using Chart = TradingPlatform.PresentationLayer.Renderers.Chart.Chart;

    /// <summary>
    /// A chart's power-trades settings: the filters the calculation runs with, how the zones are
    /// shown and coloured, and the settings list and XML they are read from and written to.
    /// </summary>
    public class PowerTradesSettingsManager : IPowerTradesRendererSettingsSet, ICustomizable, IXElementSerialization
    {
        /// <summary>
        /// These names key the settings list and, for the calculation filters, the XML children;
        /// FromXElement matches children by name, so a renamed key leaves saved values unread.
        /// </summary>
        private const string EnabledName = "PowerTradesEnabled";
        private const string TotalVolumeName = "TotalVolume";
        private const string TimeIntervalName = "TimeInterval";
        private const string MinTradeVolumeName = "MinTradeVolume";
        private const string MaxTradeVolumeName = "MaxTradeVolume";
        private const string MinZoneHeightName = "MinZoneHeight";
        private const string MaxZoneHeightName = "MaxZoneHeight";
        private const string DeltaFilterName = "DeltaFilter";
        private const string BasisRatioFilterName = "BasisRatioFilter";
        private const string BasisVolumeIntervalName = "BasisVolumeInterval";
        private const string ViewModeName = "ViewMode";
        private const string ColoringModeName = "ColoringMode";
        private const string Level2LevelsCountName = "Level2LevelsCount";
        private const string AlertSoundName = "AllowPlayAlertSound";
        /// <summary>
        /// Used only as the localisation group argument of loc._.
        /// </summary>
        private const string Group = "Power trades";

        /// <summary>
        /// Built once in the constructor; each mode keeps its own settings, and coloringMode only
        /// selects which one is active.
        /// </summary>
        private readonly IPowerTradesColoringMode[] coloringModes;
        /// <summary>
        /// Changed only through this field, so unlike viewMode, no event reports a new colouring
        /// mode.
        /// </summary>
        private PowerTradesColoringMode coloringMode;
        private PowerTradesViewMode viewMode;

        public PowerTradesSettingsManager(Chart chart)
        {
            this.Chart = chart;
            this.coloringModes = new IPowerTradesColoringMode[]
            {
                new 걤.DefaultPowerTradesColoringMode(),
                new 걤.ByDeltaColoringMode(),
                new 걤.ByFilteredVolumeColoringMode()
            };
            // Fills in the defaults; the events it raises reach no handler, since nothing can have
            // subscribed inside the constructor.
            this.걩();
        }

        /// <summary>
        /// Raised by ApplyCalculationSettings only when a filter value really changed, and by every
        /// reset.
        /// </summary>
        public event Action OnPowerTradesCalculationSettingsChanged;

        public event Action<PowerTradesViewMode> OnViewModeChanged;

        /// <summary>The chart these settings belong to.</summary>
        public Chart Chart { get; }

        /// <summary>
        /// Assigning a filter property directly raises no event; only ApplyCalculationSettings and
        /// the reset report changes.
        /// </summary>
        public double TotalVolume { get; set; }

        public double TimeInterval { get; set; }

        public double MinTradeVolume { get; set; }

        public double MaxTradeVolume { get; set; }

        public int MinZoneHeight { get; set; }

        public int MaxZoneHeight { get; set; }

        public double DeltaFilter { get; set; }

        public double BasisRatioFilter { get; set; }

        public double BasisVolumeInterval { get; set; }

        /// <summary>
        /// Private setter: changed only by the Settings setter and the reset.
        /// </summary>
        public int Level2LevelsCount { get; private set; }

        public bool AllowPlayAlertSound { get; private set; }

        public bool PowerTradesEnabled { get; set; }

        public PowerTradesViewMode ViewMode
        {
            get => this.viewMode;
            set
            {
                // Setting the same mode again is ignored, so OnViewModeChanged fires only on a
                // real change.
                if (this.viewMode == value)
                    return;
                this.viewMode = value;
                this.OnViewModeChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// First throws InvalidOperationException when no mode in coloringModes reports the current
        /// coloringMode.
        /// </summary>
        public IPowerTradesColoringMode ActiveColoringMode => this.coloringModes.First(m => m.Mode == this.coloringMode);

        /// <summary>Whether power trades are on, then the calculation and the view settings.</summary>
        public IList<SettingItem> Settings
        {
            get
            {
                // Sort index 0 puts the switch ahead of both separator groups, which use 10 and
                // 20.
                var settings = new List<SettingItem>
                {
                    new SettingItemBoolean(EnabledName, this.PowerTradesEnabled, 0) { Text = loc._("Enabled", null, Group) }
                };
                settings.AddRange(this.GetPowerTradesSettings());
                settings.AddRange(this.GetVisualSettings());
                return settings;
            }
            set
            {
                if (value == null)
                    return;
                // Items are applied one at a time; each GetItemByName check below skips a name the
                // list lacks.
                if (value.TryGetValue(EnabledName, out bool enabled))
                    this.PowerTradesEnabled = enabled;
                // The filters go first and raise at most one calculation event for the whole list,
                // however many of them changed.
                this.ApplyCalculationSettings(value);

                if (value.GetItemByName(ViewModeName) is SettingItem viewModeItem)
                    this.ViewMode = viewModeItem.GetValue<PowerTradesViewMode>();
                if (value.GetItemByName(ColoringModeName) is SettingItem coloringModeItem)
                    this.coloringMode = coloringModeItem.GetValue<PowerTradesColoringMode>();
                if (value.GetItemByName(Level2LevelsCountName) is SettingItem levelsItem)
                    this.Level2LevelsCount = levelsItem.GetValue<int>();
                if (value.TryGetValue(AlertSoundName, out bool sound))
                    this.AllowPlayAlertSound = sound;
                foreach (var mode in this.coloringModes)
                {
                    // A mode's group is found by its Mode name, the same name GetVisualSettings
                    // gives it, and its value must be a settings list.
                    if (value.GetItemByName(mode.Mode.ToString()) is SettingItemGroup group && group.Value is IList<SettingItem> modeSettings)
                        mode.Settings = modeSettings;
                }
            }
        }

        /// <summary>The filters the power-trades calculation runs with.</summary>
        public IList<SettingItem> GetPowerTradesSettings()
        {
            // Separator sort 10 keeps the calculation group above the view group, which uses 20.
            var separator = new SettingItemSeparatorGroup(loc._("Calculation", null, Group), 10);
            // The time interval has a minimum of 0.1 and one decimal, so it steps by 0.1 seconds;
            // two decimals, as for the percentage filters, give steps of 10^-2 = 0.01, and the
            // other doubles start at 0.
            return new List<SettingItem>
            {
                Double(TotalVolumeName, "Total volume", this.TotalVolume, 0, 0, separator, 1),
                Double(TimeIntervalName, "Time interval, s", this.TimeInterval, 0.1, 1, separator, 2),
                Double(MinTradeVolumeName, "Min trade volume", this.MinTradeVolume, 0, 0, separator, 3),
                Double(MaxTradeVolumeName, "Max trade volume", this.MaxTradeVolume, 0, 0, separator, 4),
                Integer(MinZoneHeightName, "Min zone height, ticks", this.MinZoneHeight, separator, 5),
                Integer(MaxZoneHeightName, "Max zone height, ticks", this.MaxZoneHeight, separator, 6),
                Double(DeltaFilterName, "Delta filter, %", this.DeltaFilter, 0, 2, separator, 7),
                Double(BasisRatioFilterName, "Basis ratio filter, %", this.BasisRatioFilter, 0, 2, separator, 8),
                Double(BasisVolumeIntervalName, "Basis volume interval, s", this.BasisVolumeInterval, 0, 0, separator, 9)
            };
        }

        /// <summary>How the zones are shown: view mode, colouring (each mode with its colours), depth levels, sound.</summary>
        public IList<SettingItem> GetVisualSettings()
        {
            var separator = new SettingItemSeparatorGroup(loc._("View", null, Group), 20);
            // Sort indexes 10, 11, 13 and 14, with every colouring group at 12, place the groups
            // between the colouring selector and the level count. The level count's allowed range
            // is 1 to 100, and the reset's default of 10 lies inside it.
            var settings = new List<SettingItem>
            {
                Selector(ViewModeName, "View mode", this.viewMode, separator, 10),
                Selector(ColoringModeName, "Coloring mode", this.coloringMode, separator, 11),
                new SettingItemInteger(Level2LevelsCountName, this.Level2LevelsCount, 13)
                {
                    Text = loc._("Level2 levels count", null, Group),
                    Minimum = 1,
                    Maximum = 100,
                    SeparatorGroup = separator
                },
                new SettingItemBoolean(AlertSoundName, this.AllowPlayAlertSound, 14)
                {
                    Text = loc._("Play alert sound", null, Group),
                    SeparatorGroup = separator
                }
            };
            foreach (var mode in this.coloringModes)
            {
                // The visibility relation shows a group only while the ColoringMode selector holds
                // that mode's integer value, so only the active mode's colours appear.
                settings.Add(new SettingItemGroup(mode.Mode.ToString(), mode.Settings, 12)
                {
                    Text = loc._(mode.Mode.GetDescription(), null, Group),
                    SeparatorGroup = separator,
                    Relation = new SettingItemRelationVisibility(ColoringModeName, (int)mode.Mode)
                });
            }
            return settings;
        }

        /// <summary>The settings kept per symbol: the calculation's filters.</summary>
        public IList<SettingItem> GetPowerTradesSettingsForSymbol() => this.GetPowerTradesSettings();

        /// <summary>The per-symbol settings as XML.</summary>
        public XElement ToXElement() => new XElement(nameof(PowerTradesSettingsManager), this.GetPowerTradesSettingsForSymbol().Select(s => s.ToXElement()));

        /// <summary>Reads the per-symbol settings that element holds (as ToXElement writes them); others keep their values.</summary>
        public void FromXElement(XElement element, DeserializationInfo info)
        {
            if (element == null)
                return;
            // A fresh list built from the current values, so filters absent from the element keep
            // them when applied below.
            var settings = this.GetPowerTradesSettingsForSymbol();
            foreach (var child in element.Elements())
            {
                // Casting a missing Name element to string yields null, and a child with no name
                // or an unknown name is skipped.
                var name = (string)child.Element(nameof(SettingItem.Name));
                var setting = name == null ? null : settings.GetItemByName(name);
                setting?.FromXElement(child, info);
            }
            // Applies all the read values at once, raising the calculation event only if one of
            // them differs.
            this.ApplyCalculationSettings(settings);
        }

        public void OnThemeChanged()
        {
            // Passes the theme change to all three modes, not just the active one.
            foreach (var mode in this.coloringModes)
                mode.OnThemeChanged();
        }

        /// <summary>Puts every setting back to its default.</summary>
        internal void 걩()
        {
            // Enabled, a total volume of 100, a 5-second interval, a 60-second basis interval and
            // 10 levels; the other filters start at 0.
            this.PowerTradesEnabled = true;
            this.TotalVolume = 100;
            this.TimeInterval = 5;
            this.MinTradeVolume = 0;
            this.MaxTradeVolume = 0;
            this.MinZoneHeight = 0;
            this.MaxZoneHeight = 0;
            this.DeltaFilter = 0;
            this.BasisRatioFilter = 0;
            this.BasisVolumeInterval = 60;
            this.Level2LevelsCount = 10;
            this.AllowPlayAlertSound = false;
            // Written to the field, so no event; the view mode goes through its property and fires
            // only if it wasn't already Full.
            this.coloringMode = PowerTradesColoringMode.Default;
            this.ViewMode = PowerTradesViewMode.Full;
            this.OnThemeChanged();
            // Raised on every reset, even when the filters already held their defaults.
            this.OnPowerTradesCalculationSettingsChanged?.Invoke();
        }

        /// <summary>Takes the calculation's filters from settings; tells when one of them changed.</summary>
        private void ApplyCalculationSettings(IList<SettingItem> settings)
        {
            // A snapshot for change detection: if TotalVolume goes from 100 to 150 the keys differ
            // and one event is raised; reapplying equal values raises none.
            var before = this.CalculationKey();
            // The current value is passed as the fallback, so a name the list lacks keeps its
            // value.
            this.TotalVolume = settings.GetValueOrDefault(this.TotalVolume, TotalVolumeName);
            this.TimeInterval = settings.GetValueOrDefault(this.TimeInterval, TimeIntervalName);
            this.MinTradeVolume = settings.GetValueOrDefault(this.MinTradeVolume, MinTradeVolumeName);
            this.MaxTradeVolume = settings.GetValueOrDefault(this.MaxTradeVolume, MaxTradeVolumeName);
            this.MinZoneHeight = settings.GetValueOrDefault(this.MinZoneHeight, MinZoneHeightName);
            this.MaxZoneHeight = settings.GetValueOrDefault(this.MaxZoneHeight, MaxZoneHeightName);
            this.DeltaFilter = settings.GetValueOrDefault(this.DeltaFilter, DeltaFilterName);
            this.BasisRatioFilter = settings.GetValueOrDefault(this.BasisRatioFilter, BasisRatioFilterName);
            this.BasisVolumeInterval = settings.GetValueOrDefault(this.BasisVolumeInterval, BasisVolumeIntervalName);
            if (!before.SequenceEqual(this.CalculationKey()))
                this.OnPowerTradesCalculationSettingsChanged?.Invoke();
        }

        /// <summary>
        /// The integer zone heights are widened to double so all nine filters compare element by
        /// element in one array.
        /// </summary>
        private double[] CalculationKey() => new[]
        {
            this.TotalVolume, this.TimeInterval, this.MinTradeVolume, this.MaxTradeVolume, this.MinZoneHeight,
            this.MaxZoneHeight, this.DeltaFilter, this.BasisRatioFilter, this.BasisVolumeInterval
        };

        /// <summary>
        /// Decimals of 0 give an increment of 1; decimals of 1 give 10^-1 = 0.1.
        /// </summary>
        private static SettingItemDouble Double(string name, string text, double value, double minimum, int decimals, SettingItemSeparatorGroup separator, int sortIndex) =>
            new SettingItemDouble(name, value, sortIndex)
            {
                Text = loc._(text, null, Group),
                Minimum = minimum,
                Maximum = double.MaxValue,
                Increment = decimals == 0 ? 1 : Math.Pow(10, -decimals),
                DecimalPlaces = decimals,
                SeparatorGroup = separator
            };

        /// <summary>
        /// Integer filters accept 0 up to int.MaxValue.
        /// </summary>
        private static SettingItemInteger Integer(string name, string text, int value, SettingItemSeparatorGroup separator, int sortIndex) =>
            new SettingItemInteger(name, value, sortIndex)
            {
                Text = loc._(text, null, Group),
                Minimum = 0,
                Maximum = int.MaxValue,
                SeparatorGroup = separator
            };

        /// <summary>
        /// Each enum value becomes an item labelled with its localised description and keyed by its
        /// integer value, and the current value is selected by the same integer.
        /// </summary>
        private static SettingItemSelectorLocalized Selector<TEnum>(string name, string text, TEnum value, SettingItemSeparatorGroup separator, int sortIndex) where TEnum : Enum =>
            new SettingItemSelectorLocalized(name, Convert.ToInt32(value), Enum.GetValues(typeof(TEnum)).Cast<TEnum>()
                .Select(v => new SelectItem(loc._(v.GetDescription(), null, Group), Convert.ToInt32(v))), sortIndex)
            {
                Text = loc._(text, null, Group),
                SeparatorGroup = separator
            };
    }
}
