/*
 * Drives one collapsible row of Fibonacci level settings in an HTML-bound view. The row owns child
 * controls for the level value, the enabled switch, the custom-style checkbox, line options,
 * caption font and color, a name label, a header toggle and a remove button, and each is addressed
 * by this row's element id plus a suffix. OnInitialize loads the child controls from the
 * FibonacciLevelOptions given to the constructor, OnPopulate populates them, and SubscribeEvents
 * and UnsubscribeEvents attach and detach the same set of handlers. Each handler writes the edited
 * value back into FibonacciLevel and then calls OnValueChanged(null) so the owner learns of the
 * change. Removal goes through a plugin opened by the remove button and ends in Remove, which
 * raises Removed and disposes the row.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.FibonacciLevels
{
	internal class FibonacciLevelViewController : TemplateViewController
	{
		/// <summary>
		/// Collapsed state is shown by adding or removing one class on this row's element. The
		/// setter pushes that change every time, even when the value is unchanged.
		/// </summary>
		public bool IsCollapsed
		{
			get
			{
				return this.isCollapsed;
			}
			set
			{
				this.isCollapsed = value;
				base.BindedObject.UpdateHtml(base.ElementId, this.isCollapsed ? HtmlAction.AddClass : HtmlAction.RemoveClass, j.ll.걮겸());
			}
		}

		/// <summary>
		/// The label shows the one-based position, so Index 0 displays as 1 and Index 4 as 5. Every
		/// set rewrites the label text.
		/// </summary>
		public int Index
		{
			get
			{
				return this.index;
			}
			set
			{
				this.index = value;
				this.nameLabel.Text = string.Format(loc._(j.ll.걮겴(), null, j.ll.걮겷()), (this.Index + 1).ToString());
			}
		}

		public event Action<FibonacciLevelViewController> Removed;

		public FibonacciLevelViewController(IHtmlBindable bindedObject, FibonacciLevelOptions fibonacciLevel, string parentId, string templateId = "level")
			: base(bindedObject, templateId, parentId)
		{
			this.FibonacciLevel = fibonacciLevel;
			// Child ids are this row's element id plus a suffix, so rows with different element
			// ids address separate HTML elements.
			this.levelNumeric = new NumericViewController(base.BindedObject, base.ElementId + j.ll.걮겄());
			this.removeButton = new ButtonViewController(base.BindedObject, base.ElementId + j.ll.겕게());
			this.useCustomCheckBox = new CheckBoxViewController(base.BindedObject, base.ElementId + j.ll.걬걚());
			this.enabledSwitcher = new CheckBoxViewController(base.BindedObject, base.ElementId + j.ll.걮걱());
			this.fontWithColor = new FontWithColorViewController(base.BindedObject, this.FibonacciLevel.CaptionFont, this.FibonacciLevel.CaptionFontColor, base.ElementId + j.ll.걮걙());
			// The line editor starts as enabled and without its own checkbox. OnLineOptionsUpdated
			// later copies back only style, width and color.
			this.lineOptionsController = new LineOptionsViewController(base.BindedObject, new LineOptions
			{
				Color = fibonacciLevel.Line.Color,
				LineStyle = fibonacciLevel.Line.Style,
				Width = fibonacciLevel.Line.Width,
				Enabled = true,
				WithCheckBox = false
			}, base.ElementId + j.ll.걮걙());
			this.nameLabel = new LabelViewController(base.BindedObject, base.ElementId + j.ll.걬겉());
			this.headerButton = new ButtonViewController(base.BindedObject, base.ElementId + j.ll.걮겘());
			// An empty handler is attached so that Remove can invoke Removed without a null check
			// when nobody has subscribed.
			this.Removed += delegate(FibonacciLevelViewController level)
			{
			};
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			this.levelNumeric.Initialize();
			// A decimal with scale 2 is 0.01, so each step moves the level by one hundredth,
			// matching the two decimal places shown.
			this.levelNumeric.Increment = new decimal(1, 0, 0, false, 2);
			this.levelNumeric.DecimalPlaces = 2;
			// The explicit double-to-decimal conversion throws OverflowException if Level is NaN,
			// infinite or beyond decimal's range.
			this.levelNumeric.Value = (decimal)this.FibonacciLevel.Level;
			this.removeButton.Initialize();
			this.useCustomCheckBox.Initialize();
			this.useCustomCheckBox.Checked = this.FibonacciLevel.UseCustom;
			this.enabledSwitcher.Initialize();
			this.enabledSwitcher.Checked = this.FibonacciLevel.IsEnabled;
			this.removeButton.Tooltip = loc._(j.ll.걮걟(), null, j.ll.걮겷());
			this.fontWithColor.Initialize();
			this.lineOptionsController.Initialize();
			this.lineOptionsController.Label = j.ll.걤걹();
			base.BindedObject.UpdateHtml(this.lineOptionsController.ID + j.ll.걮걘(), HtmlAction.RemoveClass, j.ll.걮겞());
			this.nameLabel.Initialize();
			this.headerButton.Initialize();
			// Rows start collapsed. This goes through the setter so the class is applied to the
			// element right away.
			this.IsCollapsed = true;
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			this.levelNumeric.Populate();
			this.removeButton.Populate();
			this.useCustomCheckBox.Populate();
			this.enabledSwitcher.Populate();
			this.lineOptionsController.Populate();
			this.lineOptionsController.ColorText = j.ll.걤걃();
			this.fontWithColor.Populate();
			// This call makes the line and font editors start enabled only when UseCustom is set,
			// and derived rows add their own rules through the virtual override.
			this.UpdateCustomControlsEnability();
			this.nameLabel.Populate();
			this.headerButton.Populate();
		}

		protected override void SubscribeEvents()
		{
			base.SubscribeEvents();
			this.levelNumeric.ValueChanged += this.OnLevelValueChanged;
			this.removeButton.Click += this.OnRemoveButtonClick;
			this.useCustomCheckBox.ValueChanged += this.OnUseCustomChanged;
			this.enabledSwitcher.ValueChanged += this.OnEnabledChanged;
			this.lineOptionsController.LineOptionsUpdated += this.OnLineOptionsUpdated;
			this.fontWithColor.ValueChanged += this.OnFontWithColorChanged;
			this.headerButton.Click += this.OnHeaderButtonClick;
		}

		protected override void UnsubscribeEvents()
		{
			base.UnsubscribeEvents();
			this.levelNumeric.ValueChanged -= this.OnLevelValueChanged;
			this.removeButton.Click -= this.OnRemoveButtonClick;
			this.useCustomCheckBox.ValueChanged -= this.OnUseCustomChanged;
			this.enabledSwitcher.ValueChanged -= this.OnEnabledChanged;
			this.lineOptionsController.LineOptionsUpdated -= this.OnLineOptionsUpdated;
			this.fontWithColor.ValueChanged -= this.OnFontWithColorChanged;
			this.headerButton.Click -= this.OnHeaderButtonClick;
		}

		public override void Dispose()
		{
			base.Dispose();
			this.levelNumeric.Dispose();
			this.removeButton.Dispose();
			this.useCustomCheckBox.Dispose();
			this.lineOptionsController.Dispose();
			this.fontWithColor.Dispose();
			this.nameLabel.Dispose();
			this.headerButton.Dispose();
		}

		private void OnLevelValueChanged(ViewController viewController)
		{
			this.FibonacciLevel.Level = (double)this.levelNumeric.Value;
			base.OnValueChanged(null);
		}

		private void OnRemoveButtonClick(object sender, EventArgs e)
		{
			// The opened plugin is placed relative to the remove button. With bounds at Left 100
			// and Top 200 it opens at (95, 160), 5 to the left and 40 above.
			Rectangle bounds = this.removeButton.Bounds;
			Point value = new Point(bounds.Left - 5, bounds.Top - 40);
			// Remove is handed to the plugin as an Action parameter rather than called here, so
			// the row is removed only if that plugin invokes it.
			Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
			{
				Name = j.ll.걮겡(),
				Parameters = new PluginParameters()
					.Add(j.ll.겵(), value)
					.Add(j.ll.겛(), loc._(j.ll.걮걸(), null, j.ll.걮겷()))
					.Add(j.ll.걼겓(), new Action(this.Remove))
			});
		}

		private void OnUseCustomChanged(ViewController viewController)
		{
			// Toggling UseCustom also re-evaluates which style editors are enabled before the
			// owner is notified.
			this.FibonacciLevel.UseCustom = this.useCustomCheckBox.Checked;
			this.UpdateCustomControlsEnability();
			base.OnValueChanged(null);
		}

		private void OnEnabledChanged(ViewController viewController)
		{
			this.FibonacciLevel.IsEnabled = this.enabledSwitcher.Checked;
			base.OnValueChanged(null);
		}

		private void OnLineOptionsUpdated(LineOptions lineOptions)
		{
			this.FibonacciLevel.Line.Style = lineOptions.LineStyle;
			this.FibonacciLevel.Line.Width = lineOptions.Width;
			this.FibonacciLevel.Line.Color = lineOptions.Color;
			base.OnValueChanged(null);
		}

		private void OnFontWithColorChanged(ViewController viewController)
		{
			this.FibonacciLevel.CaptionFont = this.fontWithColor.Font;
			this.FibonacciLevel.CaptionFontColor = this.fontWithColor.Color;
			base.OnValueChanged(null);
		}

		/// <summary>
		/// Line and font editors are editable only while UseCustom is checked. The override in
		/// IxvevioLevelViewController calls this first and then applies its extension rules.
		/// </summary>
		protected virtual void UpdateCustomControlsEnability()
		{
			this.lineOptionsController.Enabled = this.useCustomCheckBox.Checked;
			this.fontWithColor.Enabled = this.useCustomCheckBox.Checked;
		}

		private void OnHeaderButtonClick(object sender, EventArgs e)
		{
			this.IsCollapsed = !this.IsCollapsed;
		}

		private void Remove()
		{
			// The order matters. The element leaves the page first, subscribers then hear of it
			// while the row is still intact, and only after that are the row and its children
			// disposed. Dispose is virtual, so a derived row disposes its own children here too.
			base.BindedObject.UpdateHtml(base.ElementId, HtmlAction.RemoveElement, string.Empty);
			this.Removed(this);
			this.Dispose();
		}

		private const string LevelId = "level";

		private const string NumericId = "numeric";

		private const string RemoveId = "remove";

		private const string CheckboxId = "checkbox";

		private const string EnabledSwitcherId = "enabled_swither";

		private const string LineId = "line";

		protected const string BodyId = "body";

		private const string NameId = "name";

		private const string HeaderId = "header";

		private const string CloseId = "close";

		private readonly NumericViewController levelNumeric;

		private readonly ButtonViewController removeButton;

		private readonly CheckBoxViewController useCustomCheckBox;

		private readonly CheckBoxViewController enabledSwitcher;

		private readonly FontWithColorViewController fontWithColor;

		private readonly LineOptionsViewController lineOptionsController;

		private readonly LabelViewController nameLabel;

		private readonly ButtonViewController headerButton;

		public FibonacciLevelOptions FibonacciLevel;

		private bool isCollapsed;

		private int index;
	}
}
