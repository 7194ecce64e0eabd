/*
 * Holds the general volume-analysis settings that are shared by the chart renderers. These are the
 * filtered-operations value, the custom price step, the delta calculation type and the
 * cumulative-delta reset mode. The Settings getter turns them into setting items. For the filtered
 * value, the increment and decimal places come from the current symbol's lot or notional step. The
 * Settings setter reads the items back by name. Each property assignment raises ReloadRequired
 * through OnValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class VolumeAnalysisRenderersGeneralSettings : ICustomizable
	{
		private DeltaCalculationTypeWithDefault m_DeltaCalculationType = DeltaCalculationTypeWithDefault.Default;
		private double m_FilteredValue = 0;
		private CumulativeDeltaReset m_CumulativeDeltaReset = CumulativeDeltaReset.NewBar;
		private int m_CustomStep = 1;
		/// <summary>
		/// This is the delegate behind ReloadRequired, which is changed only through the lock-free
		/// add/remove accessors.
		/// </summary>
		private Action chartReload = null;

		public double FilteredValue
		{
			get
			{
				return m_FilteredValue;
			}
			private set
			{
				m_FilteredValue = value;
				this.OnValueChanged();
			}
		}

		public DeltaCalculationTypeWithDefault DeltaCalculationType
		{
			get
			{
				return m_DeltaCalculationType;
			}
			private set
			{
				m_DeltaCalculationType = value;
				this.OnValueChanged();
			}
		}

		public CumulativeDeltaReset CumulativeDeltaReset
		{
			get
			{
				return m_CumulativeDeltaReset;
			}
			private set
			{
				m_CumulativeDeltaReset = value;
				this.OnValueChanged();
			}
		}
		public int CustomStep
		{
			get
			{
				return m_CustomStep;
			}
			set
			{
				m_CustomStep = value;
				this.OnValueChanged();
			}
		}

		public event Action ReloadRequired
		{
			add
			{
				Action value2;
				Action action = chartReload;
				// The loop retries until CompareExchange finds chartReload unchanged since it was
				// read. This way concurrent subscribers do not overwrite each other's combined
				// delegate.
				do
				{
					value2 = action;
					Action value3 = (Action)Delegate.Combine(value2, value);
					action = Interlocked.CompareExchange(ref chartReload, value3, value2);
				} while (action != value2);
			}
			remove
			{
				Action value2;
				Action action = chartReload;
				do
				{
					value2 = action;
					Action value3 = (Action)Delegate.Remove(value2, value);
					action = Interlocked.CompareExchange(ref chartReload, value3, value2);
				} while (action != value2);
			}
		}
		Symbol currSmbl;
		internal Symbol CurrentSymbol { get => currSmbl; set => currSmbl = value; }

		public IList<TradingPlatform.BusinessLayer.SettingItem> Settings
		{
			get
			{
				List<TradingPlatform.BusinessLayer.SettingItem> list = new List<TradingPlatform.BusinessLayer.SettingItem>();

				// The increment defaults to 1 when no symbol is set. Otherwise it follows
				// Chart.DisplayQuantityInLots. For example, a lot step of 0.01 gives an increment
				// of 0.01, and its precision sets DecimalPlaces.
				double increment = 1;
				if (this.CurrentSymbol != null)
				{
					if (Chart.DisplayQuantityInLots)
						increment = this.CurrentSymbol.LotStep;
					else
						increment = CurrentSymbol.NotionalValueStep;
				}

				list.Add(new SettingItemDouble(nameof(Strings.OperationsValue), FilteredValue, 10)
				{
					Increment = increment,
					DecimalPlaces = CoreMath.GetValuePrecision((decimal)increment),
					Minimum = 0,
					Text = nameof(Strings.FilteredOperations).ls(null, Strings.ResourceManager),
					ApplyingType = SettingItemApplyingType.Light
				});

				// The minimum of 1 keeps the custom step positive when it is edited through this
				// item.
				list.Add(new SettingItemInteger(nameof(Strings.CustomStepValue), CustomStep, 20)
				{
					Increment = 1,
					Minimum = 1,
					Text = nameof(Strings.CustomStep).ls(null, Strings.ResourceManager),
					ApplyingType = SettingItemApplyingType.Light
				}
					);

				// Which delta calculation choices are offered depends on CurrentSymbol.
				List<SelectItem> select = VolumeAnalysisUtils.GetAvailableDeltaCalculationItems(CurrentSymbol);

				list.Add(new TradingPlatform.BusinessLayer.SettingItemSelectorLocalized(nameof(Strings.DeltaCalculationType), new SelectItem(Strings.Default, (int)DeltaCalculationType), select, 30)
				{
					Text = nameof(Strings.DeltaType).ls(null, Strings.ResourceManager),
					ApplyingType = SettingItemApplyingType.Light
				});

				List<SelectItem> source2 = Enum.GetValues(typeof(CumulativeDeltaReset)).Cast<CumulativeDeltaReset>().Select(x => new SelectItem(x.GetDescription().ls(null, Strings.ResourceManager), x)).ToList();

				// This picks the entry that matches the current reset mode to use as the selected
				// item. FirstOrDefault yields null if none matches.
				var DefaltCD = source2.FirstOrDefault(x => x.Value.CompareTo(CumulativeDeltaReset) == 0);

				list.Add(new SettingItemSelectorLocalized(nameof(Strings.CumulativeDeltaReset), DefaltCD, source2, 40)
				{
					Text = nameof(Strings.CumulativeDeltaResetType).ls(null, Strings.ResourceManager),
					ApplyingType = SettingItemApplyingType.Light
				});

				return list;
			}
			// Items are looked up by the same names the getter uses. Missing items leave their
			// property unchanged. Each one found goes through a property setter, so applying all
			// four can raise ReloadRequired four times.
			set
			{
				SettingItemDouble settingItem = value.GetItemByName(nameof(Strings.OperationsValue)) as SettingItemDouble;
				if (settingItem != null)
					this.FilteredValue = (double)settingItem.Value;

				SettingItemInteger series = value.GetItemByName(nameof(Strings.CustomStepValue)) as SettingItemInteger;
				if (series != null)
					CustomStep = (int)series.Value;

				SettingItemSelectorLocalized settingItemSelectorLocalized = value.GetItemByName(nameof(Strings.DeltaCalculationType)) as SettingItemSelectorLocalized;
				// The selector's value is unboxed to int before the cast to the enum.
				if (settingItemSelectorLocalized != null)
					this.DeltaCalculationType = (DeltaCalculationTypeWithDefault)(int)((SelectItem)settingItemSelectorLocalized.Value).Value;

				settingItemSelectorLocalized = value.GetItemByName(nameof(Strings.CumulativeDeltaReset)) as SettingItemSelectorLocalized;
				if (settingItemSelectorLocalized != null)
					this.CumulativeDeltaReset = settingItemSelectorLocalized.GetValue<CumulativeDeltaReset>();
			}
		}

		/// <summary>
		/// This runs on every property assignment, even when the new value equals the old one. With
		/// no subscribers it does nothing.
		/// </summary>
		void OnValueChanged()
		{
			if (this.chartReload != null)
			{
				this.chartReload.InvokeSafely();
			}
		}
	}
}
