/*
 * Defines the separator column that splits the ladder between the ask and bid sides. It builds on
 * SeparatorColumnBase and reports itself as a separator, with its id taken from the chart
 * constants. Its settings getter hides every setting item before returning the list.
 */
using System.Collections.Generic;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using Constants = TradingPlatform.PresentationLayer.Renderers.Chart.Constants;

namespace ScalperColumns // SeparatorColumn.cs
{
    /// <summary>
    /// Separator between primary ask and bid prices
    /// </summary>
    internal class SeparatorColumn : SeparatorColumnBase
    {
        public SeparatorColumn(ScalperGeneralSettings generalSettings, MDDataModel dataModel)
            : base(generalSettings, dataModel, null)
        {
        }

        /// <summary>
        /// Always true for this column, whatever its settings.
        /// </summary>
        public override bool IsSeparator
        {
            get { return true; }
        }
        public override string ColumnId
        {
            // The id is fixed by a shared constant, so every instance reports the same id.
            get { return Constants.SeparatorColumn; }
        }

        /// <summary>
        /// Column settings
        /// </summary>
        public override IList<SettingItem> Settings
        {
            // The base list is changed in place: each item gets Hidden visibility on every read,
            // and the same list is returned.
            get
            {
                var settings = base.Settings;
                foreach (SettingItem item in settings)
                {
                    item.VisibilityMode = VisibilityMode.Hidden;
                }
                return settings;
            }
            // The setter passes straight to the base and does not hide anything; items are only
            // hidden on the next read.
            set { base.Settings = value; }
        }
    }
}
