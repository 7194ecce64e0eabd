using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.RendererObjects;

namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Presentation.Level2.Columns
{
    /// <summary>
    /// Base of the Level 2 column views: a column over the Level 2 model's rows with an id, a
    /// caption, its own font and text alignment, an optional text colour of its own and a total
    /// for the totals row.
    /// </summary>
    internal abstract class Level2ColumnViewBase : ScalperColumnBase
    {
        protected readonly IModifierKeys modifierKeys;
        private NativeAlignment contentAligment;

        protected Level2ColumnViewBase(ScalperGeneralSettings generalSettings, Level2ModelBase model, IModifierKeys modifierKeys)
            : base(generalSettings, model)
        {
            this.modifierKeys = modifierKeys;
            this.HeaderText = string.Empty;
            this.AllowCustomizeForeColor = true;
            this.ContentAligment = NativeAlignment.Center;
        }

        /// <summary>
        /// Identifies the column in the saved layout.
        /// </summary>
        public abstract string ColumnId { get; }

        public string HeaderText { get; set; }

        /// <summary>
        /// Font of the column's cells; null uses the ladder's main font.
        /// </summary>
        public Font Font { get; set; }

        /// <summary>
        /// Whether the user may give the column a text colour of its own.
        /// </summary>
        protected bool AllowCustomizeForeColor { get; set; }

        /// <summary>
        /// Widest text drawn so far plus padding, the width the column needs for its content.
        /// </summary>
        protected int MinTextWidth { get; set; }

        /// <summary>
        /// Format of the cells' text, built from the content alignment.
        /// </summary>
        protected StringFormat TextFormat { get; private set; }

        public NativeAlignment ContentAligment
        {
            get => this.contentAligment;
            set
            {
                this.contentAligment = value;
                this.TextFormat = new StringFormat
                {
                    Alignment = value == NativeAlignment.Center ? StringAlignment.Center : value == NativeAlignment.Left ? StringAlignment.Near : StringAlignment.Far,
                    LineAlignment = StringAlignment.Center,
                    Trimming = StringTrimming.EllipsisCharacter,
                    FormatFlags = StringFormatFlags.NoWrap
                };
            }
        }

        /// <summary>
        /// Whether the column's values may be filtered (highlighted from a threshold on); a column
        /// that offers it sets it in its constructor.
        /// </summary>
        public bool AllowTotalFiltration { get; set; }

        public virtual string TotalText => string.Empty;

        public virtual double TotalValue => double.NaN;

        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = base.Settings;
                if (this.AllowCustomizeForeColor)
                    settings.Add(new SettingItemColor(Strings.Scalper.CustomForeColorSettingName(), this.ForeColor, 10) { Text = loc._(Strings.Scalper.CustomForeColorSettingName(), null, Strings.Scalper.LocalizationGroup()) });
                return settings;
            }
            set
            {
                base.Settings = value;
                if (this.AllowCustomizeForeColor && value?.GetItemByName(Strings.Scalper.CustomForeColorSettingName()) is SettingItemColor color)
                    this.ForeColor = color.Value;
            }
        }
    }
}
