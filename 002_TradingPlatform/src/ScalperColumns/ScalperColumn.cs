using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace ScalperColumns
{
    /// <summary>
    /// A column of the price ladder. Its rectangle spans the ladder's rows; the rows come from the
    /// model (one row of Tick_HeightPixel per item) and derived columns draw one cell per row.
    /// </summary>
    internal abstract class ScalperColumn : ScalperRendererBase
    {
        /// <summary>
        /// The ladder's price rows. Columns of one ladder share the same model.
        /// </summary>
        protected readonly Level2ModelBase model;

        public ScalperGeneralSettings GeneralSettings { get; }

        public Level2ModelBase Model => this.model;

        protected Level2ModelBase Level2Model => this.model;

        /// <summary>
        /// Caption drawn for the column in the ladder's header; derived columns set it in Localize.
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// Width of the grid line around the cells; with a border the cells are inset by a pixel.
        /// </summary>
        public int BorderWidth { get; set; }

        /// <summary>
        /// Position of the column in the ladder's column list (kept up to date when columns are
        /// reordered).
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Text shown in the totals row under the column; empty when the column has no total.
        /// </summary>
        public virtual string TotalText => string.Empty;

        /// <summary>
        /// Value behind <see cref="TotalText"/>; NaN when the column has no total.
        /// </summary>
        public virtual double TotalValue => double.NaN;

        public ScalperColumn(ScalperGeneralSettings generalSettings, Level2ModelBase model)
        {
            this.GeneralSettings = generalSettings;
            this.model = model;
            this.HeaderText = string.Empty;
        }
    }
}
