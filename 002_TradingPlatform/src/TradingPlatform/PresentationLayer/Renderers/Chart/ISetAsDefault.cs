using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// An object of the chart (a drawing, an indicator) whose settings can become the defaults of
    /// new objects of its kind.
    /// </summary>
    public interface ISetAsDefault
    {
        /// <summary>
        /// The settings kept as defaults (and in templates).
        /// </summary>
        IList<SettingItem> DefaultSetting { get; }

        void SetAsDefault();
    }
}
