using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.DOM.ColumnsV2;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace BRARIVIA.Rendering.Context
{
    /// <summary>
    /// Base of the group columns that draw a histogram in the ladder's price rows: it gives them
    /// the ladder's data model, the formatting of quantities, the text format of the cells and the
    /// width the content needs, on top of a column with a total and its filtration.
    /// </summary>
    internal abstract class ScalperGroupColumnHistogram : TotalColumnBase
    {
        /// <summary>
        /// Side of the cell a histogram bar grows from.
        /// </summary>
        public enum HistogramAligment
        {
            LeftSide,
            RightSide
        }

        protected ScalperGroupColumnHistogram(ScalperGeneralSettings settings, DOMDataModelBase model, IModifierKeys modifierKeys)
            : base(settings, model, modifierKeys)
        {
        }

        /// <summary>
        /// The ladder's data model (its price rows, symbol and account).
        /// </summary>
        protected DOMDataModelBase LadderModel => this.model as DOMDataModelBase;

        /// <summary>
        /// Formats the quantities drawn in the cells.
        /// </summary>
        protected IFormattedValueProvider FormattedValueProvider => this.GeneralSettings.FormattedValueProvider;

        /// <summary>
        /// Text format of the cells, following the content alignment.
        /// </summary>
        protected StringFormat ContentStringFormat => this.contentFormat;

        /// <summary>
        /// Width the column's content needs, measured while drawing.
        /// </summary>
        protected int RequiredWidth
        {
            get => this.contentWidth;
            set => this.contentWidth = value;
        }
    }
}
