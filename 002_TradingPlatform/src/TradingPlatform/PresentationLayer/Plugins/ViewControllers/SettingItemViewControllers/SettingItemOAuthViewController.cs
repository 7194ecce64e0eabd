/*
 * Shows an OAuth setting as one "Use saved tokens" checkbox. The setting's Value is cast to
 * OAuthResult, populating copies its UseSavedTokens flag into the checkbox, and each checkbox
 * change writes the flag back into that same object before OnValueChanged is called. The checkbox
 * shares this controller's ElementId and is initialized, populated, subscribed and disposed along
 * with it.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers
{
	public class SettingItemOAuthViewController : SettingItemViewController
	{
		public const string OAuthButton = "OAuthButton";

		private readonly CheckBoxViewController checkBoxController;

		public SettingItemOAuthViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId)
			: base(bindedObject, settingItem, "skin:SettingItemOAuth.html", parentId)
		{
			checkBoxController = new CheckBoxViewController(bindedObject, ElementId);
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			checkBoxController.Initialize();
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			checkBoxController.Populate();
			// Throws if Value is null or is not an OAuthResult.
			checkBoxController.Checked = ((OAuthResult)base.SettingItem.Value).UseSavedTokens;
		}

		protected override void SubscribeEvents()
		{
			base.SubscribeEvents();
			checkBoxController.ValueChanged += CheckBoxController_ValueChanged;
		}

		protected override void UnsubscribeEvents()
		{
			base.UnsubscribeEvents();
			checkBoxController.ValueChanged -= CheckBoxController_ValueChanged;
		}

		/// <summary>
		/// Changes the existing OAuthResult in place rather than assigning a new Value.
		/// </summary>
		private void CheckBoxController_ValueChanged(ViewController sender)
		{
			((OAuthResult)base.SettingItem.Value).UseSavedTokens = checkBoxController.Checked;
			OnValueChanged(null);
		}

		protected override void UpdateEnability()
		{
			// Does nothing while the checkbox field is still null.
			if (checkBoxController != null)
			{
				checkBoxController.Enabled = Enabled;
			}
		}

		public override void Localize()
		{
			base.Localize();
			checkBoxController.Label = loc._("Use saved tokens");
		}

		public override void Dispose()
		{
			base.Dispose();
			checkBoxController.Dispose();
		}
	}
}
