/*
 * Wraps a single button in the add-item template and re-raises its clicks as ClickEvent. The inner
 * ButtonViewController is bound to ElementId + "button" and follows this controller's initialize,
 * populate, subscribe, unsubscribe and dispose steps, so callers only manage the outer controller.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers.DrawingPointItemViewControllers
{
	internal class DrawingPointAddItemButton : TemplateViewController
	{
		private readonly ButtonViewController buttonViewController;

		private bool isFirst;

		public bool IsFirst
		{
			get
			{
				return isFirst;
			}
			set
			{
				isFirst = value;
				// True inserts the floating-clear template before the element, and false removes
				// it.
				BindedObject.UpdateHtml(ElementId, value ? HtmlAction.InsertBefore : HtmlAction.RemoveBefore, "skin:FloatingClear.html");
			}
		}

		public event Action<DrawingPointAddItemButton> ClickEvent;

		public DrawingPointAddItemButton(IHtmlBindable bindedObject, string parentId = null)
			: base(bindedObject, "skin:DrawingPointAddItemButton.html", parentId)
		{
			buttonViewController = new ButtonViewController(bindedObject, base.ElementId + "button");
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			buttonViewController?.Initialize();
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			buttonViewController?.Populate();
		}

		public override void Dispose()
		{
			base.Dispose();
			buttonViewController?.Dispose();
		}

		protected override void SubscribeEvents()
		{
			base.SubscribeEvents();
			buttonViewController.Click += OnClick;
		}

		protected override void UnsubscribeEvents()
		{
			base.UnsubscribeEvents();
			buttonViewController.Click -= OnClick;
		}

		private void OnClick(object sender, EventArgs e)
		{
			// Passes this instance, not the inner button, so a listener can tell which add button
			// was clicked.
			ClickEvent?.Invoke(this);
		}
	}
}
