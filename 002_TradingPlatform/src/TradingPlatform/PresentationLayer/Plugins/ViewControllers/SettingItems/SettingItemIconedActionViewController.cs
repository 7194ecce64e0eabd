/*
 * Shows a SettingItemIconedAction as a single button whose look is picked from the item's icon
 * type and whose click runs the setting's action delegate. OnInitialize looks the icon type up in
 * a static map and, when it is found, sets a class on a sub-element of this item. The button uses
 * this item's own element id and follows the item's Enabled state.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItems
{
	internal sealed class SettingItemIconedActionViewController : SettingItemViewController
	{
		/// <summary>
		/// Only Dark and Highlighted have entries, so any other IconType gets no class set in
		/// OnInitialize.
		/// </summary>
		static Dictionary<SettingItemIconedActionType, string> vcsType = new Dictionary<SettingItemIconedActionType, string>
			{
			{
				SettingItemIconedActionType.Dark,
				j.ll.걎걣()
			},
			{
				SettingItemIconedActionType.Highlighted,
				j.ll.걎걂()
			}
		};

		public SettingItemIconedActionViewController(Plugins.IHtmlBindable bindedObject, BusinessLayer.SettingItem settingItem, string parentId = null)
			: base(bindedObject, settingItem, j.ll.걎겟(), parentId)
		{
			this.settingItemIconedAction = settingItem as SettingItemIconedAction;
			this.button = new Plugins.ViewControllers.ButtonViewController(bindedObject, base.ElementId);
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			this.button.Initialize();
			string value;
			if (vcsType.TryGetValue(this.settingItemIconedAction.IconType, out value))
			{
				base.BindedObject.UpdateHtml(base.ElementId + j.ll.걎겼(), HtmlAction.SetClass, value);
			}
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			this.button.Populate();
		}

		protected override void SubscribeEvents()
		{
			base.SubscribeEvents();
			this.button.Click += this.OnButtonClick;
		}

		protected override void UnsubscribeEvents()
		{
			base.UnsubscribeEvents();
			this.button.Click -= this.OnButtonClick;
		}

		/// <summary>
		/// This does not call the base implementation. Only the button's enabled state changes, and
		/// nothing happens while the button is null.
		/// </summary>
		protected override void UpdateEnability()
		{
			if (this.button != null)
			{
				this.button.Enabled = this.Enabled;
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			this.button.Dispose();
			this.settingItemIconedAction = null;
		}

		private void OnButtonClick(object sender, EventArgs e)
		{
			// The setting's Value is invoked only when it is a SettingItemActionDelegate, and it
			// is passed a null argument. Any other value makes the click do nothing.
			SettingItemActionDelegate settingItemActionDelegate = this.settingItemIconedAction.Value as SettingItemActionDelegate;
			if (settingItemActionDelegate != null)
			{
				settingItemActionDelegate(null);
			}
		}

		private SettingItemIconedAction settingItemIconedAction;

		private Plugins.ViewControllers.ButtonViewController button;
	}
}
