using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Model.Columns;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace ScalperColumns
{
    /// <summary>
    /// Base of the ladder's separator columns: a strip between groups of columns that shows no
    /// values of its own, only its background across the rows.
    /// </summary>
    internal abstract class SeparatorColumnBase : ScalperColumnBase
    {
        public SeparatorColumnBase(ScalperGeneralSettings generalSettings, Level2ModelBase model, IModifierKeys modifierKeys)
            : base(generalSettings, model, modifierKeys)
        {
        }
    }
}
