/*
 * Alert action that holds an e-mail recipient list, subject and message text, edited through three
 * grid-visible properties and persisted through Settings. Run splits the recipient string into
 * trimmed addresses, AntiRun does nothing, and Clone copies the three strings and the Enabled flag
 * onto an action bound to the new alert.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// Alert action holding e-mail parameters.
    /// </summary>
    public class EmailAction : TableAlertAction
    {
        #region Fields

        /// <summary>
        /// All three fields start from Strings.EmptyString and are read and written directly by the
        /// properties, Clone and Settings.
        /// </summary>
        private string settingNameText = Strings.EmptyString;
        private string settingNameSubject = Strings.EmptyString;
        private string settingNameEmail = Strings.EmptyString;

        #endregion

        public EmailAction(AlertBase alert) : base(alert)
        { }

        #region Parameters

        [DisplayName("Text")]
        [Category("Parameters")]
        public string Text
        {
            get => this.settingNameText;
            set => this.settingNameText = value;
        }

        [DisplayName("Subject")]
        [Category("Parameters")]
        public string Subject
        {
            get => this.settingNameSubject;
            set => this.settingNameSubject = value;
        }

        [DisplayName("Email address")]
        [Category("Parameters")]
        public string Email
        {
            get => this.settingNameEmail;
            set => this.settingNameEmail = value;
        }

        #endregion

        #region Overrides

        protected override TableAlertActionCodes ActionCode
        {
            get => TableAlertActionCodes.EmailAction;
        }

        public override void Run(object obj)
        {
            // Commas, semicolons and newlines all separate recipients and empty pieces are
            // dropped, so "a; b,\n" gives "a" and "b"; a piece made only of spaces survives the
            // split and trims to an empty string.
            var split = this.settingNameEmail.Split(new[] { ',', '\n', ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (var index = 0; index < split.Length; index++)
            {
                split[index] = split[index].Trim();
            }
        }

        public override void AntiRun(object obj)
        { }

        public override object Clone(AlertBase newAlert)
        {
            return new EmailAction(newAlert)
            {
                Enabled = this.Enabled,
                settingNameText = this.settingNameText,
                settingNameSubject = this.settingNameSubject,
                settingNameEmail = this.settingNameEmail
            };
        }

        #endregion

        #region SettingsSupport

        [Browsable(false)]
        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = base.Settings;
                settings.Add(new SettingItemString(Strings.EmailAddresses, this.settingNameEmail));
                settings.Add(new SettingItemString(Strings.EmailSubject, this.settingNameSubject));
                settings.Add(new SettingItemString(Strings.Message, this.settingNameText));
                return settings;
            }
            set
            {
                // The base items are applied first. The three strings are then read through the
                // holder's indexer with no presence check, so the incoming list is expected to
                // hold all three keys written by the getter.
                base.Settings = value;

                var holder = new SettingsHolder(value);
                this.settingNameEmail = holder[Strings.EmailAddresses].Value.ToString();
                this.settingNameSubject = holder[Strings.EmailSubject].Value.ToString();
                this.settingNameText = holder[Strings.Message].Value.ToString();
            }
        }

        #endregion
    }
}
