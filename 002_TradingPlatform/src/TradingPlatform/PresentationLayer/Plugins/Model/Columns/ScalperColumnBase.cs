/*
 * Provides the shared behaviour of a scalper ladder column: drag and fit-to-content resizing,
 * scrolling the model by wheel or arrow keys, a width context menu, and a settings list that
 * stores and restores font, alignment, colours, indent and widths. Resizing never changes the
 * width here; it raises ScalperColumnResize with the requested pixel width. Each Draw moves
 * contentWidth into previewContentWidth and resets it to DefaultContentWidth, and ResizeToContent
 * uses whichever of the two holds a width larger than that default. The Settings getter and setter
 * match items by their localization key names, so both sides must use the same keys.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Model.Columns
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Renderers.LadderView;
    using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
    using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
    using TradingPlatform.PresentationLayer.Renderers.Chart.Internals;

    /// <summary>
    /// The base abstract class for scalper column. It implement basic functionality we need for any scalper column.
    /// </summary>
    /// <remarks>Use this class as base one.</remarks>
    abstract class ScalperColumnBase : ScalperColumns.ScalperColumn
    {
        /// <summary>
        /// Half-width in pixels of the grab zone around the right edge used by
        /// CheckResizeCursorState; with Right = 200 the zone is 197 to 203 inclusive.
        /// </summary>
        const int ResizeControlUp = 3;
        /// <summary>
        /// One wheel notch in standard mouse-wheel units, so a Delta of 240 counts as two notches.
        /// </summary>
        const int WheelDelta = 120;
        /// <summary>
        /// Value contentWidth is reset to at each Draw; ResizeToContent treats a width at or below
        /// it as not measured.
        /// </summary>
        protected const int DefaultContentWidth = 6;

        /// <summary>
        /// Percent of width
        /// </summary>
        public double WidthOfVisibleArea;

        /// <summary>
        /// Stored and restored only through the hidden LblCustomIndent setting item.
        /// </summary>
        public int Indent;
        public string ColumnKey;
        public bool Selected;
        public bool AllowResize = true;

        public abstract string ColumnId { get; }

        bool hidden;
        public bool Hidden
        {
            get => hidden;
            set => hidden = value;
        }
        public virtual bool IsSeparator
        {
            get => false;
        }

        bool allowManageVisibility;
        public bool AllowManageVisibility
        {
            get => allowManageVisibility;
            set => allowManageVisibility = value;
        }

        readonly bool resizeTempDisabled;
        public virtual bool ResizeTempDisabled
        {
            get => resizeTempDisabled;
        }

        bool resizeMode;
        /// <summary>
        /// While true, mouse moves report drag widths and the next mouse-up clears the flag.
        /// </summary>
        bool ResizeMode
        {
            get { return this.resizeMode; }
            set { this.resizeMode = value; }
        }

        /// <summary>
        /// May be null, in which case ModifierKeys reports None.
        /// </summary>
        readonly IModifierKeys modifierKeys;
        /// <summary>
        /// Drag anchor: the requested width is mouseDownColumnWidth plus the pointer's horizontal
        /// travel from mouseDownX.
        /// </summary>
        int mouseDownX;
        int mouseDownColumnWidth;

        protected NativeModifierKeys ModifierKeys
        {
            get => this.modifierKeys?.ModifierKeys ?? NativeModifierKeys.None;
        }

        /// <summary>
        /// Raised with the requested width; handlers decide whether and how the width is applied.
        /// </summary>
        public event Action<ScalperColumnResizeHandlerArgs> ScalperColumnResize;

        readonly bool isLoading;
        public virtual bool IsLoading
        {
            get => isLoading;
        }

        /// <summary>
        /// These three flags default to true and control whether the matching items appear in
        /// Settings.
        /// </summary>
        bool allowCustomizeForeColor = true;
        bool allowCustomizeContentAligment = true;
        bool allowCustomizeFont = true;

        protected bool AllowCustomizeForeColor
        {
            get => allowCustomizeForeColor;
            set => allowCustomizeForeColor = value;
        }
        protected bool AllowCustomizeContentAligment
        {
            get => allowCustomizeContentAligment;
            set => allowCustomizeContentAligment = value;
        }
        protected bool AllowCustomizeFont
        {
            get => allowCustomizeFont;
            set => allowCustomizeFont = value;
        }
        NativeAlignment contentAligment;
        /// <summary>
        /// Rebuilt each time ContentAligment is set; the constructor sets Center, so it is not null
        /// after construction.
        /// </summary>
        protected StringFormat contentFormat;
        public NativeAlignment ContentAligment
        {
            get
            {
                return this.contentAligment;
            }
            set
            {
                // The field is assigned first because the format below reads the alignment back:
                // Center maps to Center, Left to Near, and any other value to Far.
                this.contentAligment = value;

                this.contentFormat = new StringFormat
                {
                    Alignment = this.contentAligment == NativeAlignment.Center
                    ? StringAlignment.Center
                    : this.ContentAligment == NativeAlignment.Left ? StringAlignment.Near : StringAlignment.Far,
                    LineAlignment = StringAlignment.Center,
                    Trimming = StringTrimming.EllipsisCharacter,
                    FormatFlags = StringFormatFlags.NoWrap
                };
            }
        }

        Font font;
        public Font Font
        {
            get => this.font;
            set => this.font = value;
        }

        /// <summary>
        /// Width for the current frame; Draw resets it, and previewContentWidth keeps the value
        /// from the frame before.
        /// </summary>
        protected int contentWidth;
        int previewContentWidth;

        protected virtual Brush TextBrush
        {
            // Uses foreBrush when one is set, otherwise the main text colour from the general
            // settings.
            get => this.foreBrush != null ? this.foreBrush : this.GeneralSettings.MainTextColor.Brush;
        }

        /// <summary>
        /// Lower bound applied by ResizeToContent; defaults to 20 pixels.
        /// </summary>
        int minimalColumnWidth = 20;
        public int MinimalColumnWidth
        {
            get => minimalColumnWidth;
            set => minimalColumnWidth = value;
        }

        /// <summary>
        /// When null or when auto sizing is on, the set-width menu item is omitted and the
        /// width-of-visible-area setting is hidden.
        /// </summary>
        IAutoSizeColumns supportAutoSizeColumns;
        internal IAutoSizeColumns SupportAutoSizeColumns
        {
            get => supportAutoSizeColumns;
            set => supportAutoSizeColumns = value;
        }

        /// <summary>
        /// Required by ChangeWidthExecuted to place its popup; the set-width item is offered only
        /// when this is set.
        /// </summary>
        IPointToScreen pointToScreenConverter;
        internal IPointToScreen PointToScreenConverter
        {
            get => pointToScreenConverter;
            set => pointToScreenConverter = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScalperColumnBase" /> class.
        /// </summary>
        /// <param name="generalSettings">The general settings</param>
        /// <param name="modifierKeys">The modifier keys</param>
        public ScalperColumnBase(ScalperGeneralSettings generalSettings, Level2ModelBase rootModel, IModifierKeys modifierKeys) : base(generalSettings, rootModel)
        {
            this.modifierKeys = modifierKeys;
            AllowManageVisibility = true;

            ColumnKey = string.Empty;
            // Set through the property so contentFormat is built.
            this.ContentAligment = NativeAlignment.Center;
        }

        /// <summary>
        /// Always returns the two fit-to-content items; the set-width item comes first and only
        /// when auto sizing is off and both helpers are present. Its label shows the percent
        /// truncated, so 33.7 appears as 33%.
        /// </summary>
        public virtual IEnumerable<NativeMenuItem> GetColumnPopupMenu()
        {
            var menuCollection = new List<NativeMenuItem>();

            if (this.SupportAutoSizeColumns != null && !this.SupportAutoSizeColumns.AutoSizeColumns && this.PointToScreenConverter != null)
            {
                menuCollection.Add(new NativeMenuItem
                {
                    Text = loc._($"{PublicLocalizationKeys.LblSetWidth} ({(int)WidthOfVisibleArea}%)..."),
                    ClickType = NativeMenuClickType.Close,
                    Action = ChangeWidthExecuted
                });
            }
            menuCollection.Add(new NativeMenuItem
            {
                Text = loc._(PublicLocalizationKeys.LblFitColumnWidthToTheContent),
                ClickType = NativeMenuClickType.Close,
                Action = ResizeExecuted
            });
            menuCollection.Add(new NativeMenuItem
            {
                Text = loc._(PublicLocalizationKeys.LblFitAllColumnsWidthToContent),
                ClickType = NativeMenuClickType.Close,
                Action = ResizeAllExecuted
            });

            return menuCollection;
        }

        public override bool ProcessMouseDown(ScalperMouseNativeEventArgs e)
        {
            return base.ProcessMouseDown(e);
        }

        public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e)
        {
            if (!this.Rectangle.Contains(e.Location) && !this.ResizeMode)
                return base.ProcessMouseMove(e);

            if (!this.ResizeMode)
                return base.ProcessMouseMove(e);

            // The pointer is clamped to the left edge but not the right; with Left = 100, a press
            // at 200 on a 100-pixel column and the pointer at 50, maxX is 100, diff is -100 and
            // the requested width is 0.
            var maxX = e.X;

            if (e.X < this.Rectangle.Left)
                maxX = this.Rectangle.Left;

            var diff = maxX - this.mouseDownX;

            // Returns true to consume the move while dragging.
            this.ScalperColumnResize?.Invoke(new ScalperColumnResizeHandlerArgs(this, this.mouseDownColumnWidth + diff));
            return true;
        }

        public override bool ProcessMouseUp(ScalperMouseNativeEventArgs e)
        {
            if (!this.ResizeMode)
                return base.ProcessMouseUp(e);

            // Mouse-up ends the drag and consumes the event.
            this.ResizeMode = false;
            return true;
        }

        public override bool ProcessMouseWheel(ScalperMouseNativeEventArgs e)
        {
            // Wheel events outside the column, or with Shift alone or Control alone held, go to
            // the base handling.
            if (!this.Rectangle.Contains(e.Location) || ModifierKeys == NativeModifierKeys.Shift || ModifierKeys == NativeModifierKeys.Control)
                return base.ProcessMouseWheel(e);

            // Integer division counts whole notches: a Delta of 60 gives 0 ticks, and a Delta of
            // -240 gives 2 times TicksToScroll.
            var ticksToScroll = Math.Abs(e.Delta / WheelDelta) * this.GeneralSettings.TicksToScroll;

            // In auto-centering mode the wheel is not consumed and the model does not scroll.
            if (this.model is DOMDataModelBase domDataModelBase && domDataModelBase.AutoCenteringMode == AutoCenteringMode.AutoCentering)
                return false;

            // Negative delta calls ScrollUp and positive calls ScrollDown; a zero delta scrolls
            // nothing but still returns true.
            if (e.Delta < 0)
            {
                this.model.ScrollUp(ticksToScroll);
            }
            else if (e.Delta > 0)
            {
                this.model.ScrollDown(ticksToScroll);
            }
            return true;
        }

        public override bool ProcessKeyDown(NativeKeyEventArgs e)
        {
            // Up arrow calls ScrollDown(1) and Down arrow calls ScrollUp(1), the same mapping as a
            // positive and a negative wheel delta.
            if (e.Key == NativeKey.Up)
            {
                this.model.ScrollDown(1);
                return true;
            }
            if (e.Key == NativeKey.Down)
            {
                this.model.ScrollUp(1);
                return true;
            }
            return base.ProcessKeyDown(e);
        }

        public override NativeCursors GetCursor(Point location)
        {
            return base.GetCursor(location);
        }

        public override void OnThemeChanged()
        {
            // Both custom colours are cleared to Color.Empty before base handling, so colours
            // chosen by the user are dropped on a theme change.
            this.ForeColor = Color.Empty;
            this.BackColor = Color.Empty;

            base.OnThemeChanged();
        }

        public override void Draw(Graphics gr)
        {
            // The width from the finished frame is saved before the reset so ResizeToContent can
            // still use it.
            this.previewContentWidth = this.contentWidth;
            this.contentWidth = DefaultContentWidth;
            base.Draw(gr);
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                // One separator group is shared by the visible items, ordered by SortIndex from
                // 130 to 155.
                var separator = new SettingItemSeparatorGroup(string.Empty, 100);

                // The Enabled and indent items are hidden and only carry their values through the
                // settings round trip.
                var settingsCollection = new List<SettingItem>
                {
                    new SettingItemBoolean(PublicLocalizationKeys.LblEnabled, Visible, 0)
                    {
                        VisibilityMode = VisibilityMode.Hidden,
                    },
                    new SettingItemInteger(PublicLocalizationKeys.LblCustomIndent, Indent, 0)
                    {
                        VisibilityMode = VisibilityMode.Hidden
                    },
                    new SettingItemFont(PublicLocalizationKeys.LblFont, Font, 0)
                    {
                        Text = loc._(PublicLocalizationKeys.LbFontForeColorGeneral),
                        SortIndex = 130,
                        UseGeneral = true,
                        SeparatorGroup = separator,
                        VisibilityMode = this.AllowCustomizeFont ? VisibilityMode.Normal : VisibilityMode.Hidden
                    },
                    new SettingItemAlignment(PublicLocalizationKeys.LblAligment, this.ContentAligment, 0)
                    {
                        Text = loc._(PublicLocalizationKeys.LblAligmentOfContent),
                        SortIndex = 140,
                        SeparatorGroup = separator,
                        VisibilityMode = this.AllowCustomizeContentAligment ? VisibilityMode.Normal : VisibilityMode.Hidden
                    }
                };

                // Offers either a fore/back colour pair or a back colour alone; the setter accepts
                // both keys.
                if(this.AllowCustomizeForeColor)
                    settingsCollection.Add(new SettingItemPairColor(PublicLocalizationKeys.LblForeGroundColor, new PairColor(this.ForeColor, this.BackColor, loc._(PublicLocalizationKeys.LbColorTextForeColor), loc._(PublicLocalizationKeys.LbColorTextBackColor)), 0)
                    {
                        Text = loc._(PublicLocalizationKeys.LblColorTextColor),
                        SortIndex = 150,
                        SeparatorGroup = separator,
                        AllowDisableColor1 = true,
                        AllowDisableColor2 = true,
                    });
                else
                    settingsCollection.Add(new SettingItemColor(PublicLocalizationKeys.LblBackGroudColor, this.BackColor, 0)
                    {
                        Text = loc._(PublicLocalizationKeys.LblColor),
                        SortIndex = 150,
                        SeparatorGroup = separator,
                        AllowDisableColor = true,
                    });

                // The width percent is hidden under the same condition as the set-width menu item
                // and ranges from 1 to 1000 with no decimals.
                settingsCollection.Add(
                    new SettingItemDouble(PublicLocalizationKeys.LblWidthOfVisibleArea, WidthOfVisibleArea, 0)
                    {
                        Text = loc._(PublicLocalizationKeys.LblWidthOfVisibleArea1),
                        VisibilityMode = this.SupportAutoSizeColumns == null || this.SupportAutoSizeColumns.AutoSizeColumns ? VisibilityMode.Hidden : VisibilityMode.Normal,
                        Minimum = 1,
                        Maximum = 1000,
                        DecimalPlaces = 0,
                        Increment = 1,
                        SortIndex = 153, 
                        SeparatorGroup = separator, 
                    });

                settingsCollection.Add(
                    new SettingItemInteger(PublicLocalizationKeys.LblMinimalColumnWidth, MinimalColumnWidth, 0)
                    {
                        Text = loc._(PublicLocalizationKeys.LblMinimalColumnWidth1),
                        SortIndex = 155,
                        SeparatorGroup = separator,
                        Minimum = 1,
                        Maximum = 1000,
                    });

                return settingsCollection;
            }
            set
            {
                // Each item is applied only when it is found with the expected type, so a missing
                // item leaves the current value. The unboxing casts throw InvalidCastException if
                // a value has another type.
                if (value.GetItemByName(PublicLocalizationKeys.LblEnabled) is SettingItemBoolean visibleSetting)
                    Visible = (bool)visibleSetting.Value;

                if (value.GetItemByName(PublicLocalizationKeys.LblWidthOfVisibleArea) is SettingItemDouble checkWidthOfVisibleArea)
                    this.WidthOfVisibleArea = (double)checkWidthOfVisibleArea.Value;

                if (value.GetItemByName(PublicLocalizationKeys.LblCustomIndent) is SettingItemInteger indent)
                    this.Indent = (int)indent.Value;
                
                // Applied only when the value is a PairColor; Color1 becomes the fore colour and
                // Color2 the back colour.
                if (value.GetItemByName(PublicLocalizationKeys.LblForeGroundColor) is SettingItemPairColor foreColor &&
                    foreColor.Value is PairColor colors)
                {
                    this.ForeColor = colors.Color1;
                    this.BackColor = colors.Color2;
                }

                if (value.GetItemByName(PublicLocalizationKeys.LblBackGroudColor) is SettingItem backColorSetting)
                    this.BackColor = (Color)backColorSetting.Value;

                if (value.GetItemByName(PublicLocalizationKeys.LblAligment) is SettingItem contentAligmentSetting)
                    this.ContentAligment = (NativeAlignment)contentAligmentSetting.Value;

                if (value.GetItemByName(PublicLocalizationKeys.LblFont) is SettingItem fontSetting)
                    this.Font = (Font)fontSetting.Value;

                if (value.GetItemByName(PublicLocalizationKeys.LblMinimalColumnWidth) is SettingItem minWidthSetting)
                    this.MinimalColumnWidth = (int) minWidthSetting.Value;
            }
        }

        public bool CheckResizeCursorState(int x)
        {
            // True when x lies within ResizeControlUp pixels of the right edge, both ends
            // included.
            return this.Rectangle.Right - ResizeControlUp <= x && this.Rectangle.Right + ResizeControlUp >= x;
        }

        public void ShowResizeColumn(ScalperColumnResizeHandlerArgs args)
        {
            this.ScalperColumnResize?.Invoke(args);
        }

        public void ResizeToContent()
        {
            // With contentWidth reset to 6 and previewContentWidth 85, 85 is used. The result is
            // then raised to MinimalColumnWidth, so 12 becomes 20.
            var c = this.contentWidth <= DefaultContentWidth ? 
                this.previewContentWidth :
                this.contentWidth;

            this.ShowResizeColumn(new ScalperColumnResizeHandlerArgs(this, Math.Max(c, this.MinimalColumnWidth)));
        }

        void ChangeWidthExecuted(NativeMenuItem menuItem)
        {
            // The input is prefilled with the truncated current percent and limited to 1 through
            // 1000.
            var input = new SettingItemInteger(PublicLocalizationKeys.LbWithPercent, (int)WidthOfVisibleArea, 0)
            {
                Minimum = 1,
                Maximum = 1000,
                UseTradingNumeric = true
            };

            // The popup is anchored 24 pixels above the column's top-left corner, converted to
            // screen coordinates.
            var point = this.PointToScreenConverter.PointToScreen(
                this.Rectangle.Left, 
                this.Rectangle.Top - 24);

            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = PluginTypeEnum.NumericRow.TypeName,
                Parameters = new PluginParameters()
                    .Add(PublicLocalizationKeys.LblValue, input)
                    .Add(PublicLocalizationKeys.LoCord, new Point(point.X,
                        point.Y))
                    .Add(PublicLocalizationKeys.PbSize, new Size(Math.Max(50, (int)WidthOfVisibleArea), 24))
                    .Add(PublicLocalizationKeys.CbUsingSettingsForm, false)
                    .Add(PublicLocalizationKeys.LbGetDataFromClosingEvent, true)
                    .Add(PublicLocalizationKeys.OnClosePluginHandler, new Action<object>(this.ChangeWidthOnClosePluginHandler))
            });
        }

        void ChangeWidthOnClosePluginHandler(object value)
        {
            // Values that are not an int, and zero, are ignored; a valid percent is stored and
            // then applied through SupportAutoSizeColumns.
            if (value is int wpercent && wpercent != 0)
            {
                this.WidthOfVisibleArea = wpercent;
                this.SupportAutoSizeColumns.ApplyColumnSizes();
            }
        }
        
        void ResizeExecuted(NativeMenuItem menuItem)
        {
            this.ResizeToContent();
        }

        void ResizeAllExecuted(NativeMenuItem menuItem)
        {
            // Does nothing when no auto-size support is set.
            this.SupportAutoSizeColumns?.FitAllColumnsWidth();
        }
    }
}
