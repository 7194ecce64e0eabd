/*
 * Holds the sound-playing alert action and the common base for table alert actions.
 * TableAlertAction stores each action's code in its settings, and CreateActionByCode turns a code
 * back into a concrete action bound to an alert. SoundAction keeps a sound file path in its
 * settings and, when run, sends a play-sound command to the application.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Xml.Serialization;

using TradingPlatform.BusinessLayer;

using System.ComponentModel;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Table;


namespace TradingPlatform.PresentationLayer.Renderers.Table
{
	public class SoundAction : TableAlertAction
    {
		/// <summary>
		/// Starts from a value in j.ll, which the Settings setter replaces on load.
		/// </summary>
		private string soundPath = j.ll.걁();

		public string SoundPath
		{
			get
			{
				return soundPath;
			}
			set
			{
				soundPath = value;
			}
		}
		protected override TableAlertActionCodes ActionCode => TableAlertActionCodes.SoundAction;
		public SoundAction(AlertBase alert)
			: base(alert)
		{
		}
		
		
        public override void Run(object obj)
		{
			// Any exception from building or sending the command is swallowed, so a failed
			// playback never reaches the caller.
			try
			{
				ApplicationCommandPlaySound applicationCommand = new ApplicationCommandPlaySound();
				applicationCommand.SoundPath = SoundPath;
				Application.Instance.SendCommand(applicationCommand);
			}
			catch
			{
			}
		}		

        /// <summary>
        /// A sound has nothing to reverse, so this step is empty.
        /// </summary>
        public override void AntiRun(object obj)
        {
		}		
		
		
		
		public override object Clone(AlertBase newAlert)
		{
			// Builds a fresh action for newAlert and copies Enabled and SoundPath onto it, instead
			// of using a copy constructor.
			return new SoundAction(newAlert)
			{
				Enabled = Enabled,
				SoundPath = SoundPath
			};
		}
        [Browsable(false)]
		public override IList<SettingItem> Settings
		{
			get
			{
				IList<SettingItem> settings = base.Settings;
				settings.Add(new SettingItemString(j.ll.걳걿(), SoundPath));
				return settings;
			}
			set
			{
				base.Settings = value;
				SettingsHolder settingsHolder = new SettingsHolder(value);
				// Read through the holder's indexer with no presence check. If the item is
				// missing, the base settings have already been applied.
				SoundPath = settingsHolder[j.ll.걳걿()].Value.ToString();
			}
		}

		
		public static IList<SettingItem> DefaultSettings
		{
			get
			{
				IList<SettingItem> defaultSettings = ActionBase.DefaultSettings;
				defaultSettings.Add(new SettingItemInteger(j.ll.겊(), 2, 0));
				// The default is a fixed file name under FilesHelper.SoundsFolder.
				defaultSettings.Add(new SettingItemString(j.ll.걳걿(), Path.Combine(FilesHelper.SoundsFolder, j.ll.걳걷()), 0));
				return defaultSettings;
			}
		}
	}

	/// <summary>
	/// Base for table actions. Every subclass reports a fixed code, and the Settings getter stores
	/// that code so AlertBase can recreate the same type on load.
	/// </summary>
	public abstract class TableAlertAction : ActionBase
	{
		protected abstract TableAlertActionCodes ActionCode { get; }

		public override IList<SettingItem> Settings
		{
			get
			{
				IList<SettingItem> settings = base.Settings;
				// Stored as an int. The setter only passes the items to the base and does not read
				// the code, which the concrete type already fixes.
				settings.Add(new SettingItemInteger(j.ll.겊(), (int)ActionCode));
				return settings;
			}
			set
			{
				base.Settings = value;
			}
		}

		protected TableAlertAction(AlertBase alert)
			: base(alert)
		{

		}
		public TableAlertAction(TableAlertAction origin, AlertBase alert)
			: base(origin, alert)
		{
		}

		/// <summary>
		/// Maps a code to a new action bound to alert. ColoringRow and ColoringCellAction both
		/// produce FillAction, and any code not listed throws.
		/// </summary>
		public static TableAlertAction CreateActionByCode(TableAlertActionCodes code, AlertBase alert)
		{
			TableAlertAction result = null;
			switch (code)
			{
				case TableAlertActionCodes.MessageAction:
					result = new MessageAction(alert);
					break;
				case TableAlertActionCodes.TelegramMessageAction:
					result = new TelegramMessageAction(alert);
					break;
				case TableAlertActionCodes.SoundAction:
					result = new SoundAction(alert);
					break;
				case TableAlertActionCodes.EmailAction:
					result = new EmailAction(alert);
					break;

				case TableAlertActionCodes.ColoringRow:
				case TableAlertActionCodes.ColoringCellAction:
					result = new FillAction(alert);
					break;
				case TableAlertActionCodes.HidingAction:
					result = new HidingAction(alert);
					break;
				case TableAlertActionCodes.PlaceOrderAction:
					result = new PlaceOrderRequestAction(alert);
					break;
				case TableAlertActionCodes.PlaceBuyMarkerOrder:
					result = new 걤.걤갽(alert);
					break;
				case TableAlertActionCodes.PlaceSellMarkerOrder:
					result = new PlaceSellOrderAction(alert);
					break;
				case TableAlertActionCodes.CancelOrderAction:
					result = new CancelOrderAction(alert);
					break;
				case TableAlertActionCodes.ClosePositionAction:
					result = new ClosePositionAction(alert);
					break;
				case TableAlertActionCodes.CloseNegativePositionsAction:
					result = new CloseNegativePositionsAction(alert);
					break;
				case TableAlertActionCodes.ClosePositivePositionsAction:
					result = new ClosePositivePositionAction(alert);
					break;
				case TableAlertActionCodes.CloseLongPositionsAction:
					result = new CloseLongPositionsAction(alert);
					break;
				case TableAlertActionCodes.CloseShortPositionsAction:
					result = new CloseShortPositionAction(alert);
					break;
				case TableAlertActionCodes.CancelAllOrdersAction:
					result = new CancelAllOrdersAction(alert);
					break;
                case TableAlertActionCodes.CloseAllPositions:
                    result = new CloseAllPositionsAction(alert);
                    break;
				case TableAlertActionCodes.ClosePositionBySymbol:
                    result = new ClosePositionBySymbolAction(alert);
					break;
				case TableAlertActionCodes.Flatten:
					result = new FlattenAction(alert);
					break;
				case TableAlertActionCodes.CancelBuyOrdersAction:
					result = new CancelBuyOrdersAction(alert);
					break;
				case TableAlertActionCodes.CancelSellOrdersAction:
					result = new CancelSellOrdersAction(alert);
					break;
				case TableAlertActionCodes.CancelLimitOrdersAction:
					result = new CancelLimitOrdersAction(alert);
					break;
				case TableAlertActionCodes.CancelStopOrdersAction:
					result = new CancelStopOrdersAction(alert);
					break;
				default:
					throw new Exception(j.ll.걺걡());
			}
			return result;
		}

        public override string ToString()
        {
            // Every action of one type shows the same text, the description of its code.
            return this.ActionCode.GetDescription();
        }
    }
}
