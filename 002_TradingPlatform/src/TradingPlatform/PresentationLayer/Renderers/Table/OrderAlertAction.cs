/*
 * Gives order-related alert actions a fire-once-or-repeat rule and optional trade confirmation.
 * Run updates Enabled, resolves a symbol from the triggering object through GetSymbol, and then
 * either hands Execute to a confirmation alert or calls it directly. Subclasses supply Execute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
	internal abstract class OrderAlertAction : TableAlertAction
	{
		public const string NeedRepeatSettingName = "NeedRepeat";

		private bool needRepeat;

		/// <summary>
		/// Set by the first Run, and only that first call can disable the action.
		/// </summary>
		private bool wasRun;

		[Browsable(false)]
		public override IList<SettingItem> Settings
		{
			get
			{
				IList<SettingItem> settings = base.Settings;
				settings.Add(new SettingItemBoolean(j.ll.걳걻(), NeedRepeat));
				return settings;
			}
			set
			{
				base.Settings = value;
				SettingItemBoolean settingItemBoolean = value.GetItemByName(j.ll.걳걻()) as SettingItemBoolean;
				if (settingItemBoolean != null)
				{
					NeedRepeat = (bool)settingItemBoolean;
				}
			}
		}


		internal bool NeedRepeat
		{
			get
			{
				return needRepeat;
			}
			set
			{
				needRepeat = value;
			}
		}

		public static IList<SettingItem> DefaultSettings
		{
			get
			{
				IList<SettingItem> defaultSettings = ActionBase.DefaultSettings;
				defaultSettings.Add(new SettingItemBoolean(j.ll.걳걻(), false));
				return defaultSettings;
			}
		}

		protected OrderAlertAction(AlertBase a)
			: base(a)
		{
		}

		/// <summary>
		/// NeedRepeat is copied but wasRun is not, so a clone behaves as if it had never run.
		/// </summary>
		protected OrderAlertAction(OrderAlertAction a, AlertBase b)
			: base(a, b)
		{
			NeedRepeat = a.NeedRepeat;
		}

		public override void Run(object obj)
		{
			// Without NeedRepeat, the first run disables the action, so it fires once.
			if (!NeedRepeat && !wasRun)
			{
				Enabled = false;
			}
			wasRun = true;
			Symbol symbol = GetSymbol(obj);
			if (Alert.NeedConfirmTrading)
			{
				// Execute is passed to the alert as a callback and not called here. Without
				// confirmation, it runs at once and the alert follows as a notice.
				Core.Instance.Alert(ActionCode.GetDescription() + j.ll.걳걓(), symbol?.Name, symbol?.Connection?.Name, new Action(() => Execute(symbol)));
				return;
			}
			Execute(symbol);
			Core.Instance.Alert(ActionCode.GetDescription() + j.ll.걳걓(), symbol?.Name, symbol?.Connection?.Name);
		}

		protected virtual Symbol GetSymbol(object obj)
		{
			// Returns null unless obj exposes a non-null current symbol, in which case Execute
			// receives null.
			ICurrentSymbol currentSymbol = obj as ICurrentSymbol;
			if (currentSymbol != null && currentSymbol.CurrentSymbol != null)
			{
				return currentSymbol.CurrentSymbol;
			}
			return null;
		}

		protected abstract void Execute(Symbol symbol);
	}

}
