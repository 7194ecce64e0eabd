/*
 * Alert actions that report a message when an alert fires. MessageAction stores its text
 * HTML-encoded, logs it, and raises a platform alert with the symbol and connection names taken
 * from the firing object. ShowTextAlert is the hook MessengerMessageAction overrides to send the
 * text through a named messenger instead, falling back to the platform alert when that messenger
 * is missing. TelegramMessageAction only supplies the messenger name, action code and default
 * settings.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Net;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public class MessageAction : TableAlertAction
    {
        private string text = Strings.EmptyString;

        public MessageAction(AlertBase alert) : base(alert)
        { }

        #region Parameters

        [DisplayName("Text")]
        [Category("Parameters")]
        private string Text
        {
            get => this.text;
            // The stored text is HTML-encoded on every assignment, so "a<b" is kept as "a&lt;b".
            set => this.text = WebUtility.HtmlEncode(value);
        }

        #endregion

        protected override TableAlertActionCodes ActionCode
        {
            get => TableAlertActionCodes.MessageAction;
        }

        public override void Run(object obj)
        {
            try
            {
                var symbolName = string.Empty;
                var connectionName = string.Empty;
                // Names stay empty unless the firing object exposes a current symbol, so alerts on
                // other objects are raised without a symbol or connection.
                if (obj is ICurrentSymbol currentSymbol && currentSymbol.CurrentSymbol != null)
                {
                    symbolName = currentSymbol.CurrentSymbol.Name;
                    connectionName = currentSymbol.CurrentSymbol.Connection.Name;
                }

                // The getter returns the stored encoded form, so a message typed as "a<b" is
                // logged and shown as "a&lt;b".
                var text = this.Text;
                Core.Instance.Loggers.Log(text);
                ShowTextAlert(Alert.Name, text, symbolName, connectionName);
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        protected virtual void ShowTextAlert(string alertname, string alertText, string symbolName, string connectionName)
        {
            Core.Instance.Alert(alertText, symbolName, connectionName, null, alertname);
        }

        public override object Clone(AlertBase newAlert)
        {
            return new MessageAction(newAlert)
            {
                Enabled = this.Enabled,
                text = this.text
            };
        }

        #region SettingsSupport

        [Browsable(false)]
        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = base.Settings;
                // Decoded for the settings editor so the user sees the typed text rather than
                // entities.
                settings.Add(new SettingItemString(Strings.Message, WebUtility.HtmlDecode(this.text)));
                return settings;
            }
            set
            {
                base.Settings = value;

                var holder = new SettingsHolder(value);
                // Goes through the setter, so the text handed back decoded is stored encoded once.
                this.Text = holder[Strings.Message].Value.ToString();
            }
        }

        public static IList<SettingItem> DefaultSettings
        {
            get
            {
                IList<SettingItem> result = ActionBase.DefaultSettings;
                result.Add(new SettingItemInteger(Strings.ListType, (int)SettingItemListType.Message));
                result.Add(new SettingItemString(Strings.Message, string.Empty));
                return result;
            }
        }

        #endregion
    }

    public abstract class MessengerMessageAction : MessageAction
    {
        protected abstract string MessengerName { get; }

        public MessengerMessageAction(AlertBase alert) : base(alert)
        { }

        protected override void ShowTextAlert(string alertName, string alertText, string symbolName, string connectionName)
        {
            // A missing messenger is logged, and the message is shown as a platform alert titled
            // with the messenger name in place of the alert name.
            var messenger = Core.Instance.Messengers[this.MessengerName];
            if (messenger == null)
            {
                Core.Instance.Loggers.Log(Strings.ThereIsNoMessengerUserWillNotBeAbleToReceiveMessage + this.MessengerName + Strings.ExMarkWithWhitespace);
                base.ShowTextAlert(this.MessengerName, alertText, symbolName, connectionName);
                return;
            }
            // Only the text goes to the messenger, under the Strings.FromPlatform title; the alert
            // name, symbol and connection are not sent.
            messenger.SendMessage(new MessengerMessage
            {
                Title = Strings.FromPlatform,
                Text = alertText
            });
        }
    }

    public class TelegramMessageAction : MessengerMessageAction
    {
        protected override TableAlertActionCodes ActionCode =>
            TableAlertActionCodes.TelegramMessageAction;

        protected override string MessengerName
        {
            get => Strings.Telegram;
        }

        public TelegramMessageAction(AlertBase alert) : base(alert)
        { }

        #region SettingsSupport

        /// <summary>
        /// Hides the MessageAction defaults to register the ToTelegram list type with an empty
        /// message.
        /// </summary>
        public new static IList<SettingItem> DefaultSettings
        {
            get
            {
                IList<SettingItem> result = ActionBase.DefaultSettings;
                result.Add(new SettingItemInteger(Strings.ListType, (int)SettingItemListType.ToTelegram));
                result.Add(new SettingItemString(Strings.Message, string.Empty));
                return result;
            }
        }

        #endregion
    }
}
