using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Model.Columns;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace ScalperColumns
{
    /// <summary>
    /// Base of the ladder columns of the charting add-on: a scalper column that measures its
    /// content width while drawing and builds its own context menu.
    /// </summary>
    internal abstract class AbstractScalperColumnRenderer : ScalperColumnBase
    {
        protected AbstractScalperColumnRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase level2Model, IModifierKeys modifierKeys)
            : base(generalSettings, level2Model, modifierKeys)
        {
            GENERAL_SETTINGS = generalSettings;
        }

        /// <summary>
        /// Settings of the ladder the add-on's columns were last created for.
        /// </summary>
        public static ScalperGeneralSettings GENERAL_SETTINGS { get; private set; }

        /// <summary>
        /// Widest content drawn so far, which fitting the column to its content uses.
        /// </summary>
        protected int ColumnWidth
        {
            get => this.contentWidth;
            set => this.contentWidth = value;
        }

        /// <summary>
        /// Format of the cells' text, from the column's content alignment.
        /// </summary>
        protected StringFormat _nameDrawingFormat => this.contentFormat;

        /// <summary>
        /// Caption of the column.
        /// </summary>
        protected string Text
        {
            get => this.HeaderText;
            set => this.HeaderText = value;
        }

        /// <summary>
        /// Items of the column's context menu; the base gives the width items.
        /// </summary>
        public virtual IEnumerable<NativeMenuItem> GetCurrentMenuItems() => base.GetColumnPopupMenu();

        public override IEnumerable<NativeMenuItem> GetColumnPopupMenu() => this.GetCurrentMenuItems();
    }
}
