/*
 * Holds the settings of the chart's VWAP renderer and turns them into pens for drawing and into
 * setting items for the settings screen. Reading Settings builds a fresh list of items from the
 * current values, in four blocks: reset period and session, forward extensions, standard deviation
 * bands, and deviation allowance bands. Writing Settings looks up each item by its SettingNames
 * key, casts the item's value back to the matching enum or number, and stores it. The line style
 * properties rebuild their pens when assigned. When one of the calculation inputs gets a new value
 * that was changed by hand, OnRequiredSettingsChanged fires once, after all items are applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.VWAPRenreder.Models;
using SelectItem = TradingPlatform.BusinessLayer.SelectItem;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.VWAPRenreder
{
    /// <summary>
    /// Implements ICustomizable through the Settings property, and IDisposable for the
    /// System.Drawing pens it creates.
    /// </summary>
    public class VwapRendererSettings : ICustomizable, IDisposable
    {
        /// <summary>
        /// Backing field for BasePeriod. The PeriodValue setter reads it so that Period always
        /// combines the latest unit with the latest count.
        /// </summary>
        private BasePeriod basePeriod;
        /// <summary>
        /// Starts at 1, so the first Period built by the BasePeriod setter during defaults already
        /// uses a count of 1.
        /// </summary>
        private int periodValue = 1;

        /// <summary>
        /// The pen and brush below are rebuilt by the VwapLineStyle setter. Write the style through
        /// that property, not this field, or the drawing objects keep the old look.
        /// </summary>
        private LineOptions vwapLineStyle;
        internal System.Drawing.Pen plVWAP;
        internal System.Drawing.SolidBrush brushVWAP;

        /// <summary>
        /// The matching pen is rebuilt only by the STDDeviationLineStyle setter.
        /// </summary>
        private LineOptions stdDeviationLineStyle;
        internal System.Drawing.Pen plSTDdeviation;

        /// <summary>
        /// The matching pen is rebuilt only by the MPDDeviationLineStyle setter.
        /// </summary>
        private LineOptions mpdDeviationLineStyle;
        internal System.Drawing.Pen plMPD;

        /// <summary>
        /// The pens the VWAP chart renderer draws with: the VWAP line, the standard deviation
        /// bands (and their extensions) and the permissible deviation (MPD) bands.
        /// </summary>
        internal System.Drawing.Pen VWAPLinePen => plVWAP;

        /// <summary>
        /// Returns the same pen object that the STDDeviationLineStyle setter builds.
        /// </summary>
        internal System.Drawing.Pen PermissibleDeviationExtensionPen => plSTDdeviation;

        /// <summary>
        /// Returns the pen built by the MPDDeviationLineStyle setter.
        /// </summary>
        internal System.Drawing.Pen MPDPen => plMPD;

        /// <summary>
        /// A derived value that is rebuilt whenever BasePeriod or PeriodValue is assigned. For
        /// example, BasePeriod = Day with PeriodValue = 1 gives new Period(Day, 1).
        /// </summary>
        internal Period Period { get; private set; }

        internal BasePeriod BasePeriod
        {
            get => basePeriod;
            // Uses the current PeriodValue. Assigning BasePeriod and then PeriodValue therefore
            // builds Period twice, ending with both new values.
            set
            {
                basePeriod = value;
                Period = new Period(value, PeriodValue);
            }
        }

        internal int PeriodValue
        {
            get => periodValue;
            set
            {
                periodValue = value;
                Period = new Period(basePeriod, value);
            }
        }

        /// <summary>
        /// Set only by the defaults or the Settings setter. In the settings screen, the Days entry
        /// of this value is what makes the bar price type item visible.
        /// </summary>
        internal VwapDataType DataType { get; private set; }

        internal VwapPriceType PriceType { get; private set; }

        /// <summary>
        /// Through a visibility relation on this key, it shows or hides the anchor period and
        /// anchor type items.
        /// </summary>
        public bool ShowForwardExtension { get; set; }

        /// <summary>
        /// The minimum of 1 exists only on the integer settings item. The setter stores whatever
        /// value the item holds.
        /// </summary>
        public int ForwardExtensions { get; private set; }

        public VwapForwardExtensionTypes ForwardExtensionsType { get; private set; }

        /// <summary>
        /// The range of 1 to 5 comes from the settings item; this class does not clamp the value.
        /// </summary>
        internal int StandardDeviationMultiplier { get; private set; }

        internal bool ShowStandardDeviation { get; set; }

        /// <summary>
        /// Edited in steps of 0.5, with a minimum of 0.5 and one decimal place in the settings
        /// screen.
        /// </summary>
        internal double STDDeviationsValue { get; private set; }

        /// <summary>
        /// Stored from selector values 0 and 1, so the enum members must keep those integer values.
        /// </summary>
        internal VwapStdCalculationType StandardDeviationCalcualtionType { get; private set; }

        internal bool ShowPermissibleDeviation { get; set; }

        /// <summary>
        /// Uses the same limits as STDDeviationsValue: a minimum of 0.5, steps of 0.5 and one
        /// decimal place.
        /// </summary>
        internal double MPDDeviationsValue { get; private set; }

        internal LineOptions VwapLineStyle
        {
            get => vwapLineStyle;
            // Every assignment creates a new pen from the color, width and line style, plus a
            // solid brush of the same color.
            private set
            {
                vwapLineStyle = value;
                plVWAP = BusinessLayer.Utils.Utils.ProcessPen(value.Color, value.Width, value.LineStyle);
                brushVWAP = new System.Drawing.SolidBrush(value.Color);
            }
        }

        internal LineOptions STDDeviationLineStyle
        {
            get => stdDeviationLineStyle;
            private set
            {
                stdDeviationLineStyle = value;
                plSTDdeviation = BusinessLayer.Utils.Utils.ProcessPen(value.Color, value.Width, value.LineStyle);
            }
        }

        internal LineOptions MPDDeviationLineStyle
        {
            get => mpdDeviationLineStyle;
            private set
            {
                mpdDeviationLineStyle = value;
                plMPD = BusinessLayer.Utils.Utils.ProcessPen(value.Color, value.Width, value.LineStyle);
            }
        }

        /// <summary>
        /// Null until a session is chosen. While it is null, the session selector shows the None
        /// entry.
        /// </summary>
        public CustomSessionsContainer CustomSessionTemplate { get; private set; }


        /// <summary>
        /// Raised only by the Settings setter, and only when a calculation input gets a different
        /// value from an item that reports WasChangedManually.
        /// </summary>
        public event Action OnRequiredSettingsChanged;

        /// <summary>
        /// Keys shared by the item builders and the Settings setter. If a name is changed on one
        /// side only, the setter no longer finds that item and keeps the old value.
        /// </summary>
        public class SettingNames
        {
            /// <summary> Settings item name for visibility settings </summary>
            public const string VISIBILITY_SI = "Visibility";

            /// <summary> Settings item name for Indicator's BasePeriod settings items. Used for SettingItemText creation </summary>
            public const string BASE_PERIOD_SI = "BasePeriod";

            /// <summary> Settings item name for Indicator's DataType settings items. Used for SettingItemText creation </summary>
            public const string DATA_TYPE_SI = "Data type";

            /// <summary> Settings item name for Indicator's Price Type settings items. Used for SettingItemText creation </summary>
            public const string BAR_PRICE_TYPE_SI = "Bar price type";

            /// <summary> Settings item name for Indicator's PeriodValue settings items. Used for SettingItemText creation </summary>
            public const string PERIOD_VALUE_SI = "PeriodValue";

            /// <summary> Settings item name for Indicator's ShowForwardExtensions settings items. Used for SettingItemText creation </summary>
            public const string SHOW_FORWARD_EXTENSIONS = "ShowForwardExtensions";

            /// <summary> Settings item name for Indicator's ForwardExtensions settings items. Used for SettingItemText creation </summary>
            public const string FORWARD_EXTENSIONS_SI = "ForwardExtensions";

            /// <summary> Settings item name for Indicator's ForwardExtensionType settings items. Used for SettingItemText creation </summary>
            public const string FORWARD_EXTENSIONS_TYPE_SI = "ForwardExtensionType";

            /// <summary> Settings item name for Indicator's session settings items. Used for SettingItemText creation </summary>
            public const string SESSION_SI = "SessionSI";

            /// <summary> Settings item name for Indicator's ShowStandardDeviation settings item. Used for SettingItemText creation </summary>
            public const string SHOW_STD_LINES_SI = "ShowStandardDeviation";

            /// <summary> Settings item name for Indicator's StandardDeviationType settings items. Used for SettingItemText creation </summary>
            public const string STD_CALCULATION_TYPE_SI = "STDCalcualtionType";

            /// <summary> Settings item name for Indicator's StandardDeviationVisualMode settings items. Used for SettingItemText creation </summary>
            public const string STD_VISUAL_MODE_SI = "StandardDeviationVisualMode";

            /// <summary> Settings item name for Indicator's StandardDeviationMultiplier settings items. Used for SettingItemText creation </summary>
            public const string STD_MULTIPLIER_SI = "StandardDeviationMultiplier";

            /// <summary> Settings item name for Indicator's ShowMPDLines settings item. Used for SettingItemText creation </summary>
            public const string SHOW_MPD_LINES_SI = "ShowPermissibleDeviation";

            /// <summary> Settings item name for Indicator's StandardDeviationsValue settings items. Used for SettingItemText creation </summary>
            public const string STD_DEVIATIONS_VALUE_SI = "DeviationsValue";

            /// <summary> Settings item name for Indicator's MPDDeviationsValue settings items. Used for SettingItemText creation </summary>
            public const string MPD_DEVIATIONS_VALUE_SI = "MpdDeviationsValue";

            /// <summary> Settings item name for Indicator's VWAPLineStyle settings items. Used for SettingItemText creation </summary>
            public const string VWAP_LINE_SI = "VWAPLineStyle";

            /// <summary> Settings item name for Indicator's StandardDeviation Line's settings items. Used for SettingItemText creation </summary>
            public const string STD_DEVIATION_LINE_SI = "stdDeviationLineStyle";

            /// <summary> Settings item name for Indicator's MPD Line's settings items. Used for SettingItemText creation </summary>
            public const string MPD_DEVIATION_LINE_SI = "mpdDeviationLineStyle";

            /// <summary> Settings item name for Indicator's session template settings items. Used for SettingItemText creation </summary>
            public const string SESSION_TEMPLATE_SI = "SessionTemplate";
        }

        public VwapRendererSettings()
        {
            // Defaults run here so that the pens and Period exist before any render, Settings read
            // or Dispose call.
            _SetDefaultValues();    
        }

        /// <summary>
        /// Resets every value through its property, so Period and all pens are rebuilt as well.
        /// </summary>
        internal void _SetDefaultValues()
        {
            // BasePeriod is set first and PeriodValue second, so Period ends as (Day, 1).
            BasePeriod = BasePeriod.Day;
            PeriodValue = 1;
            DataType = VwapDataType.Days;
            PriceType = VwapPriceType.Close;

            ShowForwardExtension = false;
            ForwardExtensionsType = VwapForwardExtensionTypes.VWAPOnly;
            ForwardExtensions = 1;

            ShowStandardDeviation = true;
            StandardDeviationMultiplier = 1;
            StandardDeviationCalcualtionType = VwapStdCalculationType.SessionBased;
            STDDeviationsValue = 2;

            ShowPermissibleDeviation = false;
            MPDDeviationsValue = 2;

            ForwardExtensions = 1;

            _SetupDefaultStyles();
        }

        /// <summary>
        /// Colors are read from the current theme once. A later theme switch does not affect these
        /// pens until this method runs again or the styles are replaced through Settings.
        /// </summary>
        internal void _SetupDefaultStyles()
        {
            VwapLineStyle = new LineOptions
            {
                WithCheckBox = false,
                LineStyle = BusinessLayer.LineStyle.Solid,
                Width = 3,
                Color = ThemeManager.Instance.CurrentTheme.WarningColor
            };

            STDDeviationLineStyle = new LineOptions
            {
                WithCheckBox = false,
                Enabled = true,
                LineStyle = BusinessLayer.LineStyle.Dot,
                Width = 1,
                Color = ThemeManager.Instance.CurrentTheme.BuyColor
            };

            MPDDeviationLineStyle = new LineOptions
            {
                WithCheckBox = false,
                Enabled = true,
                LineStyle = BusinessLayer.LineStyle.Dot,
                Width = 1,
                Color = ThemeManager.Instance.CurrentTheme.BuyColor
            };
        }

        #region Disposable implementation

        public void Dispose()
        {
            // The null-conditional calls let Dispose run even when a pen was never assigned.
            plVWAP?.Dispose();
            plSTDdeviation?.Dispose();
            plMPD?.Dispose();
        }

        #endregion

        public IList<SettingItem> Settings
        {
            get
            {
                // Creates a new list on every read, in a fixed order: visibility block, forward
                // extensions, standard deviations, deviation allowance. The items carry the
                // current values, and editing them does not change this object until the list is
                // assigned back.
                var settings = new List<SettingItem>();

                settings.AddRange(GetVisibilitySettingItems());
                settings.AddRange(GetVwapBasicSettingsItem());
                settings.AddRange(GetVwapStandardDeviationsSettingsItem());
                settings.AddRange(GetMPDSettingsItem());
                return settings;
            }
            set
            {
                // Becomes true when any of six inputs (base period, period value, data type, price
                // type, custom session, STD calculation type) gets a new value from an item
                // flagged WasChangedManually. Example: base period changed by code and period
                // value changed by hand. The first leaves the flag false, the second sets it true,
                // and the event fires once.
                var somethingHasChanged = false;

                // A missing item, or one of another type, is skipped and the current value is
                // kept. The selected SelectItem value is cast straight to BasePeriod.
                if (value.GetItemByName(SettingNames.BASE_PERIOD_SI) is SettingItemSelectorLocalized basePeriodItem)
                {
                    var newBasePeridVal = (BasePeriod) ((SelectItem) basePeriodItem.Value).Value;

                    // An equal value is neither stored again nor counted as a change. The same
                    // pattern applies to each flagged input below.
                    if (newBasePeridVal != this.BasePeriod)
                    {
                        this.BasePeriod = newBasePeridVal;

                        if (!somethingHasChanged)
                        {
                            somethingHasChanged = basePeriodItem.WasChangedManually;
                        }
                    }
                }

                if (value.GetItemByName(SettingNames.PERIOD_VALUE_SI) is SettingItemInteger periodValueItem)
                {
                    var newPeridValueVal = (int) periodValueItem.Value;

                    if (newPeridValueVal != this.PeriodValue)
                    {
                        this.PeriodValue = newPeridValueVal;

                        if (!somethingHasChanged)
                        {
                            somethingHasChanged = periodValueItem.WasChangedManually;
                        }
                    }
                }

                if (value.GetItemByName(SettingNames.DATA_TYPE_SI) is SettingItemSelectorLocalized dataTypeItem)
                {
                    var newDataTypeVal = (VwapDataType) ((SelectItem) dataTypeItem.Value).Value;

                    if (newDataTypeVal != this.DataType)
                    {
                        this.DataType = newDataTypeVal;

                        if (!somethingHasChanged)
                        {
                            somethingHasChanged = dataTypeItem.WasChangedManually;
                        }
                    }
                }

                if (value.GetItemByName(SettingNames.BAR_PRICE_TYPE_SI) is SettingItemSelectorLocalized barPriceSIL)
                {
                    var newBarPriceVal = (VwapPriceType) ((SelectItem) barPriceSIL.Value).Value;

                    if (newBarPriceVal != this.PriceType)
                    {
                        this.PriceType = newBarPriceVal;

                        if (!somethingHasChanged)
                        {
                            somethingHasChanged = barPriceSIL.WasChangedManually;
                        }
                    }
                }

                if (value.GetItemByName(SettingNames.SESSION_SI) is SettingItemSelectorLocalized customSessionSelectItem)
                {
                    if (customSessionSelectItem.Value is SelectItem selectedItem)
                    {
                        // Looks up the session by the selected value converted to a string. The
                        // None entry has a null value, so its key becomes null.
                        var newCustomSessionItem =  Core.Instance.CustomSessions[ selectedItem.Value?.ToString()];

                        // Compares the container objects by reference, not by Id.
                        if (newCustomSessionItem != CustomSessionTemplate)
                        {
                            CustomSessionTemplate = newCustomSessionItem;

                            if (!somethingHasChanged)
                            {
                                somethingHasChanged = customSessionSelectItem.WasChangedManually;
                            }
                        }
                    }
                }

                // The switches, counts and line styles from here on are stored unconditionally and
                // never set the change flag. The STD calculation type further down is the
                // exception.
                if (value.GetItemByName(SettingNames.SHOW_FORWARD_EXTENSIONS) is SettingItemBooleanSwitcher allowForwardExtensionsItem)
                {
                    ShowForwardExtension = (bool) allowForwardExtensionsItem.Value;
                }

                if (value.GetItemByName(SettingNames.FORWARD_EXTENSIONS_SI) is SettingItemInteger forwardExtensionsItem)
                {
                    ForwardExtensions = (int) forwardExtensionsItem.Value;
                }

                if (value.GetItemByName(SettingNames.FORWARD_EXTENSIONS_TYPE_SI) is SettingItemSelectorLocalized forwardExtensionsTypeSelector)
                {
                    ForwardExtensionsType = (VwapForwardExtensionTypes) ((SelectItem) forwardExtensionsTypeSelector.Value).Value;
                }

                // Assigning through the property rebuilds the VWAP pen and brush.
                if (value.GetItemByName(SettingNames.VWAP_LINE_SI) is SettingItemLineOptions vwapVisualStyleItem)
                {
                    VwapLineStyle = (LineOptions) vwapVisualStyleItem.Value;
                }

                if (value.GetItemByName(SettingNames.SHOW_STD_LINES_SI) is SettingItemBooleanSwitcher showStandardDeviationLinesItem)
                {
                    ShowStandardDeviation = (bool) showStandardDeviationLinesItem.Value;
                }

                if (value.GetItemByName(SettingNames.STD_MULTIPLIER_SI) is SettingItemInteger modeToSet)
                {
                    StandardDeviationMultiplier = (int) modeToSet.Value;
                }

                if (value.GetItemByName(SettingNames.STD_DEVIATIONS_VALUE_SI) is SettingItemDouble deviationsValueItem)
                {
                    STDDeviationsValue = (double) deviationsValueItem.Value;
                }

                if (value.GetItemByName(SettingNames.STD_DEVIATION_LINE_SI) is SettingItemLineOptions stdDeviationLine)
                {
                    STDDeviationLineStyle = (LineOptions) stdDeviationLine.Value;
                }

                // Unlike the other band items, this selector counts toward the change flag.
                if (value.GetItemByName(SettingNames.STD_CALCULATION_TYPE_SI) is SettingItemSelectorLocalized calculationTypeSelector)
                {
                    var calculationsTypeToSet = (VwapStdCalculationType) ((SelectItem) calculationTypeSelector.Value).Value;

                    if (StandardDeviationCalcualtionType != calculationsTypeToSet)
                    {
                        StandardDeviationCalcualtionType = calculationsTypeToSet;

                        if (!somethingHasChanged)
                        {
                            somethingHasChanged = calculationTypeSelector.WasChangedManually;
                        }
                    }
                }

                if (value.GetItemByName(SettingNames.SHOW_MPD_LINES_SI) is SettingItemBooleanSwitcher showMpdLinesItem)
                {
                    ShowPermissibleDeviation = (bool) showMpdLinesItem.Value;
                }

                if (value.GetItemByName(SettingNames.MPD_DEVIATIONS_VALUE_SI) is SettingItemDouble mpdDeviationsValueItem)
                {
                    MPDDeviationsValue = (double) mpdDeviationsValueItem.Value;
                }

                if (value.GetItemByName(SettingNames.MPD_DEVIATION_LINE_SI) is SettingItemLineOptions mpdDeviationLine)
                {
                    MPDDeviationLineStyle = (LineOptions) mpdDeviationLine.Value;
                }

                // Fires at most once per assignment, after every value, including the line styles,
                // has been stored.
                if (somethingHasChanged)
                {
                    OnRequiredSettingsChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Builds the first block, all in one untitled separator group: data type, bar price type,
        /// reset period unit and count, VWAP line style, and custom session.
        /// </summary>
        internal IList<SettingItem> GetVisibilitySettingItems()
        {
            var visibilityComponents = new List<SettingItem>();

            var visibilityGroup = new SettingItemSeparatorGroup(string.Empty, 0);


            // The setter casts these values to BasePeriod, so each must equal the integer value of
            // the BasePeriod member it stands for.
            var hideSelectItem = new SelectItem(Resources.Hide, 2);
            var fromExtensionTimeSelectItem = new SelectItem(Resources.FromExtensionTime, 3);
            var fromTimePeriodSelectItem = new SelectItem(Resources.FromTimePeriod, 4);
            var fromTimeSelectItem = new SelectItem(Resources.FromTime, 5);
            var fromDateSelectItem = new SelectItem(Resources.FromDate, 6);

            var visibilityValues = new List<SelectItem>()
            {
                hideSelectItem,
                fromExtensionTimeSelectItem,
                fromTimePeriodSelectItem,
                fromTimeSelectItem,
                fromDateSelectItem,
            };

            // Each value is the VwapDataType integer and each label is its description, so the
            // setter's cast gives back the same member.
            var allSessionsSelectItem = new SelectItem(VwapDataType.AllSessions.GetDescription(), (int) VwapDataType.AllSessions);
            var daysSelectItem = new SelectItem(VwapDataType.Days.GetDescription(), (int) VwapDataType.Days);

            // The initial SelectItem carries the current DataType as an int, with the Main
            // resource as its label.
            visibilityComponents.Add(new SettingItemSelectorLocalized(
                SettingNames.DATA_TYPE_SI, 
                new SelectItem(Resources.Main, (int) DataType),
                new List<SelectItem>
                {
                    allSessionsSelectItem,
                    daysSelectItem,
                }
            )
            {
                Text = Resources.ApplyToIndicator, 
                ApplyingType = SettingItemApplyingType.Manual,
                SeparatorGroup = visibilityGroup
            });

            // Seven items for VwapPriceType values 0 through 6, each labelled with its
            // description. The setter casts the chosen int back to VwapPriceType.
            var priceTypeValues = Enumerable.Range(0, 7)
                .Select(i => new SelectItem(((VwapPriceType) i).GetDescription(), i))
                .ToList();

            // This item is visible only while the data type selector has the Days entry selected.
            visibilityComponents.Add(new SettingItemSelectorLocalized(
                SettingNames.BAR_PRICE_TYPE_SI,
                new SelectItem(Resources.Main, (int) PriceType),
                priceTypeValues
            )
            {
                Text = Resources.BarPriceType,
                ApplyingType = SettingItemApplyingType.Manual,
                SeparatorGroup = visibilityGroup,
                Relation = new SettingItemRelationVisibility(SettingNames.DATA_TYPE_SI, daysSelectItem)
            });


            visibilityComponents.Add(new SettingItemSelectorLocalized(
                SettingNames.BASE_PERIOD_SI,
                new SelectItem(Resources.Main, (int) BasePeriod),
                visibilityValues
            )
            {
                Text = Resources.CalculateOnEvery ,
                ApplyingType = SettingItemApplyingType.Manual,
                SeparatorGroup = visibilityGroup
            });

            // The reset count. The UI minimum of 1 keeps the count used for Period positive.
            visibilityComponents.Add(new SettingItemInteger(SettingNames.PERIOD_VALUE_SI, PeriodValue)
            {
                Text = Resources.Reset, Minimum = 1, Increment = 1,
                ApplyingType = SettingItemApplyingType.Manual,
                SeparatorGroup = visibilityGroup
            });

            visibilityComponents.Add(new SettingItemLineOptions(SettingNames.VWAP_LINE_SI, VwapLineStyle)
            {
                Text = Resources.YVWAPLineStyle,
                SeparatorGroup = visibilityGroup
            });

            // The None entry has a null value, so choosing it produces a null lookup key in the
            // setter.
            var relationVisib1 = new SelectItem(Resources.__None__, null);

           var customSessionVals = new List<SelectItem>() { relationVisib1 };

            // Adds one entry per custom session, each named after the session and carrying its Id
            // as the value.
            customSessionVals.AddRange(Core.Instance.CustomSessions.Select(a => new SelectItem(a.Name, a.Id)));

            var selectedCustomSessionItem = CustomSessionTemplate?.Id;

            // Falls back to the None entry when no session is set or the stored one is not in the
            // current list.
            var customSessionToSelect = customSessionVals.FirstOrDefault(a => a.Value == selectedCustomSessionItem) ?? customSessionVals.First();

            visibilityComponents.Add(new SettingItemSelectorLocalized(SettingNames.SESSION_SI, customSessionToSelect, customSessionVals)
            {
                Text = Resources.ResetOnCustomSession,
                ApplyingType = SettingItemApplyingType.Manual,
                SeparatorGroup = visibilityGroup
            });


            return visibilityComponents;
        }

        /// <summary>
        /// Builds the forward extension block. Anchor periods and anchor type are visible only
        /// while the Show switch is on.
        /// </summary>
        internal IList<SettingItem> GetVwapBasicSettingsItem()
        {
            var vwapBasicSettingsComponents = new List<SettingItem>();

            var forwardExtensionGroup = new SettingItemSeparatorGroup(Resources.VWAP_ForwardExtensions, 0);
            var isEnabledExtensions = new SettingItemRelationVisibility(SettingNames.SHOW_FORWARD_EXTENSIONS, true);

            
            // The setter casts these values (0, 1 and 2) to VwapForwardExtensionTypes.
            var none = new SelectItem(Resources.__None__, 0);
            var fromCurrentYear = new SelectItem(Resources.FromCurrentYear, 1);
            var fromCurrentDay = new SelectItem(Resources.FromCurrentDay, 2);

            var vwapForwardExtensionTypes = new List<SelectItem>() {none, fromCurrentYear, fromCurrentDay};

            vwapBasicSettingsComponents.Add(new SettingItemBooleanSwitcher(SettingNames.SHOW_FORWARD_EXTENSIONS, ShowForwardExtension)
            {
                Text = Resources.Show, 
                SeparatorGroup = forwardExtensionGroup
            });

            vwapBasicSettingsComponents.Add(new SettingItemInteger(SettingNames.FORWARD_EXTENSIONS_SI, ForwardExtensions)
            {
                Minimum = 1, 
                Increment = 1,
                SeparatorGroup = forwardExtensionGroup,
                Text = Resources.AnchorPeriods,
                Relation = isEnabledExtensions
            });

            vwapBasicSettingsComponents.Add(new SettingItemSelectorLocalized(
                        SettingNames.FORWARD_EXTENSIONS_TYPE_SI,
                        new SelectItem(Resources.Main, (int)ForwardExtensionsType),
                        vwapForwardExtensionTypes)
                    {
                        Text = Resources.AnchorType,
                        SeparatorGroup = forwardExtensionGroup,
                        Relation = isEnabledExtensions
                    });

            return vwapBasicSettingsComponents;
        }

        /// <summary>
        /// Builds the standard deviation block. Calculation type, multiplier, deviations and line
        /// style are visible only while Show is on.
        /// </summary>
        internal IList<SettingItem> GetVwapStandardDeviationsSettingsItem()
        {
            var stdSettings = new List<SettingItem>();

            var vwapStandardDeviationsGroup = new SettingItemSeparatorGroup(Resources.VWAP_StandardDeviations, 0);
            var isEnabled = new SettingItemRelationVisibility(SettingNames.SHOW_STD_LINES_SI, true);

            stdSettings.Add(new SettingItemBooleanSwitcher(SettingNames.SHOW_STD_LINES_SI, ShowStandardDeviation)
            {
                Text = Resources.Show, 
                SeparatorGroup = vwapStandardDeviationsGroup
            });

            // The setter casts values 0 and 1 to VwapStdCalculationType. The default value is
            // SessionBased.
            stdSettings.Add(new SettingItemSelectorLocalized(
                SettingNames.STD_CALCULATION_TYPE_SI, 
                new SelectItem(Resources.Main, (int)StandardDeviationCalcualtionType),
                new List<SelectItem>
                {
                    new SelectItem(Resources.CurrentSession, 0),
                    new SelectItem(Resources.PreviousSessions, 1),                     
                }
            ){
                Text = Resources.STDCalcualtionType, 
                SeparatorGroup = vwapStandardDeviationsGroup,
                Relation = isEnabled,
            });

            // The item limits the multiplier to whole numbers from 1 to 5.
            stdSettings.Add(new SettingItemInteger(SettingNames.STD_MULTIPLIER_SI, StandardDeviationMultiplier)
            {
                Text = Resources.STDMultiplier, Minimum = 1, Maximum = 5, Increment = 1, 
                SeparatorGroup = vwapStandardDeviationsGroup,
                Relation = isEnabled
            });

            // The deviations value starts from STDDeviationsValue, which defaults to 2.
            stdSettings.Add(new SettingItemDouble(SettingNames.STD_DEVIATIONS_VALUE_SI, STDDeviationsValue)
            {
                Text = Resources.Deviations, Minimum = 0.5, Increment = 0.5, DecimalPlaces = 1,
                SeparatorGroup = vwapStandardDeviationsGroup,
                Relation = isEnabled
            });

            stdSettings.Add(new SettingItemLineOptions(SettingNames.STD_DEVIATION_LINE_SI, STDDeviationLineStyle)
            {
                Text = Resources.LineStyleName,
                SeparatorGroup = vwapStandardDeviationsGroup,
                Relation = isEnabled
            });

            return stdSettings;
        }

        internal IList<SettingItem> GetMPDSettingsItem()
        {
            var mpdSettings = new List<SettingItem>();

            // A separate group for the allowance bands. Its Show switch controls the visibility of
            // the other two items.
            var mpdGroup = new SettingItemSeparatorGroup(Resources.VWAP_DeviationAllowance, 10);
            var isEnabled = new SettingItemRelationVisibility(SettingNames.SHOW_MPD_LINES_SI, true);

            mpdSettings.Add(new SettingItemBooleanSwitcher(SettingNames.SHOW_MPD_LINES_SI, ShowPermissibleDeviation)
            {
                Text = Resources.ShowMPD, 
                SeparatorGroup = mpdGroup
            });

            // Uses the same double limits as the standard deviation value, and starts from
            // MPDDeviationsValue, which defaults to 2.
            mpdSettings.Add(new SettingItemDouble(SettingNames.MPD_DEVIATIONS_VALUE_SI, MPDDeviationsValue)
            {
                Text = Resources.Deviations, Minimum = 0.5, Increment = 0.5, DecimalPlaces = 1,
                SeparatorGroup = mpdGroup,
                Relation = isEnabled
            });

            mpdSettings.Add(new SettingItemLineOptions(SettingNames.MPD_DEVIATION_LINE_SI, MPDDeviationLineStyle)
            {
                Text = Resources.LineStyleName,
                SeparatorGroup = mpdGroup,
                Relation = isEnabled
            });

            return mpdSettings;
        }
    }
}
