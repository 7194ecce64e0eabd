/*
 * Extends the small plugin icon with the plugin's localized title. After the base has written the
 * short name and the group class, the title goes into the child element whose id is ElementId
 * followed by "name".
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class PluginIconLargeViewController : PluginIconSmallViewController
    {
        private const string DEFAULT_LARGE_ICON_NAME = "icon-plugin-large";
        private const string PLUGIN_NAME = "name";

        /// <summary>
        /// Public callers always get the "icon-plugin-large" template; the protected overloads let
        /// subclasses supply another template or a parent id.
        /// </summary>
        public PluginIconLargeViewController(IHtmlBindable bindedObject, IPluginInfoBase pluginInfo) 
            : this(bindedObject, pluginInfo, DEFAULT_LARGE_ICON_NAME)
        {
        }

        protected PluginIconLargeViewController(IHtmlBindable bindedObject, IPluginInfoBase pluginInfo, string templateName)
            : base(bindedObject, pluginInfo, templateName)
        {
        }

        protected PluginIconLargeViewController(IHtmlBindable bindedObject, IPluginInfoBase pluginInfo, string templateName, string parentId)
            : base(bindedObject, pluginInfo, templateName, parentId)
        {
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            base.BindedObject.UpdateHtml(ElementId + PLUGIN_NAME, HtmlAction.SetInnerHtml, PluginInfo.LocalizedTitle);
        }
    }
}
