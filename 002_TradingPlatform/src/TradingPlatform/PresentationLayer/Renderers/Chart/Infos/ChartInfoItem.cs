/*
 * Base for the labelled values in the chart's info window. Each subclass supplies long and short
 * name keys and formats one value for a bar index, read from the chart's main price series. Labels
 * are localized in the constructor, and indexes outside the series fall back to the base text.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    abstract class ChartInfoItem : TradingPlatform.PresentationLayer.Plugins.ILocalizable, IInfoWindowMenuItem {
        #region Fields

        protected const string EmptyValue = "---";
        protected Chart chart;
        private bool visible;
        private string localizedLongLabel;
        private string localizedShortLabel;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// The main renderer's series is cast on every access, and the cast throws if that series
        /// is another type.
        /// </summary>
        protected TradingPlatform.PresentationLayer.Renderers.Chart.ChartCashItemSeries Series => (TradingPlatform.PresentationLayer.Renderers.Chart.ChartCashItemSeries)this.chart.mainPriceRenderer.Series; 
        protected TradingPlatform.BusinessLayer.Symbol Instrument => this.chart.Instrument;
        public bool Visible { get { return visible; } set { visible = value; } }
        /// <summary>
        /// Id defaults to the unlocalized LongName, so items with the same long name key share an
        /// Id.
        /// </summary>
        public virtual string Id { get { return this.LongName; } }

        protected abstract string ShortName { get; } 
        protected abstract string LongName { get; }
        public string LocatizedLongLabel { get { return localizedLongLabel; } private set { localizedLongLabel = value; } }
        public string LocalizedShortLabel { get { return localizedShortLabel; } private set { localizedShortLabel = value; } }
        #endregion //Properties

        #region Constructors

        public ChartInfoItem(Chart chart) {
            this.chart = chart;
            this.Visible = true;
            // Localize runs from the base constructor, so overriding LongName and ShortName
            // getters execute before any subclass constructor body. They must not depend on fields
            // that body sets.
            this.Localize();
        }

        #endregion //Constructors

        #region Methods

        public virtual string GetFormattedValue(int index, bool useShortFormat) {
            return j.ll.걺걇();
        }
        /// <summary>
        /// The bar's open time in the chart's time zone.
        /// </summary>
        protected System.DateTime GetBarTime(int index) {
            // The series fills time with the bar's start ticks, which are marked UTC before being
            // converted to the model's current time zone.
            long time = 0;
            long timeEnd = 0;
            this.Series.GetTime(index, ref time, ref timeEnd);
            return Core.Instance.TimeUtils.ConvertFromUTCToTimeZone(new System.DateTime(time, System.DateTimeKind.Utc), this.chart.Model.CurrentTimeZone);
        }

        #region ILocalizable methods
        public virtual void Localize() {
            this.LocatizedLongLabel = TradingPlatform.BusinessLayer.loc.@_(this.LongName, null, j.ll.겛걸());
            this.LocalizedShortLabel = TradingPlatform.BusinessLayer.loc.@_(this.ShortName, null, j.ll.겛걸());
        }

        #endregion //ILocalizable methods

        #endregion //Methods
    }
}
