namespace TradingPlatform.PresentationLayer.Renderers.Scalper.RendererObjects
{
    using System.Drawing.Drawing2D;
    using BusinessLayer;
    using Renderers.Scalper;
    using Renderers.LadderView.Model;

    /// <summary>
    /// Represents base scalper render object class.
    /// </summary>
    internal abstract class Level2RendererBase : ScalperRendererBase
    {
        #region Fields

        /// <summary>
        /// Level2 data model.
        /// </summary>
        protected Level2ModelBase level2Model;

        #endregion
        
        public Level2RendererBase(Level2ModelBase renderer)
        {
            // The model may be null. VolumesChartColumnView checks for that in Draw before it
            // reads any items.
            level2Model = renderer;
        }
    }
}
