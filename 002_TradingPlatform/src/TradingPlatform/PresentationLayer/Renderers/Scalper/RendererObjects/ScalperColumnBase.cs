namespace TradingPlatform.PresentationLayer.Renderers.Scalper.RendererObjects
{
    using System.Drawing.Drawing2D;
    using Renderers;
    using Renderers.Scalper;
    using Renderers.Scalper.Model;
    using Renderers.LadderView.Model;

    /// <summary>
    /// This stores the shared scalper settings for derived columns. The level2 model is passed on
    /// to the base constructor.
    /// </summary>
    internal abstract class ScalperColumnBase : Level2RendererBase
    {
        #region Fields

        /// <summary>
        /// General scalper settings.
        /// </summary>
        protected ScalperGeneralSettings generalSettings;
        
        #endregion

        /// <summary>
        /// Creates <see cref="ScalperColumnBase"/> instance.
        /// </summary>
        /// <param name="generalSettings">General scalper settings.</param>
        /// <param name="renderer">Level2 data model.</param>
        public ScalperColumnBase(ScalperGeneralSettings generalSettings, Level2ModelBase renderer) : base(renderer)
        {
            // The reference is stored as given, with no null check. VolumesChartColumnView reads
            // it in Draw and in GetCumulativeData.
            this.generalSettings = generalSettings;
        }
    }
}
