/*
 * Edits a font family, a whole-number pixel size and a color as one value for a parent row.
 * OnInitialize fills a drop-down with the installed font families, selects the one matching the
 * current Font, sets the size range and loads the color picker. Any change in the three child
 * controls runs OnValuesChanged, which rebuilds Font and Color from them and raises OnValueChanged
 * so the parent can read the new values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.FibonacciLevels
{
	internal class FontWithColorViewController : TemplateViewController
	{
		public Font Font
		{
			get
			{
				return this.font;
			}
			set
			{
				this.font = value;
			}
		}

		public Color Color
		{
			get
			{
				return this.color;
			}
			set
			{
				this.color = value;
			}
		}

		public FontWithColorViewController(IHtmlBindable bindedObject, Font font, Color color, string parentId = null)
			: base(bindedObject, j.ll.걮걜(), parentId)
		{
			this.fontComboBox = new DropDownViewController(base.BindedObject, base.ElementId + j.ll.걮걊());
			this.sizeNumeric = new NumericViewController(base.BindedObject, base.ElementId + j.ll.걮겄());
			this.colorPicker = new ColorPickerViewController(base.BindedObject, base.ElementId + j.ll.걬겮());
			this.Font = font;
			this.Color = color;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			this.fontComboBox.Initialize();
			// The list reflects the fonts installed when the control initializes. Each item
			// carries the family name as both text and value, with the FontFamily itself kept in
			// Tag.
			FontFamily[] families = new InstalledFontCollection().Families;
			List<ComboItem> list = new List<ComboItem>();
			foreach (FontFamily ff in families)
			{
				list.Add(new ComboItem(ff.Name, ff.Name)
				{
					Tag = ff
				});
			}
			this.fontComboBox.Items = list;
			// FirstOrDefault leaves the drop-down with no selection when no installed family
			// matches the current Font's family name.
			this.fontComboBox.SelectedItem = this.fontComboBox.Items.FirstOrDefault(new Func<ComboItem, bool>(this.IsCurrentFontFamily));
			this.sizeNumeric.Initialize();
			// Sizes are whole numbers from 1 to 32 in steps of 1.
			this.sizeNumeric.Minimum = decimal.One;
			this.sizeNumeric.Maximum = new decimal(32);
			this.sizeNumeric.Increment = decimal.One;
			this.sizeNumeric.DecimalPlaces = 0;
			this.sizeNumeric.Value = this.sizeNumeric.Minimum;
			// The cast truncates a fractional size, so a 10.75 font shows as 10. The Font itself
			// is rebuilt only later, when a child control changes.
			this.sizeNumeric.Value = (decimal)((int)this.Font.Size);
			this.colorPicker.Initialize();
			this.colorPicker.Color = this.Color;
		}

		protected override void OnPopulate()
		{
			base.OnPopulate();
			this.fontComboBox.Populate();
			this.sizeNumeric.Populate();
			this.colorPicker.Populate();
			this.colorPicker.Text = j.ll.걤걃();
		}

		protected override void SubscribeEvents()
		{
			base.SubscribeEvents();
			this.fontComboBox.ValueChanged += this.OnValuesChanged;
			this.sizeNumeric.ValueChanged += this.OnValuesChanged;
			this.colorPicker.ValueChanged += this.OnValuesChanged;
		}

		protected override void UnsubscribeEvents()
		{
			base.UnsubscribeEvents();
			this.fontComboBox.ValueChanged -= this.OnValuesChanged;
			this.sizeNumeric.ValueChanged -= this.OnValuesChanged;
			this.colorPicker.ValueChanged -= this.OnValuesChanged;
		}

		public override void Dispose()
		{
			base.Dispose();
			this.fontComboBox.Dispose();
			this.sizeNumeric.Dispose();
			this.colorPicker.Dispose();
		}

		protected override void UpdateEnability()
		{
			base.UpdateEnability();
			// All three children follow this control's Enabled, which the parent level row sets
			// from its UseCustom checkbox.
			this.fontComboBox.Enabled = this.Enabled;
			this.sizeNumeric.Enabled = this.Enabled;
			this.colorPicker.Enabled = this.Enabled;
		}

		/// <summary>
		/// Any change rebuilds the font in pixel units from the selected family and size. With no
		/// selection, the current family name is kept.
		/// </summary>
		private void OnValuesChanged(ViewController viewController)
		{
			string familyName = (this.fontComboBox.SelectedItem != null) ? this.fontComboBox.SelectedItem.Value.ToString() : this.Font.FontFamily.Name;
			this.Font = new Font(familyName, (float)this.sizeNumeric.Value, GraphicsUnit.Pixel);
			this.Color = this.colorPicker.Color;
			base.OnValueChanged(null);
		}

		/// <summary>
		/// This is the predicate given to FirstOrDefault in OnInitialize, so it is checked for each
		/// installed family in turn until one matches.
		/// </summary>
		private bool IsCurrentFontFamily(ComboItem item)
		{
			return item.Value.CompareTo(this.Font.FontFamily.Name) == 0;
		}

		private const string FontWithColorId = "fontWithColor";

		private const string ComboboxId = "combobox";

		private const string NumericId = "numeric";

		private const string ColorId = "color";

		private DropDownViewController fontComboBox;

		private NumericViewController sizeNumeric;

		private ColorPickerViewController colorPicker;

		private Font font;

		private Color color;
	}
}
