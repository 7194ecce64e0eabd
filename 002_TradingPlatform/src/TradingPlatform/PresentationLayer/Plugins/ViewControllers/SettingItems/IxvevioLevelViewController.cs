/*
 * Extends a Fibonacci level row with settings for the level's extension and base level. These are
 * show-extension and extension-line checkboxes, an extension value, extension and base-level
 * labels, a show-base-level checkbox, and border and back color pickers. Each override runs the
 * base step first and then applies the same step to the eight extra child controls, which keeps
 * initialization, population, event wiring and disposal paired. Each extra handler writes into the
 * level, cast to IxvevioFibonacciLevelOptions, and calls OnValueChanged(null). The show-extension
 * and show-base-level checkboxes also rerun the enablement rules that gate the other extension
 * controls.
 */
using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.FibonacciLevels;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItems
{
	internal class IxvevioLevelViewController : FibonacciLevelViewController
	{
		/// <summary>
		/// The cast throws if a level that is not a IxvevioFibonacciLevelOptions is handed to
		/// this controller, so every level given to it must be built as that type.
		/// </summary>
		private BusinessLayer.Utils.IxvevioFibonacciLevelOptions IxvevioLevel
		{
			get
			{
				return (BusinessLayer.Utils.IxvevioFibonacciLevelOptions)this.FibonacciLevel;
			}
		}

		/// <summary>
		/// A template id other than the base default is passed up, and each child id is this row's
		/// element id plus its own suffix.
		/// </summary>
		public IxvevioLevelViewController(IHtmlBindable bindedObject, BusinessLayer.Utils.FibonacciLevelOptions fibonacciLevel, string parentId)
			: base(bindedObject, fibonacciLevel, parentId, j.ll.걎겧())
		{
			this.extensionCheckBox = new CheckBoxViewController(base.BindedObject, base.ElementId + j.ll.걎겸());
			this.extensionLineCheckBox = new CheckBoxViewController(base.BindedObject, base.ElementId + j.ll.걎겴());
			this.extensionValueNumeric = new NumericViewController(base.BindedObject, base.ElementId + j.ll.걎겷());
			this.extensionLabelTextBox = new TextBoxViewController(base.BindedObject, base.ElementId + j.ll.걎겄(), false);
			this.baseLevelLabelTextBox = new TextBoxViewController(base.BindedObject, base.ElementId + j.ll.걎걱(), false);
			this.showBaseLevelCheckBox = new CheckBoxViewController(base.BindedObject, base.ElementId + j.ll.걎걙());
			this.extensionBorderColorPicker = new ColorPickerViewController(bindedObject, base.ElementId + j.ll.갾걸());
			this.extensionBackColorPicker = new ColorPickerViewController(bindedObject, base.ElementId + j.ll.갾걜());
		}

		protected override void OnInitialize()
		{
			// The base call runs first. It loads the shared level controls and collapses the row
			// before the extension controls below are loaded.
			base.OnInitialize();
			this.extensionCheckBox.Initialize();
			this.extensionCheckBox.Checked = IxvevioLevel.ShowExtension;
			this.extensionLineCheckBox.Initialize();
			this.extensionLineCheckBox.Checked = IxvevioLevel.ShowExtensionLine;
			this.extensionValueNumeric.Initialize();
			// The step is 0.01, the same as the base level numeric, with two decimals shown.
			this.extensionValueNumeric.Increment = new decimal(1, 0, 0, false, 2);
			this.extensionValueNumeric.DecimalPlaces = 2;
			this.extensionValueNumeric.Value = (decimal)IxvevioLevel.ExtensionLevel;
			this.extensionLabelTextBox.Initialize();
			this.extensionLabelTextBox.Text = IxvevioLevel.ExtensionLabel;
			this.baseLevelLabelTextBox.Initialize();
			this.baseLevelLabelTextBox.Text = IxvevioLevel.BaseLevelText;
			this.showBaseLevelCheckBox.Initialize();
			this.showBaseLevelCheckBox.Checked = IxvevioLevel.ShowBaseLevel;
			this.extensionBorderColorPicker.Initialize();
			this.extensionBorderColorPicker.Label = j.ll.겱겺();
			this.extensionBorderColorPicker.Color = IxvevioLevel.ExtensionBorderColor;
			this.extensionBackColorPicker.Initialize();
			this.extensionBackColorPicker.Label = j.ll.것();
			this.extensionBackColorPicker.Color = IxvevioLevel.ExtensionBackColor;
		}

		protected override void OnPopulate()
		{
			// base.OnPopulate calls the UpdateCustomControlsEnability override, so the extension
			// controls get their enabled state during that call, before they are populated below.
			base.OnPopulate();
			this.extensionCheckBox.Populate();
			this.extensionLineCheckBox.Populate();
			this.extensionValueNumeric.Populate();
			this.extensionLabelTextBox.Populate();
			this.baseLevelLabelTextBox.Populate();
			this.showBaseLevelCheckBox.Populate();
			this.extensionBorderColorPicker.Populate();
			this.extensionBackColorPicker.Populate();
		}

		protected override void SubscribeEvents()
		{
			base.SubscribeEvents();
			this.extensionCheckBox.ValueChanged += OnShowExtensionChanged;
			this.extensionLineCheckBox.ValueChanged += OnShowExtensionLineChanged;
			this.extensionValueNumeric.ValueChanged += OnExtensionLevelChanged;
			this.extensionLabelTextBox.ValueChanged += OnExtensionLabelChanged;
			this.baseLevelLabelTextBox.ValueChanged += OnBaseLevelTextChanged;
			this.showBaseLevelCheckBox.ValueChanged += OnShowBaseLevelChanged;
			this.extensionBorderColorPicker.ValueChanged += OnExtensionBorderColorChanged;
			this.extensionBackColorPicker.ValueChanged += OnExtensionBackColorChanged;
		}

		protected override void UnsubscribeEvents()
		{
			base.UnsubscribeEvents();
			this.extensionCheckBox.ValueChanged -= OnShowExtensionChanged;
			this.extensionLineCheckBox.ValueChanged -= OnShowExtensionLineChanged;
			this.extensionValueNumeric.ValueChanged -= OnExtensionLevelChanged;
			this.extensionLabelTextBox.ValueChanged -= OnExtensionLabelChanged;
			this.baseLevelLabelTextBox.ValueChanged -= OnBaseLevelTextChanged;
			this.showBaseLevelCheckBox.ValueChanged -= OnShowBaseLevelChanged;
			this.extensionBorderColorPicker.ValueChanged -= OnExtensionBorderColorChanged;
			this.extensionBackColorPicker.ValueChanged -= OnExtensionBackColorChanged;
		}

		public override void Dispose()
		{
			// Base disposal runs first. When the base Remove calls Dispose, this override is the
			// one that runs, so the extension controls are disposed along with the shared ones.
			base.Dispose();
			this.extensionCheckBox.Dispose();
			this.extensionLineCheckBox.Dispose();
			this.extensionValueNumeric.Dispose();
			this.extensionLabelTextBox.Dispose();
			this.baseLevelLabelTextBox.Dispose();
			this.showBaseLevelCheckBox.Dispose();
			this.extensionBorderColorPicker.Dispose();
			this.extensionBackColorPicker.Dispose();
		}

		/// <summary>
		/// Extension controls follow only the show-extension checkbox, not UseCustom, and the
		/// base-level label also needs show-base-level. For example, with the extension on and
		/// show-base-level off, every gated control except the base-level label box is enabled.
		/// With the extension off, all seven gated controls are disabled.
		/// </summary>
		protected override void UpdateCustomControlsEnability()
		{
			base.UpdateCustomControlsEnability();
			this.extensionValueNumeric.Enabled = this.extensionCheckBox.Checked;
			this.extensionLineCheckBox.Enabled = this.extensionCheckBox.Checked;
			this.extensionLabelTextBox.Enabled = this.extensionCheckBox.Checked;
			this.baseLevelLabelTextBox.Enabled = this.extensionCheckBox.Checked && this.showBaseLevelCheckBox.Checked;
			this.showBaseLevelCheckBox.Enabled = this.extensionCheckBox.Checked;
			this.extensionBorderColorPicker.Enabled = this.extensionCheckBox.Checked;
			this.extensionBackColorPicker.Enabled = this.extensionCheckBox.Checked;
		}

		/// <summary>
		/// The two color handlers store the picker's color straight into the level and notify the
		/// owner. Neither changes enablement.
		/// </summary>
		private void OnExtensionBackColorChanged(ViewController viewController)
		{
			this.IxvevioLevel.ExtensionBackColor = this.extensionBackColorPicker.Color;
			base.OnValueChanged(null);
		}

		private void OnExtensionBorderColorChanged(ViewController viewController)
		{
			this.IxvevioLevel.ExtensionBorderColor = this.extensionBorderColorPicker.Color;
			base.OnValueChanged(null);
		}

		private void OnShowBaseLevelChanged(ViewController viewController)
		{
			// Changing show-base-level reruns the enablement rules so the base-level label box
			// turns on or off with it.
			this.IxvevioLevel.ShowBaseLevel = this.showBaseLevelCheckBox.Checked;
			this.UpdateCustomControlsEnability();
			base.OnValueChanged(null);
		}

		private void OnExtensionLabelChanged(ViewController viewController)
		{
			this.IxvevioLevel.ExtensionLabel = this.extensionLabelTextBox.Text;
			base.OnValueChanged(null);
		}

		private void OnBaseLevelTextChanged(ViewController viewController)
		{
			this.IxvevioLevel.BaseLevelText = this.baseLevelLabelTextBox.Text;
			base.OnValueChanged(null);
		}

		private void OnExtensionLevelChanged(ViewController viewController)
		{
			this.IxvevioLevel.ExtensionLevel = (double)this.extensionValueNumeric.Value;
			base.OnValueChanged(null);
		}

		private void OnShowExtensionLineChanged(ViewController viewController)
		{
			this.IxvevioLevel.ShowExtensionLine = this.extensionLineCheckBox.Checked;
			base.OnValueChanged(null);
		}

		private void OnShowExtensionChanged(ViewController viewController)
		{
			// Turning the extension on or off re-gates the extension controls before the owner is
			// notified.
			this.IxvevioLevel.ShowExtension = this.extensionCheckBox.Checked;
			this.UpdateCustomControlsEnability();
			base.OnValueChanged(null);
		}

		private const string CheckboxExtensionId = "checkboxExtension";

		private const string CheckboxExtensionLineId = "checkboxExtensionLine";

		private const string NumericExtensionValueId = "numericExtensionValue";

		private const string ExtensionLabelId = "extensionLabel";

		private const string BaseLevelLabelId = "baseLevelLabel";

		private const string CheckboxShowBaseLevelId = "checkboxShowBaseLevel";

		private CheckBoxViewController extensionCheckBox;

		private CheckBoxViewController extensionLineCheckBox;

		private NumericViewController extensionValueNumeric;

		private TextBoxViewController extensionLabelTextBox;

		private TextBoxViewController baseLevelLabelTextBox;

		private CheckBoxViewController showBaseLevelCheckBox;

		private ColorPickerViewController extensionBorderColorPicker;

		private ColorPickerViewController extensionBackColorPicker;
	}
}
