/*
 * Binds setting items to HTML-backed view controllers, one class per editor kind: an alignment
 * chooser, a boolean checkbox, a cluster coloring level, a collapsible section and a color picker.
 * Each class derives from SettingItemViewController and creates its child controllers in the
 * constructor, with ids built from ElementId. It then initializes them in OnInitialize and fills
 * them from the setting in OnPopulate. In the editing classes, user input flows back through
 * handlers that write to the setting and then call OnValueChanged(null). Most classes hook child
 * events in SubscribeEvents, remove them in UnsubscribeEvents, and release children in Dispose.
 */
using CSharpAPI;
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using TradingPlatform.BusinessLayer;

	/// <summary>
	/// Shows three buttons tagged Center, Left and Right that act as a radio group, and stores the
	/// chosen NativeAlignment in SettingItem.Value.
	/// </summary>
	internal class SettingItemNativeAlignmentViewController : SettingItemViewController
	{
		/// <summary>
		/// Each button's Tag holds the NativeAlignment it selects; both the click handler and
		/// OnPopulate cast it back to read the value.
		/// </summary>
		private List<ButtonViewController> alignmentButtons;
		private LabelViewController label;
		public SettingItemNativeAlignmentViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
		:
			base(bindedObject, settingItem, j.ll.갾걙(), parentId)
		{
			alignmentButtons=new List<ButtonViewController> (){new ButtonViewController (bindedObject, ElementId + j.ll.갾겘()){Tag = NativeAlignment.Center}, new ButtonViewController (bindedObject, ElementId + j.ll.갾걟()){Tag = NativeAlignment.Left}, new ButtonViewController (bindedObject, ElementId + j.ll.갾걘()){Tag = NativeAlignment.Right}};
			// The label reuses ElementId itself, while each button gets its own id built from it.
			label=new LabelViewController (bindedObject, ElementId);
		}
		/// <summary>
		/// Keeps a single selection: the clicked button is checked first, then every other button
		/// in the list is unchecked. Only after that is the tagged alignment written to the setting
		/// and change listeners notified.
		/// </summary>
		private void OnAlignmentButtonClick(object sender, EventArgs e)
		{
			var clickedButton=(ButtonViewController)sender;
			clickedButton.Checked = true;
			foreach (var button in alignmentButtons)
			{
				if (button!=sender)
				{
					button.Checked = false;
				}
			}

			SettingItem.Value = (NativeAlignment)clickedButton.Tag;
			OnValueChanged(null);
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			label.Initialize();
			foreach (var button in alignmentButtons)
			{
				button.Initialize();
				// Click is wired here at initialization, not in SubscribeEvents, so it is attached
				// once per Initialize call.
				button.Click+=new EventHandler(this.OnAlignmentButtonClick);
			}
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			label.Text = SettingItem.Text;
			var alignment=(NativeAlignment)SettingItem.Value;
			// When the stored alignment equals the enum's default value, no button is pre-checked.
			// Otherwise the button whose Tag matches is checked; for example, a Value of
			// NativeAlignment.Right checks the third button.
			if (alignment!=default(NativeAlignment))
			{
				alignmentButtons.FirstOrDefault(button => (NativeAlignment)button.Tag == alignment).Checked = true;
			}
		}

		public override void Dispose()
		{
			foreach (var button in alignmentButtons)
			{
				button.Dispose();
			}

			base.Dispose();
		}

		/// <summary>
		/// Mirrors the controller's Enabled state onto every alignment button; the label is not
		/// touched.
		/// </summary>
		protected override void UpdateEnability()
		{
			foreach (var button in alignmentButtons)
			{
				button.Enabled = Enabled;
			}
		}
	}
}
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
	using TradingPlatform.BusinessLayer;

	/// <summary>
	/// Edits a bool setting through a single checkbox that shares this controller's ElementId; the
	/// caller chooses the template.
	/// </summary>
	internal class SettingItemCheckBoxViewController : SettingItemViewController
	{
		private CheckBoxViewController checkBox;
		public SettingItemCheckBoxViewController(IHtmlBindable bindedObject, SettingItem settingItem, string templateName, string parentId = null)
		:
			base(bindedObject, settingItem, templateName, parentId)
		{
			checkBox=new CheckBoxViewController(bindedObject, ElementId);
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			checkBox.Initialize();
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			checkBox.Populate();
			checkBox.Label = loc._(SettingItem.Text, (string)null, j.ll.갾겞());
			// SettingItem.Value is cast directly to bool, so the setting must hold a bool or the
			// cast throws.
			checkBox.Checked = (bool)SettingItem.Value;
		}

		protected override void SubscribeEvents()
		{
			base.SubscribeEvents();
			checkBox.ValueChanged+=new ViewControllerValueChangedHandler(this.OnCheckBoxValueChanged);
		}

		protected override void UnsubscribeEvents()
		{
			base.UnsubscribeEvents();
			checkBox.ValueChanged-=new ViewControllerValueChangedHandler(this.OnCheckBoxValueChanged);
		}

		/// <summary>
		/// Copies the checkbox state into the setting, then raises OnValueChanged so listeners see
		/// the new value.
		/// </summary>
		private void OnCheckBoxValueChanged(ViewController sender)
		{
			SettingItem.Value = checkBox.Checked;
			OnValueChanged(null);
		}

		protected override void UpdateEnability()
		{
			// The null check lets this run while checkBox is not yet assigned.
			if (checkBox != null)
			{
				checkBox.Enabled = Enabled;
			}
		}

		public override void Localize()
		{
			base.Localize();
			// Repeats the label lookup from OnPopulate so that a language change refreshes the
			// text.
			checkBox.Label = loc._(SettingItem.Text, (string)null, j.ll.갾겞());
		}

		public override void Dispose()
		{
			base.Dispose();
			checkBox.Dispose();
		}
	}
}
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
	using TradingPlatform.BusinessLayer;
	using TradingPlatform.BusinessLayer.Utils;
	using CSharpAPI;
	/// <summary>
	/// Edits one ClusterCustomColoringLevel through four controls: an enabled checkbox, a numeric
	/// threshold, and left and right color pickers.
	/// </summary>
	public class SettingItemClusterColoringLevelsViewController : SettingItemViewController
	{
		/// <summary>
		/// Working copy of the level. The constructor fills it from the setting's value with
		/// UpdateLevel, each handler mutates it, and ApplyLevel publishes a separate copy.
		/// </summary>
		private ClusterCustomColoringLevel level;
		private readonly SettingItemClusterColoringLevel coloringLevelSettingItem;
		private CheckBoxViewController enabledCheckBox;
		private NumericViewController valueNumeric;
		private ColorPickerViewController leftColorPicker;
		private ColorPickerViewController rightColorPicker;
		public SettingItemClusterColoringLevelsViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
		:
			base(bindedObject, settingItem, j.ll.갾겡(), parentId)
		{
			level=new ClusterCustomColoringLevel ();
			level.UpdateLevel(settingItem.Value as ClusterCustomColoringLevel);
			// The cast requires a SettingItemClusterColoringLevel. Its NumericPrecision,
			// Increment, Minimum, Maximum and WithRightColor configure the controls.
			coloringLevelSettingItem=(SettingItemClusterColoringLevel)SettingItem;
			enabledCheckBox=new CheckBoxViewController(bindedObject, ElementId+j.ll.걬걚());
			valueNumeric=new NumericViewController(bindedObject, ElementId+j.ll.걮겄());
			leftColorPicker=new ColorPickerViewController(bindedObject, ElementId+j.ll.갾걸());
			rightColorPicker=new ColorPickerViewController(bindedObject, ElementId+j.ll.갾걜());
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			enabledCheckBox?.Initialize();
			valueNumeric?.Initialize();
			leftColorPicker?.Initialize();
			rightColorPicker?.Initialize();
			// The right color picker is shown only when the setting asks for a second color.
			rightColorPicker.Visible = coloringLevelSettingItem.WithRightColor;
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			enabledCheckBox.Populate();
			enabledCheckBox.Checked = level.IsChecked;
			// All numeric settings are assigned before Populate is called. The level's double
			// Value is converted to decimal for the control.
			valueNumeric.DecimalPlaces = coloringLevelSettingItem.NumericPrecision;
			valueNumeric.Increment = coloringLevelSettingItem.Increment;
			valueNumeric.Value = (decimal)level.Value;
			valueNumeric.Minimum = coloringLevelSettingItem.Minimum;
			valueNumeric.Maximum = coloringLevelSettingItem.Maximum;
			valueNumeric.Populate();
			leftColorPicker.Populate();
			leftColorPicker.Color = level.LeftColor;
			rightColorPicker.Populate();
			rightColorPicker.Color = level.RightColor;
			this.UpdateControlsEnability();
		}

		public override void Localize()
		{
			base.Localize();
			// A picker's text is localized only when the level supplies a non-empty label;
			// otherwise it is left unchanged.
			if (!string.IsNullOrEmpty(level.LeftColorLabel))
			{
				leftColorPicker.Text = loc._(level.LeftColorLabel, (string)null, j.ll.갾걊());
			}

			if (!string.IsNullOrEmpty(level.RightColorLabel))
			{
				rightColorPicker.Text = loc._(level.RightColorLabel, (string)null, j.ll.갾걊());
			}
		}

		protected override void SubscribeEvents()
		{
			base.SubscribeEvents();
			enabledCheckBox.ValueChanged+=new ViewControllerValueChangedHandler(this.OnEnabledCheckBoxChanged);
			valueNumeric.ValueChanged+=new ViewControllerValueChangedHandler(this.OnValueNumericChanged);
			leftColorPicker.ValueChanged+=new ViewControllerValueChangedHandler(this.OnLeftColorChanged);
			rightColorPicker.ValueChanged+=new ViewControllerValueChangedHandler(this.OnRightColorChanged);
		}

		protected override void UnsubscribeEvents()
		{
			base.UnsubscribeEvents();
			enabledCheckBox.ValueChanged-=new ViewControllerValueChangedHandler(this.OnEnabledCheckBoxChanged);
			valueNumeric.ValueChanged-=new ViewControllerValueChangedHandler(this.OnValueNumericChanged);
			leftColorPicker.ValueChanged-=new ViewControllerValueChangedHandler(this.OnLeftColorChanged);
			rightColorPicker.ValueChanged-=new ViewControllerValueChangedHandler(this.OnRightColorChanged);
		}

		public override void Dispose()
		{
			enabledCheckBox?.Dispose();
			valueNumeric?.Dispose();
			leftColorPicker?.Dispose();
			rightColorPicker?.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// Each change handler follows the same pattern: copy one control's value into the working
		/// level, then publish it through ApplyLevel.
		/// </summary>
		private void OnRightColorChanged(ViewController sender)
		{
			if (level != null && rightColorPicker != null)
			{
				level.RightColor = rightColorPicker.Color;
				this.ApplyLevel();
			}
		}

		private void OnLeftColorChanged(ViewController sender)
		{
			if (level != null && leftColorPicker != null)
			{
				level.LeftColor = leftColorPicker.Color;
				this.ApplyLevel();
			}
		}

		private void OnValueNumericChanged(ViewController sender)
		{
			if (level != null && valueNumeric != null)
			{
				// The numeric control works in decimal while the level stores a double, so the
				// value is converted back here.
				level.Value = (double)valueNumeric.Value;
				this.ApplyLevel();
			}
		}

		private void OnEnabledCheckBoxChanged(ViewController sender)
		{
			if (level != null && enabledCheckBox != null)
			{
				level.IsChecked = enabledCheckBox.Checked;
				// Enable states are refreshed before publishing, so unchecking the level greys out
				// its value and colors at once.
				this.UpdateControlsEnability();
				this.ApplyLevel();
			}
		}

		/// <summary>
		/// Only the value and color controls follow IsChecked. The checkbox itself stays usable so
		/// that the level can be switched back on.
		/// </summary>
		private void UpdateControlsEnability()
		{
			leftColorPicker.Enabled = level.IsChecked;
			valueNumeric.Enabled = level.IsChecked;
			rightColorPicker.Enabled = level.IsChecked;
		}

		/// <summary>
		/// A fresh instance is assigned each time, so the object stored in the setting is not the
		/// working copy that later handlers keep mutating.
		/// </summary>
		private void ApplyLevel()
		{
			var newLevel=new ClusterCustomColoringLevel ();
			newLevel.UpdateLevel(level);
			SettingItem.Value = newLevel;
			OnValueChanged(null);
		}
	}
}
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
	using System;
	using TradingPlatform.BusinessLayer;
	using TradingPlatform.PresentationLayer.Plugins;
	/// <summary>
	/// Expandable section with open and collapse buttons and a header label. Opening toggles a CSS
	/// class on the section's element.
	/// </summary>
	internal class SettingItemCollapsibleViewController : SettingItemViewController
	{
		private const string OpenId = "open";
		private const string CollapseId = "collapse";
		private const string AddItemId = "addItem";
		private const string HeaderLabelId = "headerLabel";
		protected readonly ButtonViewController openButton;
		protected readonly ButtonViewController collapseButton;
		protected readonly LabelViewController headerLabel;
		/// <summary>
		/// Tracks whether the class is currently applied. It starts as false, so the first open
		/// click adds the class.
		/// </summary>
		protected bool isOpened;
		public SettingItemCollapsibleViewController(IHtmlBindable bindedObject, SettingItem settingItem, string templateName, string parentId = null)
		:
			base(bindedObject, settingItem, templateName, parentId)
		{
			openButton=new ButtonViewController (bindedObject, ElementId + j.ll.걬겴());
			collapseButton=new ButtonViewController (bindedObject, ElementId + j.ll.걬겸());
			headerLabel=new LabelViewController (bindedObject, ElementId + j.ll.걬걂());
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			openButton?.Initialize();
			collapseButton?.Initialize();
			headerLabel?.Initialize();
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			openButton?.Populate();
			collapseButton?.Populate();
			headerLabel?.Populate();
		}

		protected override void SubscribeEvents()
		{
			base.SubscribeEvents();
			openButton.Click+=new EventHandler(this.OnOpenButtonClick);
			collapseButton.Click+=new EventHandler(this.OnCollapseButtonClick);
		}

		protected override void UnsubscribeEvents()
		{
			base.UnsubscribeEvents();
			openButton.Click-=new EventHandler(this.OnOpenButtonClick);
			collapseButton.Click-=new EventHandler(this.OnCollapseButtonClick);
		}

		public override void Dispose()
		{
			base.Dispose();
			openButton?.Dispose();
			collapseButton?.Dispose();
			headerLabel?.Dispose();
		}

		/// <summary>
		/// Flips isOpened and adds the class when the section is now open, or removes it when it is
		/// now closed. For example, a closed section goes to open with AddClass, and a second click
		/// goes back with RemoveClass, so the open button acts as a toggle.
		/// </summary>
		protected virtual void OnOpenButtonClick(object sender, EventArgs e)
		{
			isOpened=!isOpened;
			BindedObject.UpdateHtml(ElementId, isOpened ? HtmlAction.AddClass : HtmlAction.RemoveClass, j.ll.걬겟());
		}

		/// <summary>
		/// Acts only when the section is open, and reuses the toggle so that the flag and the class
		/// stay in step; collapsing a closed section does nothing.
		/// </summary>
		protected virtual void OnCollapseButtonClick(object sender, EventArgs e)
		{
			if (isOpened)
			{
				OnOpenButtonClick(null, null);
			}
		}
	}
}
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
	using System.Drawing;
	using TradingPlatform.BusinessLayer;
	/// <summary>
	/// Edits a Color setting. An optional side checkbox is stored in colorSettingItem.Checked, and
	/// an optional allow-color checkbox can clear the color to Color.Empty.
	/// </summary>
	public class SettingItemColorViewController : SettingItemViewController
	{
		private CheckBoxViewController checkBox;
		private ColorPickerViewController colorPicker;
		private SettingItemColor colorSettingItem;
		private CheckBoxViewController allowColorCheckBox;
		/// <summary>
		/// Last non-empty color seen, restored when color is allowed again. Until one is seen it is
		/// default(Color), which equals Color.Empty.
		/// </summary>
		private Color lastColor;
		public SettingItemColorViewController(IHtmlBindable bindedObject, SettingItem settingItem)
		:
			base(bindedObject, settingItem, j.ll.갾결(), null)
		{
			checkBox=new CheckBoxViewController (BindedObject, ElementId+j.ll.걬걚());
			colorPicker=new ColorPickerViewController (bindedObject, ElementId);
			colorSettingItem=(SettingItemColor)settingItem;
			allowColorCheckBox=new CheckBoxViewController (bindedObject, ElementId+j.ll.갾겔());
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			checkBox.Initialize();
			checkBox.Label = string.Empty;
			colorPicker.Initialize();
			allowColorCheckBox.Initialize();
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			checkBox.Populate();
			colorPicker.Populate();
			colorPicker.Color = (Color)((SettingItem)colorSettingItem).Value;
			// An empty color is never remembered, so lastColor keeps the previous real color.
			if (!colorPicker.Color.IsEmpty)
			{
				lastColor = colorPicker.Color;
			}

			checkBox.Visible = colorSettingItem.WithCheckBox;
			checkBox.Checked = colorSettingItem.Checked;
			allowColorCheckBox.Visible = colorSettingItem.AllowDisableColor;
			// When disabling is allowed, the allow checkbox shows whether a color is set, and the
			// picker is enabled only then. For example, a Value of Color.Empty leaves the checkbox
			// unchecked and the picker disabled.
			if (colorSettingItem.AllowDisableColor)
			{
				allowColorCheckBox.Checked = !((Color)((SettingItem)colorSettingItem).Value).IsEmpty;
				colorPicker.Enabled = allowColorCheckBox.Checked;
			}

			// The visibility of a companion element, whose id is built from ElementId, and a class
			// on the picker both switch on AllowDisableColor.
			BindedObject.UpdateHtml(ElementId + j.ll.갾걏(), HtmlAction.SetVisible, colorSettingItem.AllowDisableColor ? j.ll.겨걟() : j.ll.겨겞());
			allowColorCheckBox.Populate();
			if (colorSettingItem.AllowDisableColor)
			{
				colorPicker.RemoveClass(j.ll.갾겆());
			}
			else
			{
				colorPicker.AddClass(j.ll.갾겆());
			}
		}

		protected override void SubscribeEvents()
		{
			base.SubscribeEvents();
			colorPicker.ValueChanged+=new ViewControllerValueChangedHandler(this.OnColorChanged);
			checkBox.ValueChanged+=new ViewControllerValueChangedHandler(this.OnCheckBoxValueChanged);
			allowColorCheckBox.ValueChanged+=new ViewControllerValueChangedHandler(this.OnAllowColorCheckBoxChanged);
		}

		/// <summary>
		/// The side checkbox writes Checked rather than Value. The picker's enabled state follows
		/// it only when WithCheckBox is set.
		/// </summary>
		private void OnCheckBoxValueChanged(ViewController sender)
		{
			colorSettingItem.Checked = checkBox.Checked;
			if (colorSettingItem.WithCheckBox)
			{
				colorPicker.Enabled = colorSettingItem.Checked;
			}

			OnValueChanged(null);
		}

		protected override void UnsubscribeEvents()
		{
			base.UnsubscribeEvents();
			colorPicker.ValueChanged-=new ViewControllerValueChangedHandler(this.OnColorChanged);
			checkBox.ValueChanged-=new ViewControllerValueChangedHandler(this.OnCheckBoxValueChanged);
			allowColorCheckBox.ValueChanged-=new ViewControllerValueChangedHandler(this.OnAllowColorCheckBoxChanged);
		}

		protected override void UpdateEnability()
		{
			// After the base logic runs, the picker is set to the controller's overall Enabled
			// state.
			base.UpdateEnability();
			if (colorPicker != null)
			{
				colorPicker.Enabled = Enabled;
			}
		}

		public override void Localize()
		{
			base.Localize();
			colorPicker.Label = loc._(((SettingItem)colorSettingItem).Text, (string)null, j.ll.갾겻());
			colorPicker.Text = loc._(colorSettingItem.ColorText, (string)null, j.ll.갾겻());
		}

		public override void Dispose()
		{
			base.Dispose();
			colorPicker.Dispose();
			colorSettingItem = null;
		}

		/// <summary>
		/// The color is stored and listeners are notified first. lastColor is updated only while
		/// the picker is enabled, so an Empty written during a disabled state does not replace the
		/// remembered color.
		/// </summary>
		private void OnColorChanged(ViewController sender)
		{
			((SettingItem)colorSettingItem).Value = colorPicker.Color;
			OnValueChanged(null);
			if (colorPicker.Enabled)
			{
				lastColor = colorPicker.Color;
			}
		}

		/// <summary>
		/// Checking the box restores lastColor and enables the picker; unchecking disables the
		/// picker and clears it to Color.Empty. Either way, the picker's resulting color is stored
		/// explicitly and listeners are notified. For example, with lastColor Red, unchecking
		/// stores Empty and re-checking stores Red.
		/// </summary>
		private void OnAllowColorCheckBoxChanged(ViewController sender)
		{
			if (allowColorCheckBox.Checked)
			{
				colorPicker.Color = lastColor;
				colorPicker.Enabled = true;
			}
			else
			{
				colorPicker.Enabled = false;
				colorPicker.Color = Color.Empty;
			}

			SettingItem.Value = colorPicker.Color;
			OnValueChanged(null);
		}
	}
}
