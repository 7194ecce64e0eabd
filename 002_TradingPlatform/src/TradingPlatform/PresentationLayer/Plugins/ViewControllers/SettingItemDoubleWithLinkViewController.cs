/*
 * Adds a clickable link to a double-valued numeric setting, reusing the generic number controller
 * with its own template. The link child gets an id built from ElementId plus a suffix. It follows
 * this controller through initialize, populate, subscribe and dispose, and its Visible, Text and
 * Enabled properties are bound. A click runs the setting's LinkAction, passing the setting item.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    class SettingItemDoubleWithLinkViewController : TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemNumberViewController<double>
    {
        SettingItemDoubleWithLink settingItemDoubleWithLink;
        private readonly TradingPlatform.PresentationLayer.Plugins.ViewControllers.LinkViewController linkViewController;

        public SettingItemDoubleWithLinkViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, "Setting.DoubleWithLinkViewController.cshtml", parentId)
        {
            // as-cast, so a setting of another type leaves this null, and clicks then do nothing.
            settingItemDoubleWithLink = settingItem as SettingItemDoubleWithLink;
            linkViewController = new TradingPlatform.PresentationLayer.Plugins.ViewControllers.LinkViewController(bindedObject, ElementId + "__LinkViewController");
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            linkViewController.Initialize();
        }

        protected override void BindContext()
        {
            base.BindContext();
            // Visible is bound with an extra name argument and applied at once.
            Bind(linkViewController, nameof(ViewController.Visible), "REYlZGJYR3QwRQ==").ApplyValue();
            Bind(linkViewController, nameof(LabelViewController.Text));
            // Text and Enabled are bound without ApplyValue, unlike Visible.
            Bind(linkViewController, nameof(ViewController.Enabled));
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            linkViewController.Populate();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            linkViewController.Click += LinkViewController_Click;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            linkViewController.Click -= LinkViewController_Click;
        }

        public override void Dispose()
        {
            base.Dispose();
            linkViewController.Dispose();
            settingItemDoubleWithLink = null;
        }

        private void LinkViewController_Click(object sender, EventArgs e)
        {
            // Both null-conditional steps let a missing setting or a missing LinkAction end the
            // click without effect.
            settingItemDoubleWithLink?.LinkAction?.InvokeSafely(SettingItem);
        }
    }
}
