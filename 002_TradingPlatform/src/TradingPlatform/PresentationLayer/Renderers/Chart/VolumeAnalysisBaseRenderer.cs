/*
 * Serves as the base for volume-analysis chart renderers. It keeps the chart, reports the symbol's
 * volume type, and exposes one on/off setting that subclasses apply through
 * ApplyVisibilityShowVolumeProfile.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public abstract class VolumeAnalysisBaseRenderer : ChartBaseRenderer
    {
        #region Protected fields

        protected Chart chart;

        #endregion Protected fields

        #region Public properties

        /// <summary>
        /// Falls back to the enum default when there is no chart or the chart's model has no
        /// symbol.
        /// </summary>
        public SymbolVolumeType SymbolVolumeType => this.chart == null || this.chart.Model.Symbol == null ? default : this.chart.Model.Symbol.VolumeType;

        #endregion Public properties

        #region Constructors

        public VolumeAnalysisBaseRenderer(Chart chart)
        {
            this.chart = chart;
        }

        #endregion Constructors

        #region Settings

        public override IList<SettingItem> Settings
        {
            get => new List<SettingItem>
            {
                new SettingItemBooleanSwitcher(nameof(Visible), this.Visible, 0)
                {
                    Text = loc._("Volume Analysis", null, j.ll.걢것())
                }
            };

            // Only the Visible switch is read; its value is cast to bool and passed to the
            // subclass's ApplyVisibilityShowVolumeProfile.
            set
            {
                SettingsHolder settingsHolder = new SettingsHolder(value);
                if (settingsHolder.TryGetValue(nameof(Visible), out var visible))
                {
                    this.ApplyVisibilityShowVolumeProfile((bool)visible.Value);
                }
            }
        }

        #endregion Settings

        internal abstract void ApplyVisibilityShowVolumeProfile(bool isVisible);
    }
}
