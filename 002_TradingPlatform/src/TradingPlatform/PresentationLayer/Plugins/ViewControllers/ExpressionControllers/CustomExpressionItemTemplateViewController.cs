/*
 * Shows a customizable object's visible settings as a list of setting controllers placed under the
 * element ElementId + "Controls", and writes edits back into that object. Setting Customizable, or
 * populating, calls Repopulate, which first unhooks, disposes and clears every cached controller
 * and then builds new ones, flattening setting groups into their visible children. Every
 * controller's ValueChanged goes to one handler that assigns the changed setting, or its whole
 * group, to Customizable.Settings and then calls OnValueChanged. controllersCache is the only
 * record of live controllers, which RemoveControllers relies on to unhook and dispose them.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.ExpressionControllers
{
	public class CustomExpressionItemTemplateViewController : TemplateViewController
	{
		private bool isFirst;

		private ICustomizable customizable;

		protected readonly List<SettingItemViewController> controllersCache;

		public bool IsFirst
		{
			get
			{
				return isFirst;
			}
			set
			{
				isFirst = value;
				// True inserts the floating-clear template before this element, and false removes
				// it again.
				BindedObject.UpdateHtml(ElementId, value ? HtmlAction.InsertBefore : HtmlAction.RemoveBefore, "skin:FloatingClear.html");
			}
		}

		public ICustomizable Customizable
		{
			get
			{
				return customizable;
			}
			set
			{
				customizable = value;
				// Rebuilds at once, so assigning null just leaves the controls area empty.
				Repopulate();
			}
		}

		public CustomExpressionItemTemplateViewController(IHtmlBindable bindedObject, string templateName, ICustomizable customizable = null, string parentId = null)
			: base(bindedObject, templateName, parentId)
		{
			this.customizable = customizable;
			controllersCache = new List<SettingItemViewController>();
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			Repopulate();
		}

		public override void Dispose()
		{
			base.Dispose();
			RemoveControllers();
			BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveElement, string.Empty);
		}

		private void OnSettingItemViewController_ValueChanged(ViewController sender)
		{
			if (sender is SettingItemViewController settingItemViewController)
			{
				ICustomizable customizable = Customizable;
				List<SettingItem> settings;
				// Tag holds a group only for controllers built from a group's children, so a
				// grouped edit sends the whole group. Example: editing child x of group G assigns
				// a one-item list holding G, not x.
				if (!(settingItemViewController.Tag is SettingItemGroup settingItemGroup))
				{
					settings = new List<SettingItem>();
					settings.Add(settingItemViewController.SettingItem);
				}
				else
				{
					settings = new List<SettingItem>();
					settings.Add(settingItemGroup);
				}
				customizable.Settings = settings;
				OnValueChanged(sender);
			}
		}

		protected virtual void Repopulate()
		{
			RemoveControllers();
			if (Customizable == null || Customizable.Settings == null)
			{
				return;
			}
			foreach (SettingItem setting in Customizable.Settings)
			{
				if (setting.VisibilityMode != VisibilityMode.Visible)
				{
					continue;
				}
				SettingItemGroup settingItemGroup = setting as SettingItemGroup;
				// A group whose Value is not a List<SettingItem> is shown as one ordinary setting.
				if (!(settingItemGroup?.Value is List<SettingItem> list))
				{
					CreateController(setting);
					continue;
				}
				foreach (SettingItem item in list)
				{
					if (item.VisibilityMode == VisibilityMode.Visible)
					{
						CreateController(item).Tag = settingItemGroup;
					}
				}
			}
		}

		private SettingItemViewController CreateController(SettingItem settingItem)
		{
			SettingItemViewController settingItemViewController = SettingItemViewController.CreateController(BindedObject, settingItem, ElementId + "Controls");
			settingItemViewController.Populate();
			settingItemViewController.ValueChanged += OnSettingItemViewController_ValueChanged;
			controllersCache.Add(settingItemViewController);
			return settingItemViewController;
		}

		protected void RemoveControllers()
		{
			// The container markup is cleared first, even when the cache is null.
			BindedObject.UpdateHtml(ElementId + "Controls", HtmlAction.SetInnerHtml, string.Empty);
			if (controllersCache == null)
			{
				return;
			}
			foreach (SettingItemViewController item in controllersCache)
			{
				item.ValueChanged -= OnSettingItemViewController_ValueChanged;
				item.Dispose();
			}
			controllersCache.Clear();
		}
	}
}
