/*
 * Holds the display options of a volume profile histogram, turns them into editable setting items
 * and reads those items back. Setting a color property at once rebuilds the pen or brush that
 * drawing code reads through the internal properties, and the grid pen is rebuilt whenever its
 * color, style or width changes. The Settings getter builds a fresh item list from the current
 * values on each call. GetLocalizedSettings takes that list and adapts the field choices and color
 * visibility to a given volume type, and the Settings setter copies back whichever items are
 * present. The constructor and OnThemeChanged fill every color from the current theme.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using static TradingPlatform.BusinessLayer.loc;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils
{
    public class VolumeProfileHistogramSettings : ICustomizable, IThemeChanged
    {
        public class SettingNames
        {
            /// <summary>
            /// Key of the pair-color item that carries both high/low value colors and, through its
            /// checkbox, HighlightMaxValue; the getter, the relation callback and the setter all
            /// look that item up by this string.
            /// </summary>
            public const string MAX_COLOR = "MaxColor";
            public const string LABEL_STYLE = "LabelStyle";
            public const string SHOW_VALUE_AREA = "ShowValueArea";
            public const string VALUE_AREA_VIEW = "ValueAreaView";
            public const string VALUE_AREA_PERC = "ValueAreaPerc";
            public const string SHOW_VALUE_AREA_BORDERS = "ShowValueAreaBorders";
            public const string VALUE_AREA_COLOR = "ValueAreaColor";
            public const string HIGHTLIGHTMAXVALUE2 = "HighlightMaxValue2";
            public const string MAX_COLOR2 = "MaxColor2";
            public const string MAX_ALLOWED_DEVIATION_POC_PERCENT = "MaximumAllowedDeviationFromPOCPercent";
            public const string MIN_DEVIATION_POC_TICKS = "MinimumDeviationPOCTicks";
        }

        // Names of the value area rows, histogram lines and border items the custom profile
        // drawing regroups; this version of GetLocalizedSettings builds none of them, so its
        // lookups by these names find nothing and leave the list as it is.
        public const string ValueAreaRowsColorName = "ValueAreaRowsColor";
        public const string HistogramBorderColorName = "HistogramBorderColor";
        public const string HistogramLinesColorName = "HistogramLinesColor";
        public const string HistogramAlternativeLinesColorName = "HistogramAlternativeLinesColor";
        public const string ValueAreaRowsHidingOptionName = "ValueAreaRowsHidingOption";
        public const string LinesFillOpacityName = "LinesFillOpacity";
        public const string LinesLocationName = "LinesLocation";
        public const string LinesWidthName = "LinesWidth";
        public const string LinesLabelName = "LinesLabel";

        /// <summary>
        /// Volume by default; the Field item's value decides which of the volume, trade or delta
        /// color items the editor shows.
        /// </summary>
        public VolumeAnalysisField Field { get; set; }
        public HistogramPosition Position { get; set; }
        public LabelPosition LabelPosition { get; set; }
        public LabelToBarPosition LabelToBarPosition { get; set; }

        public VolumeProfileStyle Style { get; set; }

        public float LabelOffset { get; set; }

        public bool ShowSideLine { get; set; }
        public bool ShowTotalInfo { get; set; }
        public bool ShowProfile { get; set; }
        public bool HighlightMaxValue { get; set; }
        public bool HighlightMaxValue2 { get; set; }

        /// <summary>
        /// Defaults to 100; the editor item limits it to 0–100, but the property itself stores any
        /// int it is given.
        /// </summary>
        private int maximumAllowedDeviationFromPOCPercent = 100;
        public int MaximumAllowedDeviationFromPOCPercent
        {
            get => maximumAllowedDeviationFromPOCPercent;
            set => maximumAllowedDeviationFromPOCPercent = value;
        }

        /// <summary>
        /// Defaults to 1; the editor item sets a minimum of 1 and no maximum, and the property
        /// stores the value as given.
        /// </summary>
        private int minimumDeviationPOCTicks = 1;
        public int MinimumDeviationPOCTicks
        {
            get => minimumDeviationPOCTicks;
            set => minimumDeviationPOCTicks = value;
        }
        public bool DrawMaxValueUntilIntersection { get; set; }

        public bool DrawGrid { get; set; }

        /// <summary>
        /// Changing this, GridStyle or GridWidth rebuilds gridPen, so the pen reflects the last
        /// values set through those three properties.
        /// </summary>
        private Color gridColor;
        public Color GridColor
        {
            get => gridColor;
            set
            {
                gridColor = value;
                UpdateGridPen();
            }
        }

        /// <summary>
        /// Public fields: assigning gridStyle directly, rather than through GridStyle, does not
        /// rebuild gridPen, and gridPen holds whatever pen was last built or assigned.
        /// </summary>
        public Pen gridPen;
        public LineStyle gridStyle;

        public LineStyle GridStyle
        {
            get => gridStyle;
            set
            {
                gridStyle = value;
                UpdateGridPen();
            }
        }

        /// <summary>
        /// Starts at 1, so the first UpdateGridPen, reached from OnThemeChanged in the constructor,
        /// builds a pen of width 1.
        /// </summary>
        private int gridWidth = 1;
        public int GridWidth
        {
            get => gridWidth;
            set
            {
                gridWidth = value;
                UpdateGridPen();
            }
        }

        /// <summary>
        /// Creates a new pen from the current color and width, then lets ProcessPen apply the line
        /// style; it runs once per property change, so setting all three grid properties builds
        /// three pens in turn.
        /// </summary>
        private void UpdateGridPen()
        {
            gridPen = new Pen(gridColor, gridWidth);
            global::TradingPlatform.BusinessLayer.Utils.Utils.ProcessPen(gridPen, gridStyle);
        }

        /// <summary>
        /// Defaults to 70; the editor allows 1–100 in whole steps, and the property does not clamp.
        /// </summary>
        private double valueAreaPerc;
        public double ValueAreaPerc
        {
            get => valueAreaPerc;
            set => valueAreaPerc = value;
        }

        /// <summary>
        /// Derived from ValueAreaView: true for BordersOnly, AreaOnly and FullView, and false only
        /// for None. It has no setter, so a ShowValueArea item passed to Settings is folded into
        /// ValueAreaView instead.
        /// </summary>
        public bool ShowValueArea => ValueAreaView != VolumeProfileValueAreaView.None;

        /// <summary>
        /// False for AreaOnly and None; a ShowValueAreaBorders item passed to Settings is likewise
        /// folded into ValueAreaView.
        /// </summary>
        public bool ShowValueAreaBorders => ValueAreaView == VolumeProfileValueAreaView.BordersOnly ||
                                            ValueAreaView == VolumeProfileValueAreaView.FullView;

        private VolumeProfileValueAreaView valueAreaView;
        public VolumeProfileValueAreaView ValueAreaView
        {
            get => valueAreaView;
            set => valueAreaView = value;
        }

        public bool ShowPOCRay { get; set; }

        private Color maxBackColor;
        public Color MaxBackColor
        {
            get => maxBackColor;
            set
            {
                maxBackColor = value;
                // MaxBackBrush is taken from this new pen's Brush as a SolidBrush, so the pen and
                // the brush carry the same color after each change.
                MaxBackPen = new Pen(maxBackColor);
                MaxBackBrush = MaxBackPen.Brush as SolidBrush;
            }
        }

        private Color maxTextColor;

        public Color MaxTextColor
        {
            get => maxTextColor;
            set
            {
                maxTextColor = value;
                MaxTextPen = new Pen(maxTextColor);
            }
        }

        private Color maxBackColor2;
        public Color MaxBackColor2
        {
            get => maxBackColor2;
            set
            {
                maxBackColor2 = value;
                MaxBackPen2 = new Pen(maxBackColor2);
                MaxBackBrush2 = MaxBackPen2.Brush as SolidBrush;
            }
        }

        private Color maxTextColor2;

        public Color MaxTextColor2
        {
            get => maxTextColor2;
            set
            {
                maxTextColor2 = value;
                MaxTextPen2 = new Pen(maxTextColor2);
            }
        }

        private Color positiveColor;
        public Color PositiveColor
        {
            get => positiveColor;
            set
            {
                positiveColor = value;
                PositivePen = new Pen(positiveColor);
            }
        }

        private Color negativeColor;
        public Color NegativeColor
        {
            get => negativeColor;
            set
            {
                negativeColor = value;
                NegativPen = new Pen(negativeColor);
            }
        }

        private Color deltaDefaultColor;
        public Color DeltaDefaultColor
        {
            get => deltaDefaultColor;
            set
            {
                deltaDefaultColor = value;
                DeltaDefaultPen = new Pen(deltaDefaultColor);
            }
        }

        private Color volumeColor;
        public Color VolumeColor
        {
            get => volumeColor;
            set
            {
                volumeColor = value;
                VolumePen = new Pen(volumeColor);
            }
        }

        private Color tradeColor;
        public Color TradeColor
        {
            get => tradeColor;
            set
            {
                tradeColor = value;
                TradePen = new Pen(tradeColor);
            }
        }

        private Color valueAreaColor;
        public Color ValueAreaColor
        {
            get => valueAreaColor;
            set
            {
                valueAreaColor = value;
                // Two pens of the same color, a solid one and a dashed one for the value area
                // borders, are both replaced together on each change.
                ValueAreaPen = new Pen(value);
                ValueAreaBordersPen = new Pen(value) { DashStyle = DashStyle.Dash };
            }
        }

        private Color labelFontColor;
        public Color LabelFontColor
        {
            get => labelFontColor;
            set
            {
                labelFontColor = value;
                // Label text and label background get brushes rather than pens.
                FontBrush = new SolidBrush(labelFontColor);
            }
        }

        private Color labelBackColor;
        public Color LabelBackColor
        {
            get => labelBackColor;
            set
            {
                labelBackColor = value;
                LabelBackBrush = new SolidBrush(labelBackColor);
            }
        }

        /// <summary>
        /// Pens and brushes built by the color setters. Outside this class they change only through
        /// the color properties, and each stays null until its color is first set, which the
        /// constructor does through OnThemeChanged.
        /// </summary>
        internal Pen MaxTextPen { get; private set; }

        internal Pen MaxBackPen { get; private set; }

        internal Pen MaxTextPen2 { get; private set; }

        internal Pen MaxBackPen2 { get; private set; }

        internal SolidBrush MaxBackBrush { get; private set; }

        internal SolidBrush MaxBackBrush2 { get; private set; }

        internal Pen PositivePen { get; private set; }

        internal Pen NegativPen { get; private set; }

        internal Pen DeltaDefaultPen { get; private set; }

        internal Pen VolumePen { get; private set; }

        internal Pen TradePen { get; private set; }

        internal Pen ValueAreaPen { get; private set; }

        internal Pen ValueAreaBordersPen { get; private set; }

        internal Brush FontBrush { get; private set; }

        internal Brush LabelBackBrush { get; private set; }
        

        /// <summary>
        /// Sets the non-color defaults, then calls OnThemeChanged last, which assigns every color
        /// and so builds every pen, brush and the grid pen before the object is used.
        /// </summary>
        public VolumeProfileHistogramSettings()
        {
            Field = VolumeAnalysisField.Volume;
            LabelPosition = LabelPosition.Left;
            Position = HistogramPosition.Left;
            Style = VolumeProfileStyle.Histogram;

            // FullView makes both ShowValueArea and ShowValueAreaBorders true by default.
            ValueAreaView = VolumeProfileValueAreaView.FullView;

            LabelOffset = 0;
            ShowSideLine = true;
            ShowTotalInfo = false;
            HighlightMaxValue = true;
            ValueAreaPerc = 70;
            ShowProfile = true;
            DrawGrid = false;

            OnThemeChanged();
        }


        /// <summary>
        /// Each get builds a new list from the current values, so edits to the returned items do
        /// not change this object until the list is passed back to the setter.
        /// </summary>
        public IList<SettingItem> Settings
        {
            get
            {
                var settings = new List<SettingItem>();

                var group1 = new SettingItemSeparatorGroup(string.Empty, 10);

                // Field choices and the three group lists are built here for the Bidask volume
                // type; GetLocalizedSettings replaces them for another type.
                var DEFAULT_FIELDS = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(SymbolVolumeType.Bidask);
                List<SelectItem> volumeFieldsType = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(VolumeAnalysisUtils.VolumeGroup, SymbolVolumeType.Bidask);
                List<SelectItem> tradeFieldsType = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(VolumeAnalysisUtils.TradeGroup, SymbolVolumeType.Bidask);
                List<SelectItem> deltaFieldsType = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(VolumeAnalysisUtils.DeltaGroup, SymbolVolumeType.Bidask);

                // The name of this item is the key that the visibility relations of the volume,
                // trade and delta color items watch.
                settings.Add(new SettingItemSelectorLocalized(nameof(Field)/*"Field"*/, new SelectItem("", (int)Field), DEFAULT_FIELDS)
                {
                    Text = _(nameof(VolumeAnalysisField)/*VolumeAnalysisField*/),
                    SeparatorGroup = group1
                });

                settings.Add(new SettingItemSelectorLocalized(nameof(Position)/*"Position"*/, new SelectItem("", (int)Position),
                    new List<SelectItem>
                    {
                        new SelectItem(nameof(HistogramPosition.Right)/*"Right"*/,
                            (int)HistogramPosition.Right),
                        new SelectItem(nameof(HistogramPosition.Left)/*"Left"*/,
                            (int)HistogramPosition.Left)
                    })
                {
                    Text = _(nameof(HistogramPosition)/*"HistogramPosition"*/),
                    SeparatorGroup = group1
                });

                settings.Add(new SettingItemSelectorLocalized(nameof(LabelPosition)/*"LabelPosition"*/, new SelectItem("", (int)LabelPosition),
                    new List<SelectItem>()
                    {
                        new SelectItem(nameof(LabelPosition.None)/*"None"*/, (int)LabelPosition.None),
                        new SelectItem(nameof(LabelPosition.Left)/*"Left"*/, (int)LabelPosition.Left),
                        new SelectItem(nameof(LabelPosition.Right)/*"Right"*/, (int)LabelPosition.Right),
                    })
                {
                    Text = _(nameof(LabelPosition)/*"LabelPosition"*/),
                    SeparatorGroup = group1
                });

                var group2 = new SettingItemSeparatorGroup(string.Empty, 20);

                // Pair item: Color1 is the label text color and Color2 its background, the same
                // order in which the setter reads them back.
                settings.Add(new SettingItemPairColor(nameof(LabelBackColor)/*"LabelColor"*/, new PairColor(LabelFontColor, LabelBackColor, _("TextColor")/*"Text Color"*/, _("Background")/*"Background"*/))

                {
                    Text = _(nameof(LabelBackColor)/*"Label Color"*/),
                    SeparatorGroup = group2
                });

                // Visible only while the selected Field is in the volume group; the trade color
                // and the delta pair below follow the trade and delta groups in the same way.
                settings.Add(new SettingItemColor(nameof(VolumeColor), VolumeColor)
                {
                    Text = _(nameof(VolumeColor)/*"VOLUME"*/),
                    SeparatorGroup = group2,
                    ColorText = _("Background")/*"Background"*/,
                    Relation = new SettingItemRelationVisibility(nameof(Field)/*"Field"*/, volumeFieldsType.ToArray())
                });

                settings.Add(new SettingItemColor(nameof(TradeColor)/*"TRADE"*/, TradeColor)
                {
                    Text = _(nameof(TradeColor)/*"Trade"*/),
                    SeparatorGroup = group2,
                    ColorText = _("Background")/*"Background"*/,
                    Relation = new SettingItemRelationVisibility(nameof(Field)/*"Field"*/, tradeFieldsType.ToArray())
                });

                // Named after DeltaDefaultColor but holds the positive and negative colors. The
                // setter maps Color1 to PositiveColor and Color2 to NegativeColor and never sets
                // DeltaDefaultColor from it.
                settings.Add(new SettingItemPairColor(nameof(DeltaDefaultColor)/*"DELTA"*/,
                    new PairColor(PositiveColor, NegativeColor, _("Positive")/*"POSITIVE"*/, _("Negative")/*"NEGATIVE"*/))
                {
                    Text = _(nameof(PositiveColor)/*Delta Positive/Negative"*/),
                    SeparatorGroup = group2,
                    Relation = new SettingItemRelationVisibility(nameof(Field)/*"Field"*/, deltaFieldsType.ToArray())
                });

                var group3 = new SettingItemSeparatorGroup(string.Empty, 30);

                settings.Add(new SettingItemBoolean(nameof(ShowProfile), ShowProfile) { Text = _("ShowProfile"), SeparatorGroup = group3 });

                var group4 = new SettingItemSeparatorGroup(string.Empty, 50);

                // Grid color, style, width and DrawGrid travel together in one LineOptions value,
                // and the checkbox state carries DrawGrid.
                settings.Add(new SettingItemLineOptions(nameof(GridColor), new LineOptions()
                {
                    Color = GridColor,
                    LineStyle = GridStyle,
                    Width = GridWidth,
                    WithCheckBox = true,
                    Enabled = DrawGrid
                }) { Text = _(nameof(GridColor)/*Grid Style*/), SortIndex = 110, SeparatorGroup = group4 });

                // Its checkbox carries HighlightMaxValue; the list has no separate
                // HighlightMaxValue item.
                settings.Add(new SettingItemPairColor(
                    SettingNames.MAX_COLOR,
                    new PairColor(MaxTextColor, MaxBackColor, _("TextColor")/*"Text Color"*/, _("Background")/*"Background"*/))
                {
                    Text = _(nameof(HighlightMaxValue)/*"High/Low Value"*/),
                    WithCheckBox = true,
                    Checked = HighlightMaxValue,
                    SeparatorGroup = group3
                });

                // The relation is keyed on MAX_COLOR with an empty value list, and the callback
                // below sets the item's visibility itself.
                settings.Add(new SettingItemBoolean(nameof(DrawMaxValueUntilIntersection), DrawMaxValueUntilIntersection)
                {
                    Text = _(nameof(DrawMaxValueUntilIntersection)/*"Draw High/Low Value until intersection"*/),
                    SeparatorGroup = group3,
                    Relation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>>()
                    {
                        { SettingNames.MAX_COLOR, new List<object>() { } }
                    }, parameters =>
                    {
                        // The dependent item's visibility follows the live checkbox state of the
                        // MAX_COLOR item, or the HighlightMaxValue property when that item is not
                        // the changed one. Exceptions are logged and swallowed, and the callback
                        // always returns false.
                        bool ret = false;

                        try
                        {
                            SettingItemRelationParameters r = parameters as SettingItemRelationParameters;

                            // If parameters is not a SettingItemRelationParameters, r is null, and
                            // the dereference throws into the catch below, leaving the visibility
                            // unchanged.
                            r.DependentItem.Visible = r.ChangedItem is SettingItemPairColor maxColorItem ? maxColorItem.Checked : HighlightMaxValue;
                            r.DependentItem.Update();
                        }
                        catch (Exception exception)
                        {
                             Core.Instance.Loggers.Log(exception);
                        }

                        return ret;
                    })
                }); ;

                settings.Add(new SettingItemBoolean(nameof(ShowPOCRay), ShowPOCRay)
                {
                    Text = _(nameof(ShowPOCRay)/*"Show POC Ray"*/),
                    SeparatorGroup = group3
                });

                // One relation object is shared by the second max color pair and both deviation
                // limits, so all three show only while the HighlightMaxValue2 item is true.
                SettingItemRelation itemRelation2 = new SettingItemRelationVisibility(nameof(HighlightMaxValue2), new object[] { true });

                settings.Add(new SettingItemBoolean(nameof(HighlightMaxValue2), HighlightMaxValue2)
                {
                    Text = _(nameof(HighlightMaxValue2)/*"Highlight Max Value 2"*/),
                    SeparatorGroup = group3
                });

                settings.Add(new SettingItemPairColor(
                    nameof(MaxTextColor2),
                    new PairColor(MaxTextColor2, MaxBackColor2, _("TextColor")/*"Text Color"*/, _("Background")/*"Background"*/))
                {
                    Text = _(nameof(MaxTextColor2)/*"Max Value 2"*/),
                    WithCheckBox = false,
                    SeparatorGroup = group3,
                    Relation = itemRelation2
                });

                settings.Add(new SettingItemInteger(nameof(MaximumAllowedDeviationFromPOCPercent), MaximumAllowedDeviationFromPOCPercent)
                {
                    Text = _(nameof(MaximumAllowedDeviationFromPOCPercent)/*"Maximum allowed deviation from POC (%)"*/),
                    SeparatorGroup = group3,
                    Minimum = 0,
                    Maximum = 100,
                    Relation = itemRelation2
                });

                settings.Add(new SettingItemInteger(nameof(MinimumDeviationPOCTicks), MinimumDeviationPOCTicks)
                {
                    Text = _(nameof(MinimumDeviationPOCTicks)/*"Minimum deviation POC (Ticks)"*/),
                    SeparatorGroup = group3,
                    Minimum = 1,
                    Relation = itemRelation2
                });

                // Values 0–3 are literal ints that the setter casts back to
                // VolumeProfileValueAreaView, so they must match that enum's numeric values in
                // this order for the selection to round-trip.
                var ValueAreaViews = new List<SelectItem>()
                {
                    new SelectItem(_(VolumeProfileValueAreaView.None.GetDescription())/*"None"*/, 0),
                    new SelectItem(_(VolumeProfileValueAreaView.BordersOnly.GetDescription())/*"BordersOnly"*/, 1),
                    new SelectItem(_(VolumeProfileValueAreaView.AreaOnly.GetDescription())/*"AreaOnly"*/, 2),
                    new SelectItem(_(VolumeProfileValueAreaView.FullView.GetDescription())/*"FullView"*/, 3)
                };

                // The value area percent is shown for every view except None, which is value 0.
                var showValueAreaVisibility = new SettingItemRelationVisibility(nameof(ValueAreaView), ValueAreaViews.Where(a => !a.Value.Equals(0)).ToArray());

                settings.Add(new SettingItemSelectorLocalized(nameof(ValueAreaView)/*"ValueAreaView"*/, new SelectItem("", (int)ValueAreaView), ValueAreaViews)
                {
                    Text = _(nameof(ValueAreaView)/*"Show Value Area"*/),
                    SeparatorGroup = group3
                });

                settings.Add(new SettingItemDouble(nameof(ValueAreaPerc), ValueAreaPerc)
                {
                    Minimum = 1,
                    Maximum = 100,
                    Increment = 1,
                    Text = _(nameof(ValueAreaPerc)/*"Value Area Percent (VAP)"*/),
                    SeparatorGroup = group3,
                    Relation = showValueAreaVisibility
                });

                // Excluding 0 and 2 leaves BordersOnly and FullView, so the value area color is
                // editable only in the two views where ShowValueAreaBorders is true.
                var valueAreaViewVisibility = new SettingItemRelationVisibility(nameof(ValueAreaView), ValueAreaViews.Where(a => !a.Value.Equals(0) && !a.Value.Equals(2)).ToArray());

                settings.Add(new SettingItemColor(nameof(ValueAreaColor), ValueAreaColor)
                {
                    Text = _(nameof(ValueAreaColor)/*"Value Area Color"*/),
                    SeparatorGroup = group3,
                    ColorText = _("Background")/*"Background"*/,
                    Relation = valueAreaViewVisibility
                });

                var group5 = new SettingItemSeparatorGroup(string.Empty, 40);

                settings.Add(new SettingItemBoolean(nameof(ShowTotalInfo), ShowTotalInfo) { Text = _(nameof(ShowTotalInfo)/*"Show Total Info"*/), SeparatorGroup = group5 });

                return settings;
            }
            // Reads back only the items present: each failed lookup leaves its property unchanged,
            // and a value of an unexpected type makes its cast throw. Steps run in order, and
            // later steps can overwrite earlier ones.
            set
            {
                var a = new SettingsHolder(value);

                if (a.TryGetValue(nameof(this.Field)/*"Field"*/, out var Field))
                {
                    // Selectors come back as a SelectItem whose Value is cast to the enum;
                    // LabelPosition, Position and ValueAreaView below follow the same pattern.
                    this.Field = (VolumeAnalysisField)((SelectItem)Field.Value).Value;
                }

                if (a.TryGetValue(nameof(LabelPosition)/*"LabelPosition"*/, out var LabelStyle))
                {
                    this.LabelPosition = (LabelPosition)((SelectItem)LabelStyle.Value).Value;
                }

                if (a.TryGetValue(nameof(this.Position)/*"Position"*/, out var Position))
                {
                    this.Position = (HistogramPosition)((SelectItem)Position.Value).Value;
                }
                
                if (a.TryGetValue(nameof(ValueAreaView), out var ValueAreaViewKey))
                {
                    this.ValueAreaView = (VolumeProfileValueAreaView)((SelectItem)ValueAreaViewKey.Value).Value;
                }

                if (a.TryGetValue(nameof(this.ShowTotalInfo), out var ShowTotalInfo))
                {
                    this.ShowTotalInfo = (bool)ShowTotalInfo.Value;
                }

                // Read here and then overwritten by the MAX_COLOR checkbox below when that item is
                // present; the getter emits only the checkbox, so with its own list the checkbox
                // value wins.
                if (a.TryGetValue(nameof(this.HighlightMaxValue), out var HighlightMaxValue))
                {
                    this.HighlightMaxValue = (bool)HighlightMaxValue.Value;
                }

                // Assigns the pair to the positive and negative colors, rebuilding both pens.
                if (a.TryGetValue(nameof(this.DeltaDefaultColor), out var DeltaDefaultColor))
                {
                    var b = (PairColor)DeltaDefaultColor.Value;

                    PositiveColor = b.Color1;
                    NegativeColor = b.Color2;
                }

                if (a.TryGetValue(SettingNames.MAX_COLOR, out var MaxColor))
                {
                    var b = (PairColor)MaxColor.Value;

                    MaxTextColor = b.Color1;
                    MaxBackColor = b.Color2;
                    // The checkbox of the pair item, not its colors, decides whether the maximum
                    // value is highlighted.
                    this.HighlightMaxValue = ((SettingItemPairColor)MaxColor).Checked;
                }

                if (a.TryGetValue(nameof(MaxTextColor2), out var MaxColor2))
                {
                    var b = (PairColor)MaxColor2.Value;

                    MaxTextColor2 = b.Color1;
                    MaxBackColor2 = b.Color2;
                }

                if (a.TryGetValue(nameof(this.HighlightMaxValue2), out var HighlightMaxValue2))
                {
                    this.HighlightMaxValue2 = (bool)HighlightMaxValue2.Value;
                }

                if (a.TryGetValue(nameof(this.MaximumAllowedDeviationFromPOCPercent), out var MaximumAllowedDeviationFromPOCPercent))
                {
                    this.MaximumAllowedDeviationFromPOCPercent = (int)MaximumAllowedDeviationFromPOCPercent.Value;
                }

                if (a.TryGetValue(nameof(this.MinimumDeviationPOCTicks), out var MinimumDeviationPOCTicks))
                {
                    this.MinimumDeviationPOCTicks = (int)MinimumDeviationPOCTicks.Value;
                }

                if (a.TryGetValue(nameof(this.VolumeColor), out var VolumeColor))
                {
                    this.VolumeColor = (Color)VolumeColor.Value;
                }

                if (a.TryGetValue(nameof(this.TradeColor), out var TradeColor))
                {
                    this.TradeColor = (Color)TradeColor.Value;
                }

                if (a.TryGetValue(nameof(this.LabelBackColor), out var LabelBackColor))
                {
                    var b = (PairColor)LabelBackColor.Value;

                    LabelFontColor = b.Color1;
                    this.LabelBackColor = b.Color2;
                }

                if (a.TryGetValue(nameof(this.ShowPOCRay), out var ShowPOCRay))
                {
                    this.ShowPOCRay = (bool)ShowPOCRay.Value;
                }

                if (a.TryGetValue(nameof(this.ShowProfile), out var ShowProfile))
                {
                    this.ShowProfile = (bool)ShowProfile.Value;
                }

                if (a.TryGetValue(nameof(this.DrawMaxValueUntilIntersection), out var DrawMaxValueUntilIntersection))
                {
                    this.DrawMaxValueUntilIntersection = (bool)DrawMaxValueUntilIntersection.Value;
                }

                if (a.TryGetValue(nameof(this.ValueAreaPerc), out var ValueAreaPerc))
                {
                    this.ValueAreaPerc = (double)ValueAreaPerc.Value;
                }

                // Looked up on the list itself rather than through the holder, and applied only
                // when the item is a SettingItemColor.
                var item = value.GetItemByName(nameof(ValueAreaColor)/*"ValueAreaColor"*/) as SettingItemColor;

                if (item != null)
                {
                    ValueAreaColor = (Color)item.Value;
                }

                // Each of the three grid assignments rebuilds gridPen. GridColor first pairs the
                // new color with the old style and width, and only after GridWidth does the pen
                // carry all three new values.
                if (a.TryGetValue(nameof(GridColor), out var DrawGrid))
                {
                    var val = (LineOptions)DrawGrid.Value;

                    GridColor = val.Color;
                    GridStyle = val.LineStyle;
                    GridWidth = val.Width;
                    this.DrawGrid = val.Enabled;
                }

                // The getter produces no such item; when one is supplied it adjusts the view read
                // earlier. True turns AreaOnly into FullView, false turns FullView into AreaOnly,
                // and None or BordersOnly stay as they are. Example: a view of AreaOnly with this
                // item true ends as FullView.
                if (a.TryGetValue(nameof(ShowValueAreaBorders), out var vaborders))
                {
                    var enabled = (bool)vaborders.Value;

                    if (enabled)
                    {
                        if (ValueAreaView == VolumeProfileValueAreaView.AreaOnly)
                        {
                            ValueAreaView = VolumeProfileValueAreaView.FullView;
                        }
                    }
                    else
                    {
                        if (ValueAreaView == VolumeProfileValueAreaView.FullView)
                        {
                            ValueAreaView = VolumeProfileValueAreaView.AreaOnly;
                        }
                    }
                }

                // Runs last, so a false value forces None over whatever the earlier steps chose,
                // while a true value keeps the current view.
                if (a.TryGetValue(nameof(ShowValueArea), out var vastatus))
                {
                    var enabled = (bool)vastatus.Value;

                    if (!enabled)
                    {
                        ValueAreaView = VolumeProfileValueAreaView.None;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the list through the Settings getter, then fits it to volumeType. Field gets the
        /// field choices for that type, and the volume, trade and delta color items get new
        /// visibility relations over that type's groups. An item that is missing or of another type
        /// is skipped.
        /// </summary>
        public IList<SettingItem> GetLocalizedSettings(SymbolVolumeType volumeType)
        {
            var settings = Settings;

            if (settings.GetItemByName(nameof(Field)/*"Field"*/) is SettingItemSelectorLocalized field)
            {
                field.Items = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(volumeType);
            }

            var vcolor = settings.GetItemByName(nameof(VolumeColor)/*"VolumeColor"*/) as SettingItemColor;
            if (vcolor != null)
            {
                vcolor.Relation = new SettingItemRelationVisibility(nameof(Field)/*"Field"*/, VolumeAnalysisUtils.GetLocalizedVAFieldTypes(VolumeAnalysisUtils.VolumeGroup, volumeType).ToArray());
                // The label becomes the localized ColorFor format, filled with the localized
                // Volume field name for this volume type.
                vcolor.Text = string.Format(_("ColorFor"),
                    VolumeAnalysisUtils.GetLocalized(VolumeAnalysisField.Volume, volumeType));
            }

            var tcolor = settings.GetItemByName(nameof(TradeColor)/*"TradeColor"*/) as SettingItemColor;
            if (tcolor != null)
            {
                tcolor.Relation = new SettingItemRelationVisibility(nameof(Field)/*"Field"*/, VolumeAnalysisUtils.GetLocalizedVAFieldTypes(VolumeAnalysisUtils.TradeGroup, volumeType).ToArray());
                tcolor.Text = string.Format(_("ColorFor"), VolumeAnalysisUtils.GetLocalized(VolumeAnalysisField.Trade, volumeType));
            }

            // Only the relation is replaced; this pair keeps the text set by the getter.
            var pcolor = settings.GetItemByName(nameof(DeltaDefaultColor)/*"DeltaDefaultColor"*/) as SettingItemPairColor;
            if (pcolor != null)
            {
                pcolor.Relation = new SettingItemRelationVisibility(nameof(Field)/*"Field"*/, VolumeAnalysisUtils.GetLocalizedVAFieldTypes(VolumeAnalysisUtils.DeltaGroup, volumeType).ToArray());
            }

            return settings;
        }

        /// <summary>
        /// Assigns every color from the current theme, rebuilding each pen and brush through the
        /// property setters. Calling it after Settings were applied replaces the colors loaded from
        /// them.
        /// </summary>
        public void OnThemeChanged()
        {
            // The high/low value text and background share the theme's warning color, and the
            // second pair shares the success color.
            MaxTextColor = ThemeManager.Instance.CurrentTheme.WarningColor;

            MaxBackColor = ThemeManager.Instance.CurrentTheme.WarningColor;
            
            MaxTextColor2 = ThemeManager.Instance.CurrentTheme.SuccessColor;

            MaxBackColor2 = ThemeManager.Instance.CurrentTheme.SuccessColor;

            // FromArgb with 255 keeps the theme color's RGB but forces full opacity.
            PositiveColor = Color.FromArgb(255, ThemeManager.Instance.CurrentTheme.SuccessColor);

            NegativeColor = Color.FromArgb(255, ThemeManager.Instance.CurrentTheme.DangerColor);

            DeltaDefaultColor = Color.FromArgb(255, ThemeManager.Instance.CurrentTheme.AccentColor);

            TradeColor = Color.FromArgb(255, ThemeManager.Instance.CurrentTheme.WarningColor);

            VolumeColor = Color.FromArgb(255, ThemeManager.Instance.CurrentTheme.AccentColor);

            LabelFontColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

            // Alpha 200 of 255 leaves the label background about 78% opaque.
            LabelBackColor = Color.FromArgb(200, ThemeManager.Instance.CurrentTheme.SecondaryBackColor);

            ValueAreaColor = ThemeManager.Instance.CurrentTheme.AccentColor;

            // Setting GridColor here builds the first gridPen, using gridWidth 1 and whatever
            // gridStyle holds at that point.
            GridColor = ThemeManager.Instance.CurrentTheme.DisabledTextColor;
        }
    }
}
