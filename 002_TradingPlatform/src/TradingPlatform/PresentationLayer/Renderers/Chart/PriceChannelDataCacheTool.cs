/*
 * Defines a three-point price channel drawing that adds a styled middle line to the fillable base
 * tool. Whenever the middle line's options or the ray style change, the cached MiddlePen and
 * MiddleRayPen are rebuilt, so renderers read ready pens rather than building them on every draw.
 * The Settings getter exposes ray visibility, the extension style and the middle line. The setter
 * reads those same names back and routes them through the property setters that rebuild the pens.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.BusinessLayer.Utils;

    public class PriceChannelDataCacheTool : FillableDataCacheTool
    {
        /// <summary>
        /// Backing field; assign it through MiddleLineOption so the two middle pens stay in step
        /// with it.
        /// </summary>
        private LineOptions middleLineOption;
        internal System.Drawing.Pen MiddlePen;
        internal System.Drawing.Pen MiddleRayPen;

        public override DrawingType Type => DrawingType.PriceChannel;

        /// <summary>
        /// Get or set MiddleLine options.
        /// </summary>
        public LineOptions MiddleLineOption
        {
            get => this.middleLineOption;
            private set
            {
                this.middleLineOption = value;
                // Both pens share the middle line's color and width. The plain pen takes the
                // line's own style, and the ray pen takes the current StyleRay, so the extended
                // part of the middle line is drawn like the other rays.
                this.MiddlePen = Utils.ProcessPen(value.Color, value.Width, value.LineStyle);
                this.MiddleRayPen = Utils.ProcessPen(value.Color, value.Width, this.StyleRay);
            }
        }

        /// <inheritdoc/>
        protected override LineStyle StyleRay
        {
            get => base.StyleRay;
            set
            {
                base.StyleRay = value;
                // MiddleLineOption is null until the constructor assigns it, so a StyleRay change
                // before then only updates the base. Once it is set, the ray pen is rebuilt from
                // the middle line's color and width with the new style.
                if (this.MiddleLineOption != null)
                    this.MiddleRayPen = Utils.ProcessPen(this.MiddleLineOption.Color, this.MiddleLineOption.Width, value);
            }
        }

        /// <summary>
        /// The constructor of PriceChannelDataCacheTool class.
        /// </summary>
        public PriceChannelDataCacheTool()
        {
            // The middle line starts dashed, width 1, in the tool's color at construction time.
            // Its checkbox is hidden, while color and width stay editable.
            this.MiddleLineOption = new()
            {
                LineStyle = LineStyle.Dash,
                Width = 1,
                Color = this.Color,
                WithCheckBox = false,
                WithColor = true,
                WithNumeric = true,
            };
            // Three anchor points, matching MinPointsCount and MaxPointsCount below.
            this.InitPoints(3);
        }

        /// <inheritdoc/>
        public override int MinPointsCount => 3;

        /// <inheritdoc/>
        public override int MaxPointsCount => 3;

        /// <inheritdoc/>
        public override System.Collections.Generic.IList<SettingItem> Settings
        {
            get
            {
                var settings = base.Settings;

                // Both boolean items derive from the one RayType. DoubleRay ticks both, LeftRay
                // ticks only ShowLeft, RightRay ticks only ShowRight, and any other value leaves
                // both unticked.
                settings.Add(
                    new SettingItemBoolean(
                        name: Constants.ShowLeft,
                        value: this.RayType == DrawingRayType.LeftRay || this.RayType == DrawingRayType.DoubleRay,
                        sortIndex: 3)
                    {
                        Text = loc._(Constants.ShowLeft, comment: Constants.Tools)
                    });

                settings.Add(
                    new SettingItemBoolean(
                        name: Constants.ShowRight,
                        value: this.RayType == DrawingRayType.RightRay || this.RayType == DrawingRayType.DoubleRay,
                        sortIndex: 3)
                    {
                        Text = loc._(Constants.ShowRight, comment: Constants.Tools)
                    });

                // Only the line style of this item matters: color, width and checkbox are hidden,
                // and the setter reads back just LineStyle into StyleRay.
                settings.Add(
                    new SettingItemLineOptions(
                        name: Constants.Extensions,
                        value: new()
                        {
                            WithCheckBox = false,
                            WithColor = false,
                            WithNumeric = false,
                            LineStyle = this.StyleRay,
                        },
                        sortIndex: 4)
                    { 
                        Text = loc._(Constants.Extensions, comment: Constants.Tools) 
                    });

                // The item holds the MiddleLineOption instance itself and sorts after the other
                // items with index 50.
                settings.Add(
                    new SettingItemLineOptions(
                        name: Constants.MiddleLine,
                        value: this.MiddleLineOption,
                        sortIndex: 50)
                    {
                        Text = loc._(Constants.MiddleLine, comment: Constants.Tools)
                    });

                return settings;
            }

            set
            {
                // Base settings are applied first. The middle line is taken only when its item
                // exists and holds a LineOptions; otherwise the current options and pens are kept.
                base.Settings = value;
                
                var middleLineOption = TradingPlatform.BusinessLayer.SettingItemExtensions.GetItemByName(value, Constants.MiddleLine)?.Value as LineOptions;

                if (middleLineOption != null)
                    this.MiddleLineOption = middleLineOption;

                var dict = new SettingsHolder(value);

                // Assigning StyleRay goes through the overridden setter, which also rebuilds
                // MiddleRayPen. Because this runs after the middle line is updated, the new ray
                // pen uses the new color and width. The item's value is cast directly to
                // LineOptions.
                if (dict.TryGetValue(Constants.Extensions, out var extensionItem))
                    this.StyleRay = ((LineOptions)extensionItem.Value).LineStyle;

                // The ray type is recomputed by GetRayType from the incoming items, with the
                // current RayType passed in as well.
                this.RayType = GetRayType(value, this.RayType);
            }
        }
    }
}
