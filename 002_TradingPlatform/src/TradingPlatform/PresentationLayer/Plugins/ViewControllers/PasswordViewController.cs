/*
 * Extends the text box controller into a password field with a save-password checkbox, an eye
 * toggle that switches the input between masked and plain text, and a recovery link. OnInitialize
 * must run before RecoverUrl, Localize, OnPopulate or Dispose are used, because it creates the
 * nested LinkViewController that those members dereference. Checkbox change events from the page
 * flow into SavePassword and ViewPassword, whose setters write the state back to the HTML.
 * SavePassword also raises SavePasswordChanged.
 */
using System;
using System.Diagnostics;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public sealed class PasswordViewController : TextBoxViewController, ILocalizable
    {
        #region Consts

        /// <summary>
        /// Values for the input's type attribute, chosen by ViewPassword: "text" shows the password
        /// and "password" masks it.
        /// </summary>
        private const string TEXT = "text";
        private const string PASSWORD = "password";
        /// <summary>
        /// Section name passed to every loc._ lookup in Localize.
        /// </summary>
        private string LocalizedSection => "LocalizedSection";

        #endregion

        #region Properties

        public bool SavePassword
        {
            get
            {
                return _savePassword;
            }
            set
            {
                // Returning early on an equal value keeps the checkbox's own change event, which
                // sets this property, from rewriting the checkbox or raising SavePasswordChanged a
                // second time.
                if (this._savePassword == value)
                    return;
                this._savePassword = value;
                this.BindedObject.UpdateHtml(this._saveSelector, HtmlAction.SetChecked, this._savePassword.ToString());
                this.SavePasswordChanged?.Invoke(this);
            }
        }

        public string RecoverUrl
        {
            get
            {
                return _recoverUrl;
            }
            set
            {
                _recoverUrl = value;
                // A null or empty URL hides the link. Any other value shows it.
                this._recoverViewController.Visible = !string.IsNullOrEmpty(this._recoverUrl);
            }
        }

        public bool ShowEyeIcon
        {
            get
            {
                // The backing field is nullable and reads as false while it is still null.
                return _showEyeIcon == true;
            }
            set
            {
                // While _showEyeIcon is null, this comparison is false for both true and false, so
                // the first assignment in OnInitialize always reaches the page.
                if (value == this._showEyeIcon)
                    return;
                this._showEyeIcon = value;
                this.BindedObject.UpdateHtml(this._eyeWrapperSelector, this._showEyeIcon == true ? HtmlAction.Show : HtmlAction.Hide, _Generated.cls.m_flexTransition_flexEl_flexElHide);
            }
        }

        public bool ViewPassword
        {
            get
            {
                return _viewPassword == true;
            }
            set
            {
                if (value == this._viewPassword)
                    return;
                this._viewPassword = value;
                this.BindedObject.UpdateHtml(this.ValueId, HtmlAction.SetAttributeType, this._viewPassword == true ? TEXT : PASSWORD);
            }
        }
        #endregion

        #region Variables

        private bool _savePassword;
        private string _recoverUrl;
        /// <summary>
        /// These two fields start as null. That makes the first assignment differ from the stored
        /// value, so it is always written to the HTML.
        /// </summary>
        private bool? _showEyeIcon;
        private bool? _viewPassword;
        private readonly string _saveSelector;
        private readonly string _savePasswordWrapperSelector;
        private readonly string _eyeTextSelector;
        private readonly string _eyeWrapperSelector;
        private LinkViewController _recoverViewController;
        #endregion

        #region Events

        public event ViewControllerValueChangedHandler SavePasswordChanged;
        #endregion

        public PasswordViewController(IHtmlBindable bindedObject, string elementId) :
            base(bindedObject, elementId, false)
        {
            this._saveSelector = this.ElementId + _Generated.__._psw._savePassword;
            this._savePasswordWrapperSelector = this.ElementId + _Generated.__._psw._savePasswordWrapper;
            this._eyeTextSelector = this.ElementId + _Generated.__._psw._eyeText;
            this._eyeWrapperSelector = this.ElementId + _Generated.__._psw._eyeWrapper;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Setting these here pushes the initial eye visibility and the masked input type into
            // the page.
            this.ShowEyeIcon = true;
            this.ViewPassword = false;
            this.BindedObject.UpdateHtml(this._savePasswordWrapperSelector, HtmlAction.SetAttributeFor, this._saveSelector);
            this.BindedObject.UpdateHtml(this._eyeWrapperSelector, HtmlAction.SetAttributeFor, this._eyeTextSelector);
            // The link's id is ElementId plus the recover-link suffix. The link stays hidden until
            // a non-empty RecoverUrl is assigned.
            this._recoverViewController = new LinkViewController(this.BindedObject, this.ElementId + _Generated.__._psw._recoverLink);
            this._recoverViewController.Initialize();
            this._recoverViewController.Visible = false;
            this._recoverViewController.Click += _recoverViewController_Click;
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            // The nested link is populated only after the base controller has populated.
            this._recoverViewController.Populate();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            this.BindedObject.AddEventHandler(this._saveSelector, HtmlEvent.Change, this._savePasswordCheckbox_Change, true);
            this.BindedObject.AddEventHandler(this._savePasswordWrapperSelector, HtmlEvent.MouseDown, this._savePasswordWrapper_Click, true);
            this.BindedObject.AddEventHandler(this._eyeTextSelector, HtmlEvent.Change, this._eyeCheckbox_Change, true);
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            this.BindedObject.RemoveEventHandler(this._saveSelector, HtmlEvent.Change, this._savePasswordCheckbox_Change);
            this.BindedObject.RemoveEventHandler(this._savePasswordWrapperSelector, HtmlEvent.MouseDown, this._savePasswordWrapper_Click);
            this.BindedObject.RemoveEventHandler(this._eyeTextSelector, HtmlEvent.Change, this._eyeCheckbox_Change);
        }

        protected override void UpdateEnability()
        {
            base.UpdateEnability();
            // SetDisabled needs the inverse of Enabled. This string is therefore "True" when the
            // controller is disabled.
            var enabled = (!this.Enabled).ToString();
            this.BindedObject.UpdateHtml(this._saveSelector, HtmlAction.SetDisabled, enabled);
            this.BindedObject.UpdateHtml(this._eyeTextSelector, HtmlAction.SetDisabled, enabled);
        }

        public override void Dispose()
        {
            // The Click handler is detached before the link is disposed, and both steps happen
            // before base.Dispose.
            this._recoverViewController.Click -= _recoverViewController_Click;
            this._recoverViewController.Dispose();
            base.Dispose();
        }

        public void Localize()
        {
            this.BindedObject.UpdateHtml(this._eyeWrapperSelector, HtmlAction.SetTooltip, loc._(loc.Wpf.Common.Password.Eye.Hint, null, this.LocalizedSection));
            this.BindedObject.UpdateHtml(this._savePasswordWrapperSelector, HtmlAction.SetTooltip, loc._(loc.Wpf.Common.Password.SavePassword.Hint, null, this.LocalizedSection));
            // Assigning Text goes through the link's setter, which writes the localized caption
            // into its HTML.
            this._recoverViewController.Text = loc._(loc.Wpf.Common.Password.ForgotPassword, null, this.LocalizedSection);
        }

        private void _recoverViewController_Click(object sender, EventArgs args)
        {
            // Clicks are ignored until a non-empty RecoverUrl has been set.
            if (string.IsNullOrEmpty(this.RecoverUrl))
                return;

            // With UseShellExecute set to true, the operating system opens the URL with its
            // default handler instead of treating it as an executable.
            var ps = new ProcessStartInfo
            {
                FileName = RecoverUrl,
                UseShellExecute = true
            };
            Process.Start(ps);
        }

        private void _savePasswordCheckbox_Change(string elementId, object args)
        {
            // Arguments that are not bool are ignored, so SavePassword keeps its current value.
            if (!(args is bool savePassword))
                return;
            this.SavePassword = savePassword;
        }

        private void _savePasswordWrapper_Click(string elementId, object args)
        {
        }

        private void _eyeCheckbox_Change(string elementId, object args)
        {
            // While the eye icon is hidden, checkbox changes leave ViewPassword unchanged.
            if (!this.ShowEyeIcon)
                return;
            if (!(args is bool viewPassword))
                return;
            this.ViewPassword = viewPassword;
        }
    }

    
}
