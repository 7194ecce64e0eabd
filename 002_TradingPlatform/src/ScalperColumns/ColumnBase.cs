using System;
using System.Collections.Generic;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.PresentationLayer.Plugins.Model.Columns;

namespace ScalperColumns // ColumnBase.cs
{
    /// <summary>
    /// Represents a column for a trading ladder
    /// </summary>
    internal class ColumnBase : ScalperColumnBase
    {
        /// <summary>
        /// Specifies whether column is bid, ask or something other
        /// </summary>
        protected readonly ScalperDataItemType ItemType;

        /// <summary>
        /// Associated order book
        /// </summary>
        protected readonly MDDataModel DataModel;

        /// <summary>
        /// Identifies a specific column
        /// </summary>
        public override string ColumnId
        {
            get
            {
                // Every column derived from this class reports an empty id unless it overrides
                // ColumnId.
                return String.Empty;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ColumnBase(ScalperGeneralSettings generalSettings, MDDataModel dataModel, ScalperDataItemType Type)
            : base(generalSettings, dataModel, null)
        {
            // The model is kept under its own field and passed to the base as well, so derived
            // columns can read the ask and bid lists and the symbol.
            this.DataModel = dataModel;
            this.ItemType = Type;
        }

        /// <summary>
        /// Column settings
        /// </summary>
        public override IList<SettingItem> Settings
        {
            // Each read marks every inherited setting as hidden, so these columns expose no
            // user-visible settings; the flags are set on the items the base returns.
            get
            {
                var settings = base.Settings;
                foreach (SettingItem item in settings)
                {
                    item.VisibilityMode = VisibilityMode.Hidden;
                }
                return settings;
            }
            set { base.Settings = value; }
        }

        /// <summary>
        /// Text for total value
        /// </summary>
        public override string TotalText
        {
            // An empty TotalText and a NaN TotalValue mark the column as having no total.
            get { return String.Empty; }
        }

        /// <summary>
        /// Value to calculate total
        /// </summary>
        public override double TotalValue
        {
            get { return double.NaN; }
        }
    }
}
