/*
 * Defines a two-point price targets drawing that keeps four points and exposes three of their
 * prices as editable levels. It caches the up and down area brushes and the arrow pen for
 * rendering. ChangeAreaBrushByMode picks which of the two stored area colors fills the upper and
 * lower zone for Long or Short, and it must run again after those colors change. The Settings
 * getter hides the base design and output groups and adds color, area colors, font, mode, label
 * view and label position, plus the level prices when a symbol is attached. The setter reads each
 * item back by name, applying mode before colors.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.BusinessLayer.Utils;

    using Font = System.Drawing.Font;

    public class PriceTargetsDataCacheTool : DataCacheTool
    {
        private const string TopPoint = "TopPoint";
        private const string BottomPoint = "BottomPoint";

        private SolidBrush upAreaBrush;
        private SolidBrush downAreaBrush;
        private Pen arrowPen;

        private PriceTargetsMode selectedMode;
        private LabelViewType labelView;
        private LabelPositionType labelPosition;

        /// <summary>
        /// Stored area colors. Only ChangeAreaBrushByMode turns them into brushes, so changing them
        /// alone does not change the fill.
        /// </summary>
        private Color firstColor;
        private Color secondColor;

        public override DrawingType Type => DrawingType.PriceTargets;

        internal SolidBrush UpAreaBrush
        {
            get => this.upAreaBrush;
            private set => this.upAreaBrush = value;
        }

        internal SolidBrush DownAreaBrush
        {
            get => this.downAreaBrush;
            private set => this.downAreaBrush = value;
        }

        internal Pen ArrowPen
        {
            get => this.arrowPen;
            private set => this.arrowPen = value;
        }

        internal PriceTargetsMode SelectedMode
        {
            get => this.selectedMode;
            set => this.selectedMode = value;
        }

        internal LabelViewType LabelView
        {
            get => this.labelView;
            set => this.labelView = value;
        }

        /// <summary>
        /// How much the three labels say; the tool view's menu switches it.
        /// </summary>
        internal BilletView Billets { get; set; } = BilletView.Complicated;

        internal LabelPositionType LabelPosition
        {
            get => this.labelPosition;
            set => this.labelPosition = value;
        }

        /// <summary>
        /// The constructor of PriceTargetsDataCacheTool.
        /// </summary>
        public PriceTargetsDataCacheTool()
        {
            // Both area colors have alpha 50 out of 255, so the filled zones stay translucent.
            var firstColor = Color.FromArgb(50, 55, 219, 186);
            var secondColor = Color.FromArgb(50, 235, 96, 47);

            this.LabelView = LabelViewType.Percent;
            this.LabelPosition = LabelPositionType.Center;
            this.SetColors(firstColor, secondColor);

            // This must follow SetColors, since it builds the brushes from firstColor and
            // secondColor. In Long mode the up area gets the first color and the down area the
            // second.
            this.ChangeAreaBrushByMode(PriceTargetsMode.Long);

            // The arrow uses the tool's color at this point, width 2, and a 5 by 5 arrow cap that
            // is not filled, since the third argument is false.
            this.ArrowPen = Utils.ProcessPen(this.Color, 2, LineStyle.SolidDash);
            this.ArrowPen.CustomEndCap = new AdjustableArrowCap(5, 5, false);

            // Four points are allocated although MinPointsCount and MaxPointsCount are 2. The
            // level settings index Points[0], Points[2] and Points[3], and they appear only when
            // at least four points exist.
            this.InitPoints(4);
            this.InitBlock();
        }

        /// <inheritdoc/>
        public override int MinPointsCount => 2;

        /// <inheritdoc/>
        public override int MaxPointsCount => 2;

        /// <inheritdoc/>
        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = base.Settings;

                var dict = new SettingsHolder(settings);

                // Base groups are hidden rather than removed, so they stay in the list the setter
                // gets back.
                if (dict.TryGetValue(Constants.DesignGroup, out var designItem))
                    designItem.VisibilityMode = VisibilityMode.NotVisible;

                if (dict.TryGetValue(Constants.Output, out var outputGroup))
                    outputGroup.VisibilityMode = VisibilityMode.NotVisible;

                settings.Add(
                    new SettingItemColor(
                        name: Constants.Color,
                        value: this.Color,
                        sortIndex: 40)
                    {
                        Text = loc._(Constants.ColorTitle, comment: Constants.PriceTargets)
                    });

                // Color1 is captioned as the up color and Color2 as the down color. They are
                // stored as firstColor and secondColor, and the mode decides which one fills the
                // up area.
                settings.Add(
                    new SettingItemPairColor(
                        name: Constants.AreaColors,
                        value: new PairColor(this.firstColor, this.secondColor, loc._(Constants.ColorUp, comment: Constants.PriceTargets), loc._(Constants.ColorDown, comment: Constants.PriceTargets)),
                        sortIndex:50)
                    {
                        Text = loc._(Constants.AreaColorsTitle, comment: Constants.PriceTargets)
                    });

                settings.Add(
                    new SettingItemFont(
                        name: Constants.Font,
                        value: this.Font,
                        sortIndex: 60)
                    {
                        Text = loc._(Constants.FontTool, comment: Constants.PriceTargets)
                    });

                // The mode travels as an int inside a SelectItem, and the setter casts it back to
                // PriceTargetsMode.
                settings.Add(
                    new SettingItemRadioLocalized(
                        name: Constants.PriceTargetsMode,
                        value: new(Constants.None, (int)this.SelectedMode),
                        items: new System.Collections.Generic.List<SelectItem>()
                        {
                            new(loc._(Constants.Long, comment: Constants.PriceTargets), (int)PriceTargetsMode.Long),
                            new(loc._(Constants.Short, comment: Constants.PriceTargets), (int)PriceTargetsMode.Short)
                        },
                        sortIndex: 70)
                    {
                        Text = loc._(Constants.Mode, comment: Constants.PriceTargets),
                    });

                settings.Add(
                    new SettingItemSelectorLocalized(
                        name: Constants.LabelView,
                        value: new(Constants.None, (int)this.LabelView),
                        new()
                        {
                            new(Constants.Percent, (int)LabelViewType.Percent), 
                            new(Constants.Price, (int)LabelViewType.Price),
                            new(Constants.Ticks, (int)LabelViewType.Ticks),
                        },
                        sortIndex: 80)
                    {
                        Text = loc._(Constants.LabelViewTitle, comment: Constants.PriceTargets),
                    });

                settings.Add(
                    new SettingItemSelectorLocalized(
                        name: Constants.LabelPosition,
                        value: new(Constants.None, (int)this.LabelPosition),
                        new()
                        {
                            new(Constants.Value, (int)LabelPositionType.Center),
                            new(Constants.Left, (int)LabelPositionType.Left),
                            new(Constants.Right, (int)LabelPositionType.Right)
                        },
                        sortIndex: 85)
                    {
                        Text = loc._(Constants.LabelPositionTitle, comment: Constants.PriceTargets),
                    });

                // The level items need a symbol for tick size and precision, and a fourth point.
                // Without either, none of the three is shown, and the setter skips them as well.
                if (this.Symbol != null && this.Points.Length >= 4)
                {
                    var group = new SettingItemSeparatorGroup(Constants.Levels);
                    // The decimal places derived from the tick size both round the shown prices
                    // and set the editors' precision. For example, with a precision of 2 a stored
                    // 101.2372 is shown as 101.24.
                    var precision = TradingPlatform.BusinessLayer.Utils.CoreMath.GetValuePrecision((decimal)this.Symbol.TickSize);
       
                     // Price of Points[3]. Its caption follows the mode through GetLabelText, and
                     // the relation on PriceTargetsMode lets HandlerRelation relabel it when the
                     // mode item changes.
                     settings.Add(
                     new SettingItemDouble(
                        Constants.TopPoint,
                        Math.Round(this.Points[3][1], precision),
                        0)
                    {
                        Minimum = this.Symbol.TickSize,
                        Increment = this.Symbol.TickSize,
                        DecimalPlaces = precision,
                        SeparatorGroup = group,
                        Text = GetLabelText(Constants.TopPoint),
                        Relation = new SettingItemRelation(
                        new Dictionary<string, IEnumerable<object>>() { { Constants.PriceTargetsMode, new List<object> { } } },
                        this.HandlerRelation),
                    });

                    // Points[0] is shown under the plain Value caption and has no relation, so its
                    // caption does not follow the mode.
                    settings.Add(
                        new SettingItemDouble(
                           Constants.TakeProfit,
                           Math.Round(this.Points[0][1], precision),
                           0)
                       {
                           Minimum = this.Symbol.TickSize,
                           Increment = this.Symbol.TickSize,
                           DecimalPlaces = precision,
                           SeparatorGroup = group,
                           Text = loc._(Constants.Value, comment: Constants.PriceTargets),
                       });

                    // Points[2] is labelled opposite to the top point: stop loss in Long, take
                    // profit in Short.
                    settings.Add(
                       new SettingItemDouble(
                          Constants.StopLoss,
                          Math.Round(this.Points[2][1], precision),
                          0)
                    {
                        Minimum = this.Symbol.TickSize,
                        Increment = this.Symbol.TickSize,
                        DecimalPlaces = precision,
                        SeparatorGroup = group,
                        Text = GetLabelText(Constants.StopLoss),
                        Relation = new SettingItemRelation(
                        new Dictionary<string, IEnumerable<object>>() { { Constants.PriceTargetsMode, new List<object> { } } },
                        this.HandlerRelation),
                    });
                }

                return settings;
            }

            set
            {
                // Base settings go first, and the tool's own items follow in a fixed order.
                base.Settings = value;

                var dict = new SettingsHolder(value);

                if (dict.TryGetValue(Constants.PriceTargetsMode, out var modeItem))
                {
                    // ChangeAreaBrushByMode also stores the mode, so area colors applied further
                    // down already use the new mode.
                    var mode = (PriceTargetsMode)((SelectItem)modeItem.Value).Value;
                    this.ChangeAreaBrushByMode(mode);
                }

                if (dict.TryGetValue(Constants.Font, out var fontItem))
                    this.Font = (Font)fontItem.Value;

                if (dict.TryGetValue(Constants.LabelView, out var labelViewItem))
                    this.LabelView = (LabelViewType)((SelectItem)labelViewItem.Value).Value;

                if (dict.TryGetValue(Constants.LabelPosition, out var labelPositionItem))
                    this.LabelPosition = (LabelPositionType)((SelectItem)labelPositionItem.Value).Value;

                if (dict.TryGetValue(Constants.AreaColors, out var colors))
                {
                    var pair = (PairColor)colors.Value;
                    this.SetColors(pair.Color1, pair.Color2);
                    // New colors have no visible effect until the brushes are rebuilt, which is
                    // why the current SelectedMode is reapplied here.
                    this.ChangeAreaBrushByMode(this.SelectedMode);
                }

                if (dict.TryGetValue(Constants.Color, out var color))
                {
                    // The arrow pen's color and the tool's Color are kept equal; setting only
                    // Color would leave the arrow in the old color.
                    this.ArrowPen.Color = (Color)color.Value;
                    this.Color = (Color)color.Value;
                }

                // Same guard as in the getter, so level values are written back only into points
                // that exist. Points[1] is never changed here.
                if (this.Symbol != null && this.Points.Length >= 4)
                {
                    if (dict.TryGetValue(Constants.TakeProfit, out var pointTakeProfit))
                        this.Points[0][1] = (double)pointTakeProfit.Value;

                    if (dict.TryGetValue(Constants.StopLoss, out var pointStopLoss))
                        this.Points[2][1] = (double)pointStopLoss.Value;

                    if (dict.TryGetValue(Constants.TopPoint, out var pointTop))
                        this.Points[3][1] = (double)pointTop.Value;
                }
            }
        }

        private string GetLabelText(string name)
        {
            // The top point reads as take profit in Long and stop loss in Short, and the stop loss
            // item the reverse. Any other name, TakeProfit included, gets an empty string.
            if (name == Constants.TopPoint)
                return this.SelectedMode == PriceTargetsMode.Long ? loc._(Constants.TakeProfitTitle, comment: Constants.PriceTargets) : loc._(Constants.StopLossTitle, comment: Constants.PriceTargets);
            else if (name == Constants.StopLoss)
                return this.SelectedMode == PriceTargetsMode.Long ? loc._(Constants.StopLossTitle, comment: Constants.PriceTargets) : loc._(Constants.TakeProfitTitle, comment: Constants.PriceTargets);

            return string.Empty;
        }

        /// <summary>
        /// Stores the mode, then replaces both brushes from the stored colors. For a value other
        /// than Long or Short, SelectedMode still changes, but both brushes keep their previous
        /// objects.
        /// </summary>
        public void ChangeAreaBrushByMode(PriceTargetsMode mode)
        {
            this.SelectedMode = mode;

            switch (mode)
            {
                case PriceTargetsMode.Long:
                    this.UpAreaBrush = new SolidBrush(this.firstColor);
                    this.DownAreaBrush = new SolidBrush(this.secondColor);
                    return;
                case PriceTargetsMode.Short:
                    this.UpAreaBrush = new SolidBrush(this.secondColor);
                    this.DownAreaBrush = new SolidBrush(this.firstColor);
                    return;
            }
        }

        private bool HandlerRelation(SettingItemRelationParameters args)
        {
            var check = false;

            try
            {
                // Re-reads the caption from the current SelectedMode and refreshes the item; any
                // exception is logged and not rethrown.
                args.DependentItem.Text = this.GetLabelText(args.DependentItem.Name);
                args.DependentItem.Update();
            }
            catch (Exception e)
            {
                Core.Instance.Loggers.Log(e);
            }

            // check is never changed, so the handler returns false on every path.
            return check;
        }

        private void SetColors(Color clr1, Color clr2)
        {
            this.firstColor = clr1;
            this.secondColor = clr2;
        }

        /// <summary>
        /// The values 0 and 1 are what the radio item stores and what the setter casts back.
        /// </summary>
        public enum PriceTargetsMode
        {
            Long = 0,
            Short = 1,
        }

        internal enum LabelPositionType
        {
            /// <summary>
            /// Center appears in the selector under the Value caption.
            /// </summary>
            Center,
            Left,
            Right
        }

        /// <summary>
        /// Complicated labels show the price, the percent and the ticks from the entry,
        /// simplified ones drop the ticks; Off shows none.
        /// </summary>
        internal enum BilletView
        {
            Complicated,
            Simplified,
            Off
        }

        /// <summary>
        /// Order matches the selector items; Percent is the value the constructor sets.
        /// </summary>
        internal enum LabelViewType
        {
            Percent,
            Price,
            Ticks
        }
    }
}
