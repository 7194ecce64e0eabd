/*
 * Builds the chart's rollover menu entries and declares nested helper types. Each menu entry opens
 * the "RolloverDialog" plugin and passes it an "onRollover" callback. When that callback runs, it
 * finds the chosen symbol again and runs a RolloverChartCommand through the chart's command
 * processor. A nested setting relation changes the range and unit of an integer margin setting
 * whenever the margin-measurement selection changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.View;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public partial class Chart : ChartBase, ICustomizable, IScrollableChart, ICrosshairable, IMvcView<ModelDataType>, IChart
	{
		/// <summary>
		/// Returns null when the core gives no rollover symbols; otherwise returns one item per
		/// symbol, labelled with its name.
		/// </summary>
		private List<NativeMenuItem> GetRolloverMenuItems()
		{
			IEnumerable<Symbol> symbolsForRollover = Core.Instance.GetSymbolsForRollover(this.Instrument, default(CancellationToken));
			if (symbolsForRollover == null)
			{
				return null;
			}
			return (from x in symbolsForRollover
			select new NativeMenuItem
			{
				Text = x.Name,
				Action = delegate
				{
					// Clicking an item does not roll over by itself; the dialog later calls the
					// callback with the chosen price adjustment and contract count.
					Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
					{
						Name = "RolloverDialog",
						Parameters = new PluginParameters("onRollover", delegate (RolloverPriceAdjustment priceAdjustment, int contractsNum)
						{
							// The symbol is fetched again by Id and ConnectionId when the callback
							// runs, without cancellation.
							Symbol symbol = Core.Instance.GetSymbol(new GetSymbolRequestParameters
							{
								SymbolId = x.Id,
								CancellationToken = CancellationToken.None
							}, x.ConnectionId);
							// A symbol that cannot be found throws inside the callback, so no
							// rollover command is run.
							if (symbol == null)
							{
								throw new InvalidOperationException("Rollover symbol is not found: " + x.Name);
							}
							this.CommandProcessor.ExecuteCommand(new RolloverChartCommand(this, symbol, priceAdjustment, contractsNum));
						})
					});
				}
			}).ToList();
		}

		/// <summary>
		/// 	<para>Stores information about chart tooltip.</para>
		/// </summary>
		/// <param name="Text">Tooltip Text</param>
		/// <param name="BackgroundColor">Tooltip background color</param>
		protected record TradingTooltip(string Text, Color? BackgroundColor = null);

		/// <summary>
		/// Pairs an indicator with the setting items for its renderer.
		/// </summary>
		private class IndicatorWithParameters
		{
			public Indicator Indicator { get; set; }

			public IList<SettingItem> IndicatorRendererParameters { get; set; }
		}

		private class MarginMeasurementRelation : SettingItemRelation
		{
			public MarginMeasurementRelation(string dependentItemName, IList<SelectItem> marginMeasurementSelectItems)
				: base(new Dictionary<string, IEnumerable<object>> { [dependentItemName] = marginMeasurementSelectItems }, null)
			{
				// The delegate is assigned after the base constructor because it points to an
				// instance method.
				base.RelationDelegate = new SettingItemRelationDelegate(this.ApplyMarginMeasurement);
			}

			private bool ApplyMarginMeasurement(SettingItemRelationParameters settingItemRelationParameters)
			{
				// Makes no change and returns false unless the changed value is a SelectItem
				// holding an int and the dependent item is a SettingItemInteger.
				if (!(settingItemRelationParameters.ChangedItem.Value is SelectItem selectItem) || !(selectItem.Value is int num) || !(settingItemRelationParameters.DependentItem is SettingItemInteger settingItemInteger))
				{
					return false;
				}
				ChartMarginMeasurement marginMeasurement = (ChartMarginMeasurement)num;
				string text;
				// Picks the unit label for the measurement, or null for any other value.
				switch (marginMeasurement)
				{
				case ChartMarginMeasurement.Percentage:
					text = "%";
					break;
				case ChartMarginMeasurement.Bars:
					text = "Bar(s)".@_(null, "OrdinalIgnoreCase");
					break;
				default:
					text = null;
					break;
				}
				switch (marginMeasurement)
				{
				case ChartMarginMeasurement.Percentage:
					settingItemInteger.Minimum = 0;
					settingItemInteger.Maximum = 95;
					settingItemInteger.Increment = 1;
					// The range is reset on every call, but the value is reset to 1 only when the
					// unit actually changes and settings are not being populated. For example,
					// switching from Bars with value 500 to Percentage gives range 0–95, unit "%"
					// and value 1.
					if (settingItemInteger.Dimension != text)
					{
						settingItemInteger.Dimension = "%";
						if (!settingItemRelationParameters.IsPopulating)
						{
							settingItemInteger.Value = 1d;
						}
					}
					return true;
				case ChartMarginMeasurement.Bars:
					settingItemInteger.Minimum = 0;
					settingItemInteger.Maximum = 10000;
					settingItemInteger.Increment = 1;
					if (settingItemInteger.Dimension != text)
					{
						settingItemInteger.Dimension = "Bar(s)".@_(null, "OrdinalIgnoreCase");
						if (!settingItemRelationParameters.IsPopulating)
						{
							settingItemInteger.Value = 1d;
						}
					}
					return true;
				// Any other measurement is reported as not handled.
				default:
					return false;
				}
			}
		}
	}
}
