namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Collections.Generic;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;

    // data cache tool, fillable tool supports filling its area with plain fill color;
    // Define new tools using this data cache tools as a representation.
    // This data cache tools supports all function of DataCacheTool.
    /// <summary>
    /// Data cache tool with dynamic select color <see cref="FillableDataCacheTool.FillColor"/> and filled body drawing or not.
    /// </summary>
    public abstract class FillableDataCacheTool : DataCacheTool
    {
        public bool fill;
        private Color fillColor;
        private Brush fillBrush;

        public Color FillColor
        {
            get => this.fillColor;
            set
            {

                // A brush is rebuilt only when the colour really changes, so assigning the same
                // colour keeps the existing brush.
                if (this.fillColor != value)
                {

                    this.fillColor = value;

                    // The old brush is disposed before it is replaced; any caller still holding
                    // the previous FillBrush then holds a disposed object.
                    this.fillBrush?.Dispose();

                    // FillBrush stays null until FillColor is first set to a value different from
                    // the current one.
                    this.fillBrush = new SolidBrush(this.fillColor);
                }
            }
        }

        public Brush FillBrush => this.fillBrush;

        public FillableDataCacheTool()
        {
            // InitBlock is called again here so the fill defaults apply in this class as well.
            InitBlock();
        }

        protected override void InitBlock()
        {
            base.InitBlock();
            this.fill = true;
            // The fill uses the line colour with ColorAlpha transparency, so the area stays
            // lighter than the outline.
            this.FillColor = Color.FromArgb(ColorAlpha, base.Color);
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                var list = base.Settings;
                list.Add(new SettingItemColor("Fill color", this.FillColor, 4)
                {
                    Text = loc._("Fill color")
                });

                return list;
            }

            set
            {
                base.Settings = value;

                var settings = new SettingsHolder(value);

                if (settings.TryGetValue("Fill color", out SettingItem fillColorSetting))
                {
                    // Assigning through the property recreates the brush along with the colour.
                    this.FillColor = (Color)fillColorSetting.Value;
                }
            }
        }
    }
}
