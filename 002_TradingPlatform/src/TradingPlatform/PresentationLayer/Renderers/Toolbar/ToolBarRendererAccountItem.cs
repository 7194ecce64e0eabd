/*
 * A toolbar lookup item that shows the selected account's name and, on click, opens the accounts
 * list plugin next to itself. When privacy settings hide account names, the main text goes through
 * ProcessAccountName and the connection name is blanked. An account picked in the plugin comes
 * back through OnSelectAccount, which raises needSave before assigning, so only those picks send
 * the last-selected-account command. Assignments made directly by other code only update the
 * display. The privacy subscription made in the constructor is removed in Dispose, and each
 * privacy change marks the parent toolbar background dirty so the text is redrawn.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Toolbar;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
	public sealed class ToolBarRendererAccountItem : ToolBarRendererBaseLookupItem
	{
		public Account SelectedAccount
		{
			get => SelectedObject as Account;
			set
			{
				SelectedObject = value;
				// needSave is true only after OnSelectAccount set it, and it is cleared after one
				// command, so later direct assignments do not resend it.
				if (needSave)
				{
					Application.Instance.SendCommand(new ApplicationCommandSetLastSelectedAccount()
					{
						Account = value
					});
					needSave = false;
				}
			}
		}

		public PluginDataObjectFilterHandler DataObjectFilter
		{
			get => dataObjectFilter;
			set => dataObjectFilter = value;
		}

		protected override string MainText
		{
			get
			{
				return Application.Instance.PrivacySettings.HideAccountName ? 
					Application.Instance.PrivacySettings.ProcessAccountName(SelectedAccount?.Name) : 
					SelectedAccount?.Name;
			}
		}

		protected override string CachedConnectionName
		{
			get
			{
				// An empty string makes the base Draw skip the connection name, because it only
				// draws non-empty names.
				return Application.Instance.PrivacySettings.HideAccountName ? string.Empty : base.CachedConnectionName;
			}
		}

		public ToolBarRendererAccountItem()
		{
			Application.Instance.PrivacySettings.ParametersChanged += OnPrivacySettingsChanged;
		}

		public override void Dispose()
		{
			Application.Instance.PrivacySettings.ParametersChanged -= OnPrivacySettingsChanged;

			base.Dispose();
		}

		protected override void MouseClickAction()
		{
			base.MouseClickAction();

			Action<Account> _callback = OnSelectAccount;
			// The plugin form is placed 8 px left of and 18 px below the item's top-left corner,
			// converted to screen coordinates by the parent toolbar.
			Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
			{
				Name = TradingPlatform.PresentationLayer.Plugins.Localization.AccountsList,
				Parameters = new PluginParameters()
					.Add(TradingPlatform.PresentationLayer.Plugins.Localization.FormPoint, parentToolbar.PointToScreen(ClientRectangle.X - 8, ClientRectangle.Y + 18))
					.Add(TradingPlatform.PresentationLayer.Plugins.Localization.ObjectFilter, DataObjectFilter)
					.Add(TradingPlatform.PresentationLayer.Plugins.Localization.SelectedAccount, SelectedAccount)
					.Add(TradingPlatform.PresentationLayer.Plugins.Localization.Callback, _callback)
			});
		}

		private void OnPrivacySettingsChanged()
		{
			parentToolbar?.BGisDirty();
		}


		private PluginDataObjectFilterHandler dataObjectFilter;
		private bool needSave;

		private void OnSelectAccount(Account account)
		{
			// The flag must be set before the assignment because the SelectedAccount setter reads
			// it.
			needSave = true;
			SelectedAccount = account;
		}
	}
}
