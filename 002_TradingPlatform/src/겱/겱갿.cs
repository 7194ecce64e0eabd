/*
 * Changes a volumes-chart column so that each row shows the level2 item's Imbalance rounded to two
 * decimals, on a fixed 0 to 100 scale. The total shows the ask share of combined ask and bid
 * totals as a percentage. When highlighting is on, rows whose value reaches FilterValue are
 * painted with separate filter brushes. The settings add a colour pair with a checkbox that
 * switches highlighting on or off, and a threshold item whose enabled state follows that checkbox
 * through OnFilterRelationChanged.
 */
namespace 겱
{
	using System.Collections.Generic;
	using System.Drawing;
	using TradingPlatform.BusinessLayer;
	using TradingPlatform.PresentationLayer.Plugins;
	using TradingPlatform.PresentationLayer.Renderers;
	using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

	internal class 겱갿 : TradingPlatform.PresentationLayer.Renderers.LadderView.Presentation.Level2.Columns.VolumesChartColumnView
	{
		private Color filterHistogramBackColor;
		private Brush filterHistogramBackBrush;
		private Color filterTextColor;
		private Brush filterTextBrush;
		private bool useFilter;
		private double filterValue;
		private readonly DOMDataModelBase model;

		/// <summary>
		/// Gets the column id.
		/// </summary>
		/// <value>The column id.</value>
		public override string ColumnId => j.ll.걉걺();

		/// <summary>
		/// The background color of highlighting histogram.
		/// </summary>
		internal Color FilterHistogramBackColor
		{
			get => this.filterHistogramBackColor;
			// Setting the colour also rebuilds the brush, and GetBrushes uses that brush.
			private set
			{
				this.filterHistogramBackColor = value;
				this.filterHistogramBackBrush = new SolidBrush(value);
			}
		}

		/// <summary>
		/// The text color.
		/// </summary>
		internal Color FilterTextColor
		{
			get => this.filterTextColor;
			private set
			{
				this.filterTextColor = value;
				this.filterTextBrush = new SolidBrush(value);
			}
		}

		/// <summary>
		/// Use highlighting.
		/// </summary>
		internal bool UseFilter
		{
			get => this.useFilter;
			private set => this.useFilter = value;
		}

		/// <summary>
		/// The column highlighting value.
		/// </summary>
		internal double FilterValue
		{
			get => this.filterValue;
			private set => this.filterValue = value;
		}

		internal SettingItemSeparatorGroup HighlightValueSeparator =>
			new SettingItemSeparatorGroup(string.Empty, 0);

		/// <inheritdoc/>
		public override double TotalValue => this.model.AsksTotal == 0 && this.model.BidsTotal == 0 ? double.NaN : 100 * this.model.AsksTotal / (this.model.AsksTotal + this.model.BidsTotal);

		/// <inheritdoc/>
		public override string TotalText => this.TotalValue.ToString(j.ll.걤걋());

		public 겱갿(ScalperGeneralSettings generalSettings, DOMDataModelBase model, IModifierKeys modifierKeys) : base(generalSettings, model, modifierKeys)
		{
			this.AllowTotalFiltration = true;
			this.model = model;

			// Highlighting starts off, with a threshold of 80.
			this.SetDefaults();
		}

		/// <inheritdoc/>
		public override void OnThemeChanged()
		{
			base.OnThemeChanged();

			this.FilterHistogramBackColor = ThemeManager.Instance.CurrentTheme.StatusWarningColor;
			this.FilterTextColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
		}

		/// <inheritdoc/>
		public override void Localize()
		{
			base.Localize();

			this.HeaderText = loc._(j.ll.걹겧(), null, j.ll.걹겸());
		}

		/// <inheritdoc/>
		public override double GetMaxCumulative() => 100;

		/// <inheritdoc/>
		public override (double, string) GetCumulativeData(int rowIndex)
		{
			// If level2Model or Items is null, or the row is past the end, the comparison is false
			// and the result is (NaN, empty). An imbalance of 66.666 gives 66.67.
			if (this.level2Model?.Items?.Count > rowIndex)
			{
				var boundaryPriceValue = System.Math.Round(this.level2Model.Items[rowIndex].Imbalance, 2);
				return (boundaryPriceValue, boundaryPriceValue.ToString());
			}

			return (double.NaN, string.Empty);
		}

		/// <inheritdoc/>
		public override (Brush, Brush) GetBrushes(int rowIndex, double value)
		{
			// The comparison is inclusive, so with a threshold of 80 a value of 80 is highlighted.
			// A NaN value fails the comparison and falls back to the base brushes.
			if (this.UseFilter && this.FilterValue <= value)
				return (this.filterHistogramBackBrush, this.filterTextBrush);

			return base.GetBrushes(rowIndex, value);
		}

		/// <inheritdoc/>
		public override IList<SettingItem> Settings
		{
			get
			{
				var list = base.Settings;

				var separatorGroup =
					new SettingItemSeparatorGroup(string.Empty, 200);

				// The pair's checkbox holds UseFilter. The threshold item's relation is keyed to
				// this pair's name and calls OnFilterRelationChanged.
				list.Add(new SettingItemPairColor(j.ll.걭겒(),
					new PairColor(this.FilterTextColor, this.FilterHistogramBackColor, loc._(j.ll.걧(), null, j.ll.걹겸()), loc._(j.ll.것(), null, j.ll.걹겸())), 220)
				{
					Text = loc._(j.ll.걹겅(), null, j.ll.걹겸()),
					SeparatorGroup = separatorGroup,
					WithCheckBox = true,
					Checked = this.UseFilter,
				});
				list.Add(new SettingItemDouble(j.ll.걹걼(), this.FilterValue, 230)
				{Text = loc._(j.ll.겦(), null, j.ll.걹겸()), Minimum = 0, Relation =
					new SettingItemRelation(new Dictionary<string, IEnumerable<object>>()
					{
						{j.ll.걭겒(), new List<object>()},
					}, this.OnFilterRelationChanged), SeparatorGroup = separatorGroup});

				return list;
			}

			set
			{
				// Base settings are applied first. Missing items keep their current values, and
				// the threshold is taken only when its value is a double.
				base.Settings = value;
				var settings = new SettingsHolder(value);

				if (settings.TryGetValue(j.ll.걭겒(), out var itemColor))
					if (itemColor is SettingItemPairColor color && color.Value is PairColor pairColor)
					{
						this.UseFilter = color.Checked;
						this.FilterTextColor = pairColor.Color1;
						this.FilterHistogramBackColor = pairColor.Color2;
					}

				if (settings.TryGetValue(j.ll.걹걼(), out var filterValue))
				{
					if (filterValue?.Value is double value2)
						this.FilterValue = value2;
				}
			}
		}
		
		private void SetDefaults()
		{
			this.FilterValue = 80;
			this.UseFilter = false;
		}

		/// <summary>
		/// Returns true only when it changed the dependent item. One item name drives the
		/// dependent's Visible flag, and the colour pair's checkbox drives its Enabled flag.
		/// Exceptions are logged, and whatever result was reached so far is returned.
		/// </summary>
		private bool OnFilterRelationChanged(SettingItemRelationParameters parameters)
		{
			var result = false;
			try
			{
				if (parameters.ChangedItem.Name.Equals(j.ll.걌겳()))
				{
					var checkedBool = (bool)parameters.ChangedItem.Value;

					if (checkedBool != parameters.DependentItem.Visible)
					{
						parameters.DependentItem.Visible = checkedBool;
						result = true;
					}
				}

				if (parameters.ChangedItem.Name.Equals(j.ll.걭겒()))
				{
					if (parameters.ChangedItem is SettingItemPairColor color)
					{
						var checkedBool = color.Checked;

						if (checkedBool != parameters.DependentItem.Enabled)
						{
							parameters.DependentItem.Enabled = checkedBool;
							result = true;
						}
					}


				}

			}
			catch (System.Exception ex)
			{
				Core.Instance.Loggers.Log(ex);
			}

			return result;
		}
	}
}
