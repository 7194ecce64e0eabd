/*
 * Edits a Font setting through three children: a family combo box, an integer size spinner and a
 * checkbox-style bold toggle. OnInitialize fills the combo list, and OnPopulate copies the current
 * Font into the children. Any child change rebuilds the setting's value in ValueChanged(), which
 * stores null when the General entry is selected and a new Font otherwise. UpdateEnability keeps
 * size and style disabled while General is chosen, so the family combo drives the enabled state of
 * the other two children.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    class SettingItemFontViewController : TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewController
    {
        private TradingPlatform.PresentationLayer.Plugins.ViewControllers.ComboBoxViewController comboFamilyViewController;
        private TradingPlatform.PresentationLayer.Plugins.ViewControllers.NumericViewController numericSizeViewController;
        private TradingPlatform.PresentationLayer.Plugins.ViewControllers.ButtonViewController checkboxStyleViewController;
        private const string GeneralFontName = "General";
        public const string Checkbox = "Checkbox";

        /// <summary>
        /// The cast runs on every access, so reading this throws when the setting is of another
        /// type.
        /// </summary>
        private SettingItemFont SettingItemFont => (SettingItemFont)SettingItem;

        public SettingItemFontViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, "Setting.FontViewController.cshtml", parentId)
        {
            comboFamilyViewController = new TradingPlatform.PresentationLayer.Plugins.ViewControllers.ComboBoxViewController(bindedObject, ElementId + "__ComboFamily");
            numericSizeViewController = new TradingPlatform.PresentationLayer.Plugins.ViewControllers.NumericViewController(bindedObject, ElementId + "__NumericSize");
            checkboxStyleViewController = new TradingPlatform.PresentationLayer.Plugins.ViewControllers.ButtonViewController(bindedObject, ElementId + "__CheckboxStyle");
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            numericSizeViewController.Initialize();
            // Size ranges from 1 to 32 in whole steps, and the spinner starts at the minimum.
            numericSizeViewController.Minimum = 1;
            numericSizeViewController.Maximum = 32;
            numericSizeViewController.Increment = 1;
            numericSizeViewController.DecimalPlaces = 0;
            numericSizeViewController.Value = numericSizeViewController.Minimum;

            List<ComboItem> items = new List<ComboItem>();

            // With UseGeneral the list opens with a General entry that carries no Tag, and the
            // default size becomes 11.
            if (SettingItemFont.UseGeneral)
            {
                items.Add(new ComboItem("General", "General"));
                numericSizeViewController.Value = 11;
            }

            var families = new InstalledFontCollection().Families;

            if (SettingItem.Value is not null)
            {
                var settingFontFamily = ((Font)SettingItem.Value).FontFamily;

                // A saved family that is not among the installed ones is still listed, ahead of
                // the installed families, so the saved font can be selected.
                if (!families.Contains(((Font)SettingItem.Value).FontFamily))
                    items.Add(new ComboItem(settingFontFamily.Name, settingFontFamily.Name) { Tag = settingFontFamily });
            }
			
			// Each installed family carries its FontFamily in Tag, which ValueChanged() uses to
			// build the Font.
			foreach (var family in families)
                items.Add(new ComboItem(family.Name, family.Name) { Tag = family });

            comboFamilyViewController.Initialize();
            comboFamilyViewController.Items = items;

            checkboxStyleViewController.Initialize();
            checkboxStyleViewController.Behavior = ButtonViewControllerBehavior.Checkbox;
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            
            comboFamilyViewController.Populate();
            numericSizeViewController.Populate();
            checkboxStyleViewController.Populate();

            if (SettingItem.Value is Font font)
            {
                 // Items are matched by family name, and no match leaves the selection null. The
                 // cast truncates the size, so 10.5 shows as 10. The bold box is checked only when
                 // the style is exactly Bold, so Bold with Italic shows unchecked.
                 comboFamilyViewController.SelectedItem = comboFamilyViewController.Items.FirstOrDefault(item => item.Value.CompareTo(font.FontFamily.Name) == 0);
                 numericSizeViewController.Value = (int)font.Size;
                 checkboxStyleViewController.Checked = font.Style == FontStyle.Bold;
            }
            else
            {
                // With no Font value, the first item is General only if UseGeneral added it; size
                // and style are disabled either way.
                if (SettingItemFont.UseGeneral)
                    comboFamilyViewController.SelectedItem = comboFamilyViewController.Items.FirstOrDefault();
                
                numericSizeViewController.Enabled = false;
                checkboxStyleViewController.Enabled = false;
            }
        }

        protected override void UpdateEnability()
        {
            base.UpdateEnability();

            // The children are created in the constructor body, so this guard covers calls that
            // arrive before they exist.
            if (comboFamilyViewController is null || numericSizeViewController is null || checkboxStyleViewController is null)
                return;

            comboFamilyViewController.Enabled = Enabled;
            // Size and style follow Enabled but are turned off while the General entry is
            // selected; a null selection counts as not General.
            numericSizeViewController.Enabled = Enabled && comboFamilyViewController.SelectedItem?.Value.ToString() != "General";
            checkboxStyleViewController.Enabled = Enabled && comboFamilyViewController.SelectedItem?.Value.ToString() != "General";
        }

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();

            if (comboFamilyViewController is null || numericSizeViewController is null || checkboxStyleViewController is null)
                return;
            
            comboFamilyViewController.Visible = Visible;
            numericSizeViewController.Visible = Visible;
            checkboxStyleViewController.Visible = Visible;
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            comboFamilyViewController.ValueChanged += ValueChanged;
            numericSizeViewController.ValueChanged += SizeChanged;
            checkboxStyleViewController.Click += StyleCheckboxChanged;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            comboFamilyViewController.ValueChanged -= ValueChanged;
            numericSizeViewController.ValueChanged -= SizeChanged;
            checkboxStyleViewController.Click -= StyleCheckboxChanged;
        }

        private void ValueChanged(ViewController sender)
        {
            // The enabled state is refreshed before the value is rebuilt, so choosing General
            // disables size and style at once.
            UpdateEnability();

            ValueChanged();
        }

        private void SizeChanged(ViewController sender)
        {
            ValueChanged();
        }

        private void StyleCheckboxChanged(object sender, EventArgs e)
        {
            ValueChanged();
        }

        private void ValueChanged()
        {
            // Changes made while events are suspended are not written back to the setting.
            if (SuspendEventsEnabled)
                return;

            // General maps to a null value, which OnPopulate later shows as the General entry or
            // as no selection.
            if (comboFamilyViewController.SelectedItem.Value.ToString() == "General")
                SettingItem.Value = null;
            else
            {
                FontFamily fontFamily = (FontFamily)comboFamilyViewController.SelectedItem.Tag;
                float size = (float)numericSizeViewController.Value;
                FontStyle style = checkboxStyleViewController.Checked ? FontStyle.Bold : FontStyle.Regular;
                // The unit of the previous Font is kept; with no previous Font it falls back to
                // Point.
                GraphicsUnit unit = (SettingItem.Value as Font)?.Unit ?? GraphicsUnit.Point;

                SettingItem.Value = new Font(fontFamily, size, style, unit);
            }

            // Listeners are notified only after SettingItem.Value has been replaced.
            OnValueChanged(null);
        }

        public override void Dispose()
        {
            base.Dispose();
            
            comboFamilyViewController.Dispose();
            numericSizeViewController.Dispose();
            checkboxStyleViewController.Dispose();
        }
    }
}
