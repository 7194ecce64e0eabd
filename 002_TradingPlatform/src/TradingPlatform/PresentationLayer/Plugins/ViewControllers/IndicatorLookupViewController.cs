/*
 * Indicator flavor of the script-info lookup: when the base asks to show the lookup, it opens the
 * indicator lookup plugin at the given point and passes along the callback that will receive the
 * chosen IndicatorInfo.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;

    /// <summary>
    /// Provide controller that displays and manages drop down with indicators selection.
    /// </summary>
    public class IndicatorLookupViewController : ScriptInfoLookupViewController<IndicatorInfo>
    {
        #region Constructors

        public IndicatorLookupViewController(IHtmlBindable bindedObject, string elementId)
            : base(bindedObject, elementId)
        {
        }

        #endregion Constructors

        #region Protected methods

        /// <summary>
        /// The result comes back only through the callback that the plugin receives as a parameter;
        /// this method returns nothing and does not wait for a choice.
        /// </summary>
        protected override void ShowLookupPlugin(Point position, Action<IndicatorInfo> callback)
        {
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = PluginKeys.IndicatorLookupView,
                Parameters = new PluginParameters(
                    PluginParameterKeys.IndicatorLookupCallback, callback)
                    .Add(ApplicationCommandOpenPlugin.ParameterKeyPosition, position)
            });
        }

        #endregion Protected Methods
    }
}
