/*
 * Large plugin icon that also shows and toggles favorite state. On populate it sets the title as a
 * tooltip and adds or removes the "favorite" class on the icon element according to
 * PluginInfo.IsFavorite. A click on the child element ElementId + "favorite" goes through
 * UpateFavoriteStatus, which flips the flag, notifies favorite listeners and then refreshes the
 * class.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class PluginIconLargeWithFavoriteViewController : PluginIconLargeViewController
    {
        private const string FAVORITE_CLASS = "favorite";
        private const string FAVORITE_ID = "favorite";

        public PluginIconLargeWithFavoriteViewController(IHtmlBindable bindedObject, IPluginInfoBase info, string templateName)
            : base(bindedObject, info, templateName)
        {
        }

        public PluginIconLargeWithFavoriteViewController(IHtmlBindable bindedObject, IPluginInfoBase info, string templateName, string parentId)
            : base(bindedObject, info, templateName, parentId)
        {
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            BindedObject.UpdateHtml(ElementId, HtmlAction.SetTooltip, PluginInfo.LocalizedTitle);

            SetEnableFavoriteClass(PluginInfo);
        }

        public override void Localize()
        {
            base.Localize();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            // Registered after the base handlers, which listen for clicks and context-menu events
            // on the icon element itself.
            BindedObject.AddEventHandler(ElementId + FAVORITE_ID, HtmlEvent.OnClick, SelectFavoritePlugin);
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            BindedObject.RemoveEventHandler(ElementId + FAVORITE_ID, HtmlEvent.OnClick, SelectFavoritePlugin);
        }

        private void SetEnableFavoriteClass(IPluginInfoBase infoBase)
        {
            if (PluginInfo.IsFavorite)
                BindedObject.UpdateHtml(ElementId ?? string.Empty, HtmlAction.AddClass, FAVORITE_CLASS);
            else
                BindedObject.UpdateHtml(ElementId ?? string.Empty, HtmlAction.RemoveClass, FAVORITE_CLASS);
        }

        /// <summary>
        /// The base call flips IsFavorite and raises UpdateFavoritePlugins. The class is updated
        /// afterwards so it matches the new flag; for example, a favorite plugin loses the
        /// "favorite" class.
        /// </summary>
        protected override void UpateFavoriteStatus()
        {
            base.UpateFavoriteStatus();

            SetEnableFavoriteClass(PluginInfo);
        }

        private void SelectFavoritePlugin(string sender, object _)
        {
            UpateFavoriteStatus();
        }
    }
}
