using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace RectangleInformation
{
    /// <summary>
    /// One row of the measuring rectangle's panel: a label and the figure it computes from the
    /// dragged span. Rows can be hidden in the settings.
    /// </summary>
    public abstract class RectangleInformationElement
    {
        protected readonly RectangleInformationSettings settings;
        private string label;

        protected RectangleInformationElement(RectangleInformationSettings settings)
        {
            this.settings = settings;
            this.Localize();
        }

        /// <summary>
        /// The key of the row's label.
        /// </summary>
        protected abstract string LabelText { get; }

        /// <summary>
        /// The figure for the span; null shows an empty value.
        /// </summary>
        protected abstract string GetValue(RectangleInformationParams parameters);

        public string Label => this.label;

        public string Value { get; private set; } = string.Empty;

        public bool Visible { get; set; } = true;

        public int LabelLength => this.label?.Length ?? 0;

        public int ValueLength => this.Value?.Length ?? 0;

        private string SettingName => this.GetType().Name;

        public void Update(RectangleInformationParams parameters)
        {
            this.Value = this.GetValue(parameters) ?? string.Empty;
        }

        public SizeF MeasureLabel(Graphics g) => g.MeasureString(this.label ?? string.Empty, this.settings.Font);

        public SizeF MeasureValue(Graphics g) => g.MeasureString(this.Value ?? string.Empty, this.settings.Font);

        /// <summary>
        /// Draws the label at labelX and the value at valueX, both on the row starting at y.
        /// </summary>
        public void Draw(Graphics g, Brush labelsBrush, Brush valuesBrush, int labelX, int valueX, int y)
        {
            g.DrawString(this.label ?? string.Empty, this.settings.Font, labelsBrush, labelX, y);
            g.DrawString(this.Value ?? string.Empty, this.settings.Font, valuesBrush, valueX, y);
        }

        public virtual void Localize()
        {
            this.label = loc._(this.LabelText);
        }

        /// <summary>
        /// Whether the row is shown, as one boolean setting named after the row's class.
        /// </summary>
        public IList<SettingItem> Settings
        {
            get => new List<SettingItem> { new SettingItemBoolean(this.SettingName, this.Visible) { Text = this.label } };
            set
            {
                if (value?.GetItemByName(this.SettingName)?.Value is bool visible)
                    this.Visible = visible;
            }
        }
    }
}
