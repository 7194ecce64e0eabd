/*
 * Setting-item editors for a pair of colours, a password and a period. Each wraps one or more
 * child view controllers: the constructor creates them with ids derived from ElementId, and
 * OnInitialize and OnPopulate pass those steps down. SubscribeEvents and UnsubscribeEvents attach
 * and detach the change handlers, and each handler writes into the setting or its value object
 * before calling OnValueChanged. The pair-colour editor also lets each colour be switched off by
 * storing Color.Empty, and it remembers the last picked colour so it can be restored. The period
 * editor gets its value through data bindings set up in BindContext rather than through its
 * handler.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins___ClassBuilder
{
    using System.Drawing;
    namespace Itemcontrols
    {
        /// <summary>
        /// Edits a PairColor value with two pickers, an optional overall check box and optional
        /// per-colour enable boxes. _pairColor is the object read from SettingItem.Value; it is
        /// changed in place and assigned back on every edit.
        /// </summary>
        class SettingItemPairColorViewController : SettingItemViewController
        {
            private PairColor _pairColor;
            private SettingItemPairColor _settingItemPairColor;
            private CheckBoxViewController _checkBox;
            private ColorPickerViewController _colorPicker1;
            private ColorPickerViewController _colorPicker2;
            private CheckBoxViewController _colorEnabled1;
            private CheckBoxViewController _colorEnabled2;
            /// <summary>
            /// Last colour picked while the picker was enabled, restored when its per-colour check
            /// box is ticked again. Until a colour is picked it holds the stored colour.
            /// </summary>
            private Color _lastColor1;
            private Color _lastColor2;

            public SettingItemPairColorViewController(IHtmlBindable bindedObject, SettingItem settingItem, string containerId = null) : base(bindedObject, settingItem, Resources.SettingItemPairColorTemplate, containerId)
            {
                _pairColor = (PairColor)SettingItem.Value;
                _settingItemPairColor = (SettingItemPairColor)SettingItem;
                _lastColor1 = _pairColor.Color1;
                _lastColor2 = _pairColor.Color2;

                _checkBox = new CheckBoxViewController(bindedObject, ElementId + Resources.SIPCCheckBox);
                _colorPicker1 = new ColorPickerViewController(bindedObject, ElementId + Resources.SIPCColorPicker1);
                _colorPicker2 = new ColorPickerViewController(bindedObject, ElementId + Resources.SIPCColorPicker2);

                _colorEnabled1 = new CheckBoxViewController(bindedObject, ElementId + Resources.SIPCEnableColor1);
                _colorEnabled2 = new CheckBoxViewController(bindedObject, ElementId + Resources.SIPCEnableColor2);
            }

            protected override void OnInitialize()
            {
                base.OnInitialize();

                _checkBox.Initialize();
                _checkBox.Label = string.Empty;
                _colorPicker1.Initialize();
                _colorPicker2.Initialize();
                _colorEnabled1.Initialize();
                _colorEnabled2.Initialize();
            }

            protected override void OnPopulate()
            {
                base.OnPopulate();

                _colorPicker1.Populate();
                _colorPicker2.Populate();

                // The pickers get their colours after they are populated. The per-colour enable
                // state below then decides whether each picker is enabled.
                _colorPicker1.Color = _pairColor.Color1;
                _colorPicker2.Color = _pairColor.Color2;

                // The overall check box is always populated, and its visibility follows
                // WithCheckBox.
                _checkBox.Visible = _settingItemPairColor.WithCheckBox;
                _checkBox.Checked = _settingItemPairColor.Checked;
                _checkBox.Populate();

                _colorEnabled1.Visible = _settingItemPairColor.AllowDisableColor1;
                // An empty stored colour means the colour is switched off; for example, Color1 =
                // Color.Empty leaves the enable box unchecked and the picker disabled. Without
                // AllowDisableColor1, the box's checked state and the picker's enabled state are
                // not touched here.
                if (_settingItemPairColor.AllowDisableColor1)
                {
                    _colorEnabled1.Checked = !_pairColor.Color1.IsEmpty;
                    _colorPicker1.Enabled = _colorEnabled1.Checked;
                }
                // The container around the enable box is shown or hidden in the HTML, as well as
                // the box itself.
                BindedObject.UpdateHtml(ElementId + Resources.SIPCEnabledContainer1, HtmlAction.SetVisible, _settingItemPairColor.AllowDisableColor1 ? Resources.Visible : Resources.Hidden);
                _colorEnabled1.Populate();

                // When the first colour cannot be disabled, its picker gets the full-width class.
                // When it can be disabled, the class is removed again.
                if (_settingItemPairColor.AllowDisableColor1)
                    _colorPicker1.RemoveClass(Resources.SIPCColorPickerFullWidthClass);
                else
                    _colorPicker1.AddClass(Resources.SIPCColorPickerFullWidthClass);

                // Unlike the first picker, the second gets no width class.
                _colorEnabled2.Visible = _settingItemPairColor.AllowDisableColor2;
                if (_settingItemPairColor.AllowDisableColor2)
                {
                    _colorEnabled2.Checked = !_pairColor.Color2.IsEmpty;
                    _colorPicker2.Enabled = _colorEnabled2.Checked;
                }
                BindedObject.UpdateHtml(ElementId + Resources.SIPCEnabledContainer2, HtmlAction.SetVisible, _settingItemPairColor.AllowDisableColor2 ? Resources.Visible : Resources.Hidden);
                _colorEnabled2.Populate();
            }

            protected override void SubscribeEvents()
            {
                base.SubscribeEvents();

                _colorPicker1.ValueChanged += OnColor1Changed;
                _colorPicker2.ValueChanged += OnColor2Changed;
                _checkBox.ValueChanged += OnCheckBoxChanged;
                _colorEnabled1.ValueChanged += ColorEnabled1_ValueChanged;
                _colorEnabled2.ValueChanged += ColorEnabled2_ValueChanged;
            }

            protected override void UnsubscribeEvents()
            {
                base.UnsubscribeEvents();

                _colorPicker1.ValueChanged -= OnColor1Changed;
                _colorPicker2.ValueChanged -= OnColor2Changed;
                _checkBox.ValueChanged -= OnCheckBoxChanged;
                _colorEnabled1.ValueChanged -= ColorEnabled1_ValueChanged;
                _colorEnabled2.ValueChanged -= ColorEnabled2_ValueChanged;
            }

            public override void Localize()
            {
                base.Localize();
                // The setting's text goes on the first picker's label. Each picker's own text
                // comes from the PairColor's Text1 and Text2.
                _colorPicker1.Label = loc._(SettingItem.Text, null, Resources.General);
                _colorPicker1.Text = loc._(_pairColor.Text1, null, Resources.General);
                _colorPicker2.Text = loc._(_pairColor.Text2, null, Resources.General);
            }

            /// <summary>
            /// Stores the picked colour before raising the change. The last colour is only
            /// remembered while the picker is enabled, so a colour set on a disabled picker does
            /// not replace it.
            /// </summary>
            private void OnColor1Changed(ViewController sender)
            {
                _pairColor.Color1 = _colorPicker1.Color;
                this.SettingItem.Value = _pairColor;
                OnValueChanged();
                if (_colorPicker1.Enabled)
                    _lastColor1 = _colorPicker1.Color;

            }

            private void OnColor2Changed(ViewController sender)
            {
                _pairColor.Color2 = _colorPicker2.Color;
                this.SettingItem.Value = _pairColor;
                OnValueChanged();
                if (_colorPicker2.Enabled)
                    _lastColor2 = _colorPicker2.Color;
            }

            /// <summary>
            /// The check state is always saved, but it drives the pickers' enabled state only when
            /// the setting has a check box.
            /// </summary>
            private void OnCheckBoxChanged(ViewController sender)
            {
                _settingItemPairColor.Checked = _checkBox.Checked;
                
                if (_settingItemPairColor.WithCheckBox)
                {
                    _colorPicker1.Enabled = _settingItemPairColor.Checked;
                    _colorPicker2.Enabled = _settingItemPairColor.Checked;
                }
                OnValueChanged();
            }

            /// <summary>
            /// Sets both pickers from Enabled alone, without looking at any of the check boxes.
            /// </summary>
            protected override void UpdateEnability()
            {
                _colorPicker1.Enabled = Enabled;
                _colorPicker2.Enabled = Enabled;
            }

            protected override void UpdateVisibility()
            {
                BindedObject.UpdateHtml(ElementId, Visible ? HtmlAction.SetVisible : HtmlAction.SetHidden, Resources.SettingItemVisibility);
            }

            /// <summary>
            /// Checking restores the remembered colour to the picker before enabling it. Unchecking
            /// disables the picker first and then clears it, so if clearing raises ValueChanged,
            /// OnColor1Changed sees a disabled picker and keeps _lastColor1. The stored colour is
            /// set to Color.Empty directly.
            /// </summary>
            private void ColorEnabled1_ValueChanged(ViewController sender)
            {
                if (_colorEnabled1.Checked)
                {
                    _colorPicker1.Color = _lastColor1;
                    _colorPicker1.Enabled = true;
                }
                else
                {
                    _colorPicker1.Enabled = false;
                    _colorPicker1.Color = Color.Empty;
                    _pairColor.Color1 = Color.Empty;
                }

                SettingItem.Value = _pairColor;
                OnValueChanged();
            }

            /// <summary>
            /// Same steps as ColorEnabled1_ValueChanged, applied to the second colour.
            /// </summary>
            private void ColorEnabled2_ValueChanged(ViewController sender)
            {
                if (_colorEnabled2.Checked)
                {
                    _colorPicker2.Color = _lastColor2;
                    _colorPicker2.Enabled = true;
                }
                else
                {
                    _colorPicker2.Enabled = false;
                    _colorPicker2.Color = Color.Empty;
                    _pairColor.Color2 = Color.Empty;
                }

                SettingItem.Value = _pairColor;
                OnValueChanged();
            }
        }
        /// <summary>
        /// Edits a PasswordHolder held in the setting's value. The child password control uses this
        /// controller's own ElementId.
        /// </summary>
        class SettingItemPasswordViewController : SettingItemViewController
        {
            private SettingItemPassword _settingItemPassword;
            private PasswordViewController _passwordViewController;

            public SettingItemPasswordViewController(IHtmlBindable bindedObject, SettingItem settingItem, string containerId = null) : base(bindedObject, settingItem, Resources.SettingItemPasswordTemplate, containerId)
            {
                // The as cast leaves the field null when the setting is not a SettingItemPassword.
                _settingItemPassword = SettingItem as SettingItemPassword;
                _passwordViewController = new PasswordViewController(bindedObject, this.ElementId);
            }

            protected override void OnInitialize()
            {
                base.OnInitialize();
                _passwordViewController.Initialize();
            }

            protected override void OnPopulate()
            {
                base.OnPopulate();
                _passwordViewController.Populate();

                _passwordViewController.Label = loc._(this.SettingItem.Text, null, Resources.General);
                // If the value is not a PasswordHolder, only the label is set and the other fields
                // stay as the control left them.
                PasswordHolder holder = _settingItemPassword.Value as PasswordHolder;

                if (holder == null)
                    return;

                _passwordViewController.Text = holder.Password;
                _passwordViewController.SavePassword = holder.SavePassword;
                _passwordViewController.RecoverUrl = holder.RecoverUrl;
            }

            /// <summary>
            /// Writes the entered text into the holder object held by the setting and raises the
            /// change. SettingItem.Value itself is not reassigned.
            /// </summary>
            private void OnPasswordChanged(ViewController sender)
            {
                ((PasswordHolder)_settingItemPassword.Value).Password = _passwordViewController.Text;
                OnValueChanged();
            }

            /// <summary>
            /// Same pattern as OnPasswordChanged, for the save-password flag.
            /// </summary>
            private void OnSavePasswordChanged(ViewController sender)
            {
                ((PasswordHolder)_settingItemPassword.Value).SavePassword = _passwordViewController.SavePassword;
                OnValueChanged();
            }

            protected override void UpdateEnability()
            {
                if (_passwordViewController != null)
                    _passwordViewController.Enabled = Enabled;
            }

            protected override void SubscribeEvents()
            {
                base.SubscribeEvents();
                _passwordViewController.ValueChanged += OnPasswordChanged;
                _passwordViewController.SavePasswordChanged += OnSavePasswordChanged;
            }

            protected override void UnsubscribeEvents()
            {
                base.UnsubscribeEvents();
                _passwordViewController.ValueChanged -= OnPasswordChanged;
                _passwordViewController.SavePasswordChanged -= OnSavePasswordChanged;
            }

            public override void Localize()
            {
                base.Localize();
                _passwordViewController.Localize();
                // The label is set again after the child's own Localize, so it ends up showing the
                // localized setting text.
                _passwordViewController.Label = loc._(this.SettingItem.Text, null, Resources.General);
            }

            public override void Dispose()
            {
                base.Dispose();
                _settingItemPassword = null;
                _passwordViewController.Dispose();
            }
        }
        /// <summary>
        /// Edits a SettingItemPeriod through a PeriodViewController that shares this controller's
        /// ElementId.
        /// </summary>
        class SettingItemPeriodViewController : SettingItemViewController
        {
            private SettingItemPeriod _period;
            private readonly PeriodViewController _periodViewController;

            public SettingItemPeriodViewController(IHtmlBindable bindedObject, SettingItem settingItem, string containerId = null)
                : base(bindedObject, settingItem, Resources.SettingItem, containerId)
            {
                _period = settingItem as SettingItemPeriod;
                // ExcludedPeriods is passed only when the setting is a SettingItemPeriod;
                // otherwise the control gets null.
                _periodViewController = new PeriodViewController(bindedObject, ElementId, _period?.ExcludedPeriods);
            }

            protected override void BindContext()
            {
                base.BindContext();
                // Makes two bindings. The display name, read-only and passed through the
                // localizing converter, becomes the label binding. The control is also bound under
                // the SettingItem name with edit permission. ApplyValue is called on each binding
                // as it is made.
                this.LabelBinding = this.Bind(_periodViewController, DataObjectBinding.DisplayName, ViewControllerPermissions.Read)
                    .WithConvertor(new StringToLocalizedStringConverter())
                    .ApplyValue();
                this.Bind(_periodViewController, Resources.SettingItem, GridColumnPermissions.Edit).ApplyValue();
            }

            protected override void OnInitialize()
            {
                base.OnInitialize();
                _periodViewController.Initialize();
            }

            protected override void OnPopulate()
            {
                base.OnPopulate();
                _periodViewController.Populate();
            }

            protected override void SubscribeEvents()
            {
                base.SubscribeEvents();
                _periodViewController.ValueChanged += OnPeriodChanged;
            }

            protected override void UnsubscribeEvents()
            {
                base.UnsubscribeEvents();
                _periodViewController.ValueChanged -= OnPeriodChanged;
            }

            /// <summary>
            /// Only raises the change. No value is copied here; the setting is connected to the
            /// control solely through the bindings made in BindContext.
            /// </summary>
            private void OnPeriodChanged(ViewController sender)
            {
                this.OnValueChanged();
            }

            public override void Dispose()
            {
                base.Dispose();
                _period = null;
                _periodViewController?.Dispose();
            }
        }
    }
}
