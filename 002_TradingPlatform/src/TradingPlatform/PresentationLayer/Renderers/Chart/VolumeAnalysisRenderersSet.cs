/*
 * Groups one chart's volume-analysis renderers: bar statistics, left and right profiles, five step
 * profiles, a time histogram, a cluster renderer and five VWAP renderers. It decides when each one
 * loads, reloads or stops. Turning a renderer's visibility on starts its loading, and turning it
 * off cancels it. Time statistics, time histogram and cluster also share one volume-analysis
 * calculation on the main series' historical data. StartCalculation starts that calculation, and
 * AbortCalculation ends it once nothing needs it. Chart history loads, some model changes and
 * general-setting changes all lead to ReloadAll, which refreshes the shared calculation and then
 * reloads the visible renderers and the matching drawing tools. The Settings property collects
 * every renderer's settings into named groups and sends edited groups back by the same names.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using TradingPlatform.BusinessLayer;
	using TradingPlatform.PresentationLayer.Plugins;
	using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model;
	using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis;

	/// <summary>
	/// Fulfils ICustomizable through Settings, IDisposable through Dispose and IThemeChanged
	/// through OnThemeChanged. Every renderer field is readonly and is built once in the
	/// constructor, so the set of renderers stays fixed for the life of the object.
	/// </summary>
	public class VolumeAnalysisRenderersSet : ICustomizable, IDisposable, IThemeChanged
	{
		/// <summary>
		/// Options shared by all renderers, such as filtered volume, custom step, delta type and
		/// cumulative delta reset. They are copied into the calculation parameters, and the
		/// ReloadRequired event of this object forces a recalculation.
		/// </summary>
		private readonly VolumeAnalysisRenderersGeneralSettings generalSettings;

		private readonly ChartBarStatisticRenderer timeStatisticRenderer;

		private readonly ChartLeftProfileRenderer leftProfileRenderer;

		private readonly ChartRightProfileRenderer rightProfileRenderer;

		/// <summary>
		/// The constructor gives the five step profiles these defaults: 1 hour TotalDelta, 1 hour
		/// Volume, 1 hour PoC, 1 day TotalDelta and 1 week TotalDelta. Each step profile gets a
		/// visibility command with its index.
		/// </summary>
		private readonly ChartStepProfileRenderer stepProfileRenderer1;

		private readonly ChartStepProfileRenderer stepProfileRenderer2;

		private readonly ChartStepProfileRenderer stepProfileRenderer3;

		private readonly ChartStepProfileRenderer stepProfileRenderer4;

		private readonly ChartStepProfileRenderer stepProfileRenderer5;

		private readonly ChartTimeHistogramRenderer timeHistogramRenderer;

		private readonly ClusterChartRenderer clusterChartRenderer;

		/// <summary>
		/// The constructor builds the five VWAP renderers with base period and count pairs of Hour
		/// 1, Hour 4, Day 1, Day 3 and Week 1. Each one gets a visibility command with its index 1
		/// to 5.
		/// </summary>
		private readonly ChartVwapRenderer vwapRenderer1;

		private readonly ChartVwapRenderer vwapRenderer2;

		private readonly ChartVwapRenderer vwapRenderer3;

		private readonly ChartVwapRenderer vwapRenderer4;

		private readonly ChartVwapRenderer vwapRenderer5;

		/// <summary>
		/// The owning chart provides the model, the main window, the main series history, the
		/// indicator renderers and the drawing tools used throughout this class.
		/// </summary>
		private readonly Chart chart;

		public VolumeAnalysisRenderersGeneralSettings GeneralSettings => generalSettings;

		public ChartBarStatisticRenderer TimeStatisticRenderer => timeStatisticRenderer;

		public ChartLeftProfileRenderer LeftProfileRenderer => leftProfileRenderer;

		public ChartRightProfileRenderer RightProfileRenderer => rightProfileRenderer;

		public ChartStepProfileRenderer StepProfileRenderer1 => stepProfileRenderer1;

		public ChartStepProfileRenderer StepProfileRenderer2 => stepProfileRenderer2;

		public ChartStepProfileRenderer StepProfileRenderer3 => stepProfileRenderer3;

		public ChartStepProfileRenderer StepProfileRenderer4 => stepProfileRenderer4;

		public ChartStepProfileRenderer StepProfileRenderer5 => stepProfileRenderer5;

		public ChartTimeHistogramRenderer TimeHistogramRenderer => timeHistogramRenderer;

		public ClusterChartRenderer ClusterChartRenderer => clusterChartRenderer;

		public ChartVwapRenderer VwapRenderer1 => vwapRenderer1;

		public ChartVwapRenderer VwapRenderer2 => vwapRenderer2;

		public ChartVwapRenderer VwapRenderer3 => vwapRenderer3;

		public ChartVwapRenderer VwapRenderer4 => vwapRenderer4;

		public ChartVwapRenderer VwapRenderer5 => vwapRenderer5;

		/// <summary>
		/// The setter acts only on a real change, so setting the current value again does not
		/// reload. Turning the profile on reloads it without forcing. Turning it off cancels its
		/// loading. Step profiles load on their own and never touch the shared calculation. The
		/// calls go through chart.VolumeAnalysisRenderersSet rather than the local field.
		/// </summary>
		public bool StepProfileVisible
		{
			get
			{
				return StepProfileRenderer1.Visible;
			}
			set
			{
				if (value != StepProfileRenderer1.Visible)
				{
					StepProfileRenderer1.Visible = value;
					if (value)
					{
						chart.VolumeAnalysisRenderersSet.StepProfileRenderer1.Reload(false);
					}
					else
					{
						chart.VolumeAnalysisRenderersSet.StepProfileRenderer1.CancelLoading();
					}
				}
			}
		}

		/// <summary>
		/// Works like StepProfileVisible, but for the second step profile.
		/// </summary>
		public bool StepProfileVisible2
		{
			get
			{
				return StepProfileRenderer2.Visible;
			}
			set
			{
				if (value != StepProfileRenderer2.Visible)
				{
					StepProfileRenderer2.Visible = value;
					if (value)
					{
						chart.VolumeAnalysisRenderersSet.StepProfileRenderer2.Reload(false);
					}
					else
					{
						chart.VolumeAnalysisRenderersSet.StepProfileRenderer2.CancelLoading();
					}
				}
			}
		}

		/// <summary>
		/// Works like StepProfileVisible, but for the third step profile.
		/// </summary>
		public bool StepProfileVisible3
		{
			get
			{
				return StepProfileRenderer3.Visible;
			}
			set
			{
				if (value != StepProfileRenderer3.Visible)
				{
					StepProfileRenderer3.Visible = value;
					if (value)
					{
						chart.VolumeAnalysisRenderersSet.StepProfileRenderer3.Reload(false);
					}
					else
					{
						chart.VolumeAnalysisRenderersSet.StepProfileRenderer3.CancelLoading();
					}
				}
			}
		}

		/// <summary>
		/// Works like StepProfileVisible, but for the fourth step profile.
		/// </summary>
		public bool StepProfileVisible4
		{
			get
			{
				return StepProfileRenderer4.Visible;
			}
			set
			{
				if (value != StepProfileRenderer4.Visible)
				{
					StepProfileRenderer4.Visible = value;
					if (value)
					{
						chart.VolumeAnalysisRenderersSet.StepProfileRenderer4.Reload(false);
					}
					else
					{
						chart.VolumeAnalysisRenderersSet.StepProfileRenderer4.CancelLoading();
					}
				}
			}
		}

		/// <summary>
		/// Works like StepProfileVisible, but for the fifth step profile.
		/// </summary>
		public bool StepProfileVisible5
		{
			get
			{
				return StepProfileRenderer5.Visible;
			}
			set
			{
				if (value != StepProfileRenderer5.Visible)
				{
					StepProfileRenderer5.Visible = value;
					if (value)
					{
						chart.VolumeAnalysisRenderersSet.StepProfileRenderer5.Reload(false);
					}
					else
					{
						chart.VolumeAnalysisRenderersSet.StepProfileRenderer5.CancelLoading();
					}
				}
			}
		}

		/// <summary>
		/// Acts only when the value changes. Turning the VWAP on computes its history without
		/// forcing. Turning it off clears the history it computed. The shared calculation is not
		/// involved.
		/// </summary>
		public bool VwapVisible1
		{
			get
			{
				return VwapRenderer1.Visible;
			}
			set
			{
				if (value != VwapRenderer1.Visible)
				{
					VwapRenderer1.Visible = value;
					if (value)
					{
						chart.VolumeAnalysisRenderersSet.VwapRenderer1.CalculateHistory(false);
					}
					else
					{
						chart.VolumeAnalysisRenderersSet.VwapRenderer1.ClearCurrentHistory();
					}
				}
			}
		}

		/// <summary>
		/// Works like VwapVisible1, but for the second VWAP renderer.
		/// </summary>
		public bool VwapVisible2
		{
			get
			{
				return VwapRenderer2.Visible;
			}
			set
			{
				if (value != VwapRenderer2.Visible)
				{
					VwapRenderer2.Visible = value;
					if (value)
					{
						chart.VolumeAnalysisRenderersSet.VwapRenderer2.CalculateHistory(false);
					}
					else
					{
						chart.VolumeAnalysisRenderersSet.VwapRenderer2.ClearCurrentHistory();
					}
				}
			}
		}

		/// <summary>
		/// Works like VwapVisible1, but for the third VWAP renderer.
		/// </summary>
		public bool VwapVisible3
		{
			get
			{
				return VwapRenderer3.Visible;
			}
			set
			{
				if (value != VwapRenderer3.Visible)
				{
					VwapRenderer3.Visible = value;
					if (value)
					{
						chart.VolumeAnalysisRenderersSet.VwapRenderer3.CalculateHistory(false);
					}
					else
					{
						chart.VolumeAnalysisRenderersSet.VwapRenderer3.ClearCurrentHistory();
					}
				}
			}
		}

		/// <summary>
		/// Works like VwapVisible1, but for the fourth VWAP renderer.
		/// </summary>
		public bool VwapVisible4
		{
			get
			{
				return VwapRenderer4.Visible;
			}
			set
			{
				if (value != VwapRenderer4.Visible)
				{
					VwapRenderer4.Visible = value;
					if (value)
					{
						chart.VolumeAnalysisRenderersSet.VwapRenderer4.CalculateHistory(false);
					}
					else
					{
						chart.VolumeAnalysisRenderersSet.VwapRenderer4.ClearCurrentHistory();
					}
				}
			}
		}

		/// <summary>
		/// Works like VwapVisible1, but for the fifth VWAP renderer.
		/// </summary>
		public bool VwapVisible5
		{
			get
			{
				return VwapRenderer5.Visible;
			}
			set
			{
				if (value != VwapRenderer5.Visible)
				{
					VwapRenderer5.Visible = value;
					if (value)
					{
						chart.VolumeAnalysisRenderersSet.VwapRenderer5.CalculateHistory(false);
					}
					else
					{
						chart.VolumeAnalysisRenderersSet.VwapRenderer5.ClearCurrentHistory();
					}
				}
			}
		}

		/// <summary>
		/// The getter returns the flag of the first non-null VWAP renderer, or false if all five
		/// are null. The constructor builds all five, so in practice it reports renderer 1. The
		/// setter writes the same value to every non-null renderer. For example, setting true makes
		/// all five use VWAP in auto scale, even if their individual settings differed before.
		/// </summary>
		public bool VwapUseInAutoScale
		{
			get
			{
				if (VwapRenderer1 != null)
				{
					return VwapRenderer1.UseInAutoScale;
				}
				if (VwapRenderer2 != null)
				{
					return VwapRenderer2.UseInAutoScale;
				}
				if (VwapRenderer3 != null)
				{
					return VwapRenderer3.UseInAutoScale;
				}
				if (VwapRenderer4 != null)
				{
					return VwapRenderer4.UseInAutoScale;
				}
				return VwapRenderer5?.UseInAutoScale ?? false;
			}
			set
			{
				if (VwapRenderer1 != null)
				{
					VwapRenderer1.UseInAutoScale = value;
				}
				if (VwapRenderer2 != null)
				{
					VwapRenderer2.UseInAutoScale = value;
				}
				if (VwapRenderer3 != null)
				{
					VwapRenderer3.UseInAutoScale = value;
				}
				if (VwapRenderer4 != null)
				{
					VwapRenderer4.UseInAutoScale = value;
				}
				if (VwapRenderer5 != null)
				{
					VwapRenderer5.UseInAutoScale = value;
				}
			}
		}

		/// <summary>
		/// Acts only on a change. Turning it on reloads the left profile without forcing, and
		/// turning it off cancels its loading. The shared calculation is untouched.
		/// </summary>
		public bool LeftProfileVisible
		{
			get
			{
				return LeftProfileRenderer.Visible;
			}
			set
			{
				if (value != LeftProfileRenderer.Visible)
				{
					LeftProfileRenderer.Visible = value;
					if (value)
					{
						chart.VolumeAnalysisRenderersSet.LeftProfileRenderer.Reload(false);
					}
					else
					{
						chart.VolumeAnalysisRenderersSet.LeftProfileRenderer.CancelLoading();
					}
				}
			}
		}

		/// <summary>
		/// Works like LeftProfileVisible, but for the right profile.
		/// </summary>
		public bool RightProfileVisible
		{
			get
			{
				return RightProfileRenderer.Visible;
			}
			set
			{
				if (value != RightProfileRenderer.Visible)
				{
					RightProfileRenderer.Visible = value;
					if (value)
					{
						chart.VolumeAnalysisRenderersSet.RightProfileRenderer.Reload(false);
					}
					else
					{
						chart.VolumeAnalysisRenderersSet.RightProfileRenderer.CancelLoading();
					}
				}
			}
		}

		/// <summary>
		/// Time statistics has no loading of its own here. Turning it on calls
		/// StartCalculation(false, false), which reuses a calculation that is already running.
		/// Turning it off aborts the calculation only when no other consumer still needs it.
		/// </summary>
		public bool TimeStatisticsVisible
		{
			get
			{
				return TimeStatisticRenderer.Visible;
			}
			set
			{
				if (value != TimeStatisticRenderer.Visible)
				{
					TimeStatisticRenderer.Visible = value;
					if (value)
					{
						StartCalculation(false, false);
					}
					else
					{
						StopCalculationIfUnused();
					}
				}
			}
		}

		/// <summary>
		/// The shared calculation is started or released first, and then the histogram's own
		/// loading is reloaded or cancelled.
		/// </summary>
		public bool TimeHistogramVisible
		{
			get
			{
				return TimeHistogramRenderer.Visible;
			}
			set
			{
				if (value != TimeHistogramRenderer.Visible)
				{
					TimeHistogramRenderer.Visible = value;
					if (value)
					{
						StartCalculation(false, false);
						TimeHistogramRenderer?.Reload(false);
					}
					else
					{
						StopCalculationIfUnused();
						TimeHistogramRenderer?.CancelLoading();
					}
				}
			}
		}

		/// <summary>
		/// A visible cluster is one of the reasons price levels are needed. If the running
		/// calculation lacks price levels, turning the cluster on makes StartCalculation abort it
		/// and start a new one that includes them. After that the cluster's own data reloads.
		/// </summary>
		public bool ClusterVisible
		{
			get
			{
				return ClusterChartRenderer.Visible;
			}
			set
			{
				if (value != ClusterChartRenderer.Visible)
				{
					ClusterChartRenderer.Visible = value;
					if (value)
					{
						StartCalculation(false, false);
						ClusterChartRenderer?.Reload(false);
					}
					else
					{
						StopCalculationIfUnused();
						ClusterChartRenderer?.CancelLoading();
					}
				}
			}
		}

		/// <summary>
		/// True while the cluster is visible and either the chart is loading history or a shared
		/// calculation exists that has not reached Completed. With no calculation at all, only
		/// chart.LoadingNow counts. The next three flags follow the same rule for their own
		/// consumer.
		/// </summary>
		public bool ClusterIsLoading => ClusterVisible && ((CalculationProgress != null && CalculationProgress.State != VolumeAnalysisCalculationState.Completed) || chart.LoadingNow);

		public bool TimeHistogramIsLoading => TimeHistogramVisible && ((CalculationProgress != null && CalculationProgress.State != VolumeAnalysisCalculationState.Completed) || chart.LoadingNow);

		public bool TimeStatisticsIsLoading => TimeStatisticsVisible && ((CalculationProgress != null && CalculationProgress.State != VolumeAnalysisCalculationState.Completed) || chart.LoadingNow);

		public bool ExternalVolumeAnalysisIsLoading => ExternalVolumeAnalysisRequest && ((CalculationProgress != null && CalculationProgress.State != VolumeAnalysisCalculationState.Completed) || chart.LoadingNow);

		/// <summary>
		/// Checks all five step profiles together: true when any is visible and any is loading, or
		/// the chart is loading. The visible profile and the loading profile need not be the same
		/// one.
		/// </summary>
		public bool StepProfileIsLoading => (StepProfileVisible || StepProfileVisible2 || StepProfileVisible3 || StepProfileVisible4 || StepProfileVisible5) && (chart.LoadingNow || StepProfileRenderer1.IsLoading || StepProfileRenderer2.IsLoading || StepProfileRenderer3.IsLoading || StepProfileRenderer4.IsLoading || StepProfileRenderer5.IsLoading);

		/// <summary>
		/// Same combined rule as StepProfileIsLoading, applied to the five VWAP renderers.
		/// </summary>
		public bool VwapIsLoading => (VwapVisible1 || VwapVisible2 || VwapVisible3 || VwapVisible4 || VwapVisible5) && (chart.LoadingNow || VwapRenderer1.IsLoading || VwapRenderer2.IsLoading || VwapRenderer3.IsLoading || VwapRenderer4.IsLoading || VwapRenderer5.IsLoading);

		/// <summary>
		/// Both profile flags combine their own visibility, their own IsLoading and the chart's
		/// loading state. They ignore the shared calculation, which these profiles do not use.
		/// </summary>
		public bool LeftProfileIsLoading => LeftProfileVisible && (LeftProfileRenderer.IsLoading || chart.LoadingNow);

		public bool RightProfileIsLoading => RightProfileVisible && (RightProfileRenderer.IsLoading || chart.LoadingNow);

		/// <summary>
		/// Counts only the renderers that use the shared calculation. Profiles and VWAPs are
		/// excluded, so showing them never keeps the calculation alive.
		/// </summary>
		private bool IsVisibleAnyVolumeAnalysisRenderer => TimeStatisticsVisible || ClusterVisible || TimeHistogramRenderer.Visible;

		/// <summary>
		/// Any volume-analysis indicator on the chart counts as a consumer of the shared
		/// calculation, even when it is not visible.
		/// </summary>
		private bool IsVolumeAnalysisIndicatorExists => chart.IndicatorRenderers.Any((ChartIndicatorRenderer renderer) => renderer.Indicator is IVolumeAnalysisIndicator);

		/// <summary>
		/// Narrower than IsVolumeAnalysisIndicatorExists: only indicators that ask for price levels
		/// count here.
		/// </summary>
		private bool IsAnyIndicatorRequirePriceLevelsCalculation => chart.IndicatorRenderers.Any((ChartIndicatorRenderer renderer) => renderer.Indicator is IVolumeAnalysisIndicator { IsRequirePriceLevelsCalculation: true });

		/// <summary>
		/// Time statistics and time histogram on their own do not ask for price levels. Only
		/// indicators that require them, an external request or a visible cluster do.
		/// </summary>
		private bool IsRequirePriceLevelsCalculation => IsAnyIndicatorRequirePriceLevelsCalculation || ExternalVolumeAnalysisRequest || ClusterVisible;

		/// <summary>
		/// A plain flag. Setting it neither starts nor stops the calculation. It takes effect at
		/// the next StartCalculation or StopCalculationIfUnused, where it counts as a consumer. The
		/// loading flag and the price-level check also read it.
		/// </summary>
		public bool ExternalVolumeAnalysisRequest
		{
			get
			{
				return externalVolumeAnalysisRequest;
			}
			set
			{
				externalVolumeAnalysisRequest = value;
			}
		}

		private bool externalVolumeAnalysisRequest = false;

		/// <summary>
		/// The Allow flags only decide which groups the Settings getter exposes. The constructor
		/// sets all six to true, which overrides the field initializers. The Settings setter does
		/// not consult them.
		/// </summary>
		public bool AllowCluster
		{
			get
			{
				return allowCluster;
			}
			set
			{
				allowCluster = value;
			}
		}

		private bool allowCluster = true;

		public bool AllowStepProfile
		{
			get
			{
				return allowStepProfile;
			}
			set
			{
				allowStepProfile = value;
			}
		}

		private bool allowStepProfile = false;

		public bool AllowRightProfile
		{
			get
			{
				return allowRightProfile;
			}
			set
			{
				allowRightProfile = value;
			}
		}

		private bool allowRightProfile = false;

		public bool AllowTimeStatistics
		{
			get
			{
				return allowTimeStatistics;
			}
			set
			{
				allowTimeStatistics = value;
			}
		}

		private bool allowTimeStatistics = false;

		public bool AllowTimeHistogram
		{
			get
			{
				return allowTimeHistogram;
			}
			set
			{
				allowTimeHistogram = value;
			}
		}

		private bool allowTimeHistogram = false;

		public bool AllowPowerTrades
		{
			get
			{
				return allowPowerTrades;
			}
			set
			{
				allowPowerTrades = value;
			}
		}

		private bool allowPowerTrades = false;

		/// <summary>
		/// Custom event accessors that avoid locking. Each pass reads the current delegate, builds
		/// the combined or reduced delegate, and swaps it in only if the field still holds the
		/// value that was read. Otherwise it retries with the newer value. The event is raised
		/// after StartCalculation has begun a new calculation and found its progress object.
		/// </summary>
		public event Action StartLoadingVolumeInfo
		{
			add
			{
				Action action = startLoadingVolumeInfo;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref startLoadingVolumeInfo, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action action = startLoadingVolumeInfo;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref startLoadingVolumeInfo, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		private Action startLoadingVolumeInfo;

		/// <summary>
		/// Captured from the main series each time StartCalculation gets past its consumer check.
		/// CalculationProgress reads through this field, so the progress seen is always that of the
		/// last captured history.
		/// </summary>
		private HistoricalData historicalData;

		/// <summary>
		/// Set by AbortCalculation and cleared after a new calculation is started.
		/// CalculationProgress can still return the aborted progress object through historicalData,
		/// so this flag is what tells StartCalculation to start a fresh one.
		/// </summary>
		private bool calculationAborted;

		private TradingPlatform.BusinessLayer.IVolumeAnalysisCalculationProgress CalculationProgress => historicalData?.VolumeAnalysisCalculationProgress;

		/// <summary>
		/// The getter always includes the general, left profile and VWAP groups. The others appear
		/// only when their Allow flag is set. The second argument of each visual group (0, 10 up to
		/// 80) gives its place in the settings view. Step profiles and VWAPs are nested: an outer
		/// group holds five inner groups, one per renderer, each titled with that renderer's
		/// localized name.
		/// </summary>
		public IList<SettingItem> Settings
		{
			get
			{
				List<SettingItem> items = new List<SettingItem>
				{
					new SettingItemGroup(StringResources.GeneralSettingsGroup(), GeneralSettings.Settings, 0)
					{
						VisualGroup = new SettingItemVisualGroup(loc._(StringResources.GeneralSettingsGroup(), null, StringResources.VolumeAnalysisContext()), 0)
					}
				};
				if (AllowCluster)
				{
					items.Add(new SettingItemGroup(StringResources.ClusterGroup(), ClusterChartRenderer.Settings, 0)
					{
						VisualGroup = new SettingItemVisualGroup(loc._(StringResources.ClusterGroup(), null, StringResources.VolumeAnalysisContext()), 10)
					});
				}
				if (AllowStepProfile)
				{
					string stepProfileKey = StringResources.StepProfileGroup();
					List<SettingItem> stepProfileItems = new List<SettingItem>
					{
						new SettingItemGroup(StringResources.StepProfileGroup() + 1, StepProfileRenderer1.Settings, 0)
						{
							Text = StepProfileRenderer1.LocalizedRendererName
						},
						new SettingItemGroup(StringResources.StepProfileGroup() + 2, StepProfileRenderer2.Settings, 0)
						{
							Text = StepProfileRenderer2.LocalizedRendererName
						},
						new SettingItemGroup(StringResources.StepProfileGroup() + 3, StepProfileRenderer3.Settings, 0)
						{
							Text = StepProfileRenderer3.LocalizedRendererName
						},
						new SettingItemGroup(StringResources.StepProfileGroup() + 4, StepProfileRenderer4.Settings, 0)
						{
							Text = StepProfileRenderer4.LocalizedRendererName
						},
						new SettingItemGroup(StringResources.StepProfileGroup() + 5, StepProfileRenderer5.Settings, 0)
						{
							Text = StepProfileRenderer5.LocalizedRendererName
						}
					};
					items.Add(new SettingItemGroup(stepProfileKey, stepProfileItems, 0)
					{
						VisualGroup = new SettingItemVisualGroup(loc._(StringResources.StepProfileGroup(), null, StringResources.VolumeAnalysisContext()), 20)
					});
				}
				items.Add(new SettingItemGroup(StringResources.LeftProfileGroup(), LeftProfileRenderer.Settings, 0)
				{
					VisualGroup = new SettingItemVisualGroup(loc._(StringResources.LeftProfileGroup(), null, StringResources.VolumeAnalysisContext()), 30)
				});
				if (AllowRightProfile)
				{
					items.Add(new SettingItemGroup(StringResources.RightProfileGroup(), RightProfileRenderer.Settings, 0)
					{
						VisualGroup = new SettingItemVisualGroup(loc._(StringResources.RightProfileGroup(), null, StringResources.VolumeAnalysisContext()), 40)
					});
				}
				if (AllowTimeStatistics)
				{
					items.Add(new SettingItemGroup(StringResources.TimeStatisticsGroup(), TimeStatisticRenderer.Settings, 0)
					{
						VisualGroup = new SettingItemVisualGroup(loc._(StringResources.TimeStatisticsGroup(), null, StringResources.VolumeAnalysisContext()), 50)
					});
				}
				if (AllowTimeHistogram)
				{
					items.Add(new SettingItemGroup(StringResources.TimeHistogramGroup(), TimeHistogramRenderer.Settings, 0)
					{
						VisualGroup = new SettingItemVisualGroup(loc._(StringResources.TimeHistogramGroup(), null, StringResources.VolumeAnalysisContext()), 60)
					});
				}
				string vwapKey = StringResources.VwapGroup();
				List<SettingItem> vwapItems = new List<SettingItem>
				{
					new SettingItemGroup(GetVwapItemName(1), VwapRenderer1.Settings, 0)
					{
						Text = VwapRenderer1.LocalizedRendererName
					},
					new SettingItemGroup(GetVwapItemName(2), VwapRenderer2.Settings, 0)
					{
						Text = VwapRenderer2.LocalizedRendererName
					},
					new SettingItemGroup(GetVwapItemName(3), VwapRenderer3.Settings, 0)
					{
						Text = VwapRenderer3.LocalizedRendererName
					},
					new SettingItemGroup(GetVwapItemName(4), VwapRenderer4.Settings, 0)
					{
						Text = VwapRenderer4.LocalizedRendererName
					},
					new SettingItemGroup(GetVwapItemName(5), VwapRenderer5.Settings, 0)
					{
						Text = VwapRenderer5.LocalizedRendererName
					}
				};
				items.Add(new SettingItemGroup(vwapKey, vwapItems, 0)
				{
					VisualGroup = new SettingItemVisualGroup(loc._(StringResources.VwapGroup(), null, StringResources.VolumeAnalysisContext()), 70)
				});
				if (AllowPowerTrades)
				{
					items.Add(new SettingItemGroup(ChartPowerTradesRenderer.RENDERER_NAME, chart.PowerTradesSettingsManager.Settings, 0)
					{
						VisualGroup = new SettingItemVisualGroup(loc._(ChartPowerTradesRenderer.RENDERER_NAME, null, StringResources.VolumeAnalysisContext()), 80)
					});
				}
				return items;
			}
			// Each group is found by name. A missing group leaves that renderer's settings
			// unchanged, so a partial list changes only the groups it contains. A group's Value
			// must be a List<SettingItem>, because the casts throw otherwise. Groups hidden by the
			// Allow flags are still applied if present.
			set
			{
				if (value.GetItemByName(StringResources.GeneralSettingsGroup()) is SettingItemGroup generalGroup)
				{
					GeneralSettings.Settings = (List<SettingItem>)((SettingItem)generalGroup).Value;
				}
				if (value.GetItemByName(StringResources.ClusterGroup()) is SettingItemGroup clusterGroup)
				{
					ClusterChartRenderer.Settings = (List<SettingItem>)((SettingItem)clusterGroup).Value;
				}
				// The nested step-profile and VWAP groups are read through the outer group's Value
				// as a list, and then each inner group is found by its indexed name.
				if (value.GetItemByName(StringResources.StepProfileGroup())?.Value is IList<SettingItem> stepProfileItems)
				{
					if (stepProfileItems.GetItemByName(StringResources.StepProfileGroup() + 1) is SettingItemGroup stepProfileGroup1)
					{
						StepProfileRenderer1.Settings = (List<SettingItem>)((SettingItem)stepProfileGroup1).Value;
					}
					if (stepProfileItems.GetItemByName(StringResources.StepProfileGroup() + 2) is SettingItemGroup stepProfileGroup2)
					{
						StepProfileRenderer2.Settings = (List<SettingItem>)((SettingItem)stepProfileGroup2).Value;
					}
					if (stepProfileItems.GetItemByName(StringResources.StepProfileGroup() + 3) is SettingItemGroup stepProfileGroup3)
					{
						StepProfileRenderer3.Settings = (List<SettingItem>)((SettingItem)stepProfileGroup3).Value;
					}
					if (stepProfileItems.GetItemByName(StringResources.StepProfileGroup() + 4) is SettingItemGroup stepProfileGroup4)
					{
						StepProfileRenderer4.Settings = (List<SettingItem>)((SettingItem)stepProfileGroup4).Value;
					}
					if (stepProfileItems.GetItemByName(StringResources.StepProfileGroup() + 5) is SettingItemGroup stepProfileGroup5)
					{
						StepProfileRenderer5.Settings = (List<SettingItem>)((SettingItem)stepProfileGroup5).Value;
					}
				}
				if (value.GetItemByName(StringResources.LeftProfileGroup()) is SettingItemGroup leftProfileGroup)
				{
					LeftProfileRenderer.Settings = (List<SettingItem>)((SettingItem)leftProfileGroup).Value;
				}
				if (value.GetItemByName(StringResources.RightProfileGroup()) is SettingItemGroup rightProfileGroup)
				{
					RightProfileRenderer.Settings = (List<SettingItem>)((SettingItem)rightProfileGroup).Value;
				}
				if (value.GetItemByName(StringResources.TimeStatisticsGroup()) is SettingItemGroup timeStatisticsGroup)
				{
					TimeStatisticRenderer.Settings = (List<SettingItem>)((SettingItem)timeStatisticsGroup).Value;
				}
				if (value.GetItemByName(StringResources.TimeHistogramGroup()) is SettingItemGroup timeHistogramGroup)
				{
					TimeHistogramRenderer.Settings = (List<SettingItem>)((SettingItem)timeHistogramGroup).Value;
				}
				if (value.GetItemByName(ChartPowerTradesRenderer.RENDERER_NAME) is SettingItemGroup powerTradesGroup)
				{
					chart.PowerTradesSettingsManager.Settings = (List<SettingItem>)((SettingItem)powerTradesGroup).Value;
				}
				if (value.GetItemByName(StringResources.VwapGroup())?.Value is IList<SettingItem> vwapItems)
				{
					if (vwapItems.GetItemByName(GetVwapItemName(1)) is SettingItemGroup vwapGroup1)
					{
						VwapRenderer1.Settings = (List<SettingItem>)((SettingItem)vwapGroup1).Value;
					}
					if (vwapItems.GetItemByName(GetVwapItemName(2)) is SettingItemGroup vwapGroup2)
					{
						VwapRenderer2.Settings = (List<SettingItem>)((SettingItem)vwapGroup2).Value;
					}
					if (vwapItems.GetItemByName(GetVwapItemName(3)) is SettingItemGroup vwapGroup3)
					{
						VwapRenderer3.Settings = (List<SettingItem>)((SettingItem)vwapGroup3).Value;
					}
					if (vwapItems.GetItemByName(GetVwapItemName(4)) is SettingItemGroup vwapGroup4)
					{
						VwapRenderer4.Settings = (List<SettingItem>)((SettingItem)vwapGroup4).Value;
					}
					if (vwapItems.GetItemByName(GetVwapItemName(5)) is SettingItemGroup vwapGroup5)
					{
						VwapRenderer5.Settings = (List<SettingItem>)((SettingItem)vwapGroup5).Value;
					}
				}
			}
		}

		/// <summary>
		/// The constructor subscribes to general-settings reloads, finished history loads and model
		/// item changes, and Dispose removes all three. Every step profile and VWAP renderer gets a
		/// visibility command with its own index 1 to 5.
		/// </summary>
		public VolumeAnalysisRenderersSet(Chart chart)
		{
			AllowCluster = true;
			AllowStepProfile = true;
			AllowRightProfile = true;
			AllowTimeStatistics = true;
			AllowTimeHistogram = true;
			AllowPowerTrades = true;
			this.chart = chart;
			generalSettings = new VolumeAnalysisRenderersGeneralSettings();
			GeneralSettings.ReloadRequired += GeneralSettings_ReloadRequired;
			this.chart.LoadHistoryNewFinished += Chart_LoadHistoryNewFinished;
			this.chart.Model.ModelItemChanged += Model_ModelItemChanged;
			timeStatisticRenderer = new ChartBarStatisticRenderer(this.chart);
			leftProfileRenderer = new ChartLeftProfileRenderer(this.chart);
			rightProfileRenderer = new ChartRightProfileRenderer(this.chart);
			stepProfileRenderer1 = new ChartStepProfileRenderer(this.chart, new SetStepProfileVisibilityChartCommand(this.chart, 1))
			{
				StepValue = StepProfilePeriod.Hour,
				StepCoefficient = 1,
				DataType = VolumeAnalysisField.TotalDelta
			};
			stepProfileRenderer2 = new ChartStepProfileRenderer(this.chart, new SetStepProfileVisibilityChartCommand(this.chart, 2))
			{
				StepValue = StepProfilePeriod.Hour,
				StepCoefficient = 1,
				DataType = VolumeAnalysisField.Volume
			};
			stepProfileRenderer3 = new ChartStepProfileRenderer(this.chart, new SetStepProfileVisibilityChartCommand(this.chart, 3))
			{
				StepValue = StepProfilePeriod.Hour,
				StepCoefficient = 1,
				DataType = VolumeAnalysisField.PoC
			};
			stepProfileRenderer4 = new ChartStepProfileRenderer(this.chart, new SetStepProfileVisibilityChartCommand(this.chart, 4))
			{
				StepValue = StepProfilePeriod.Day,
				StepCoefficient = 1,
				DataType = VolumeAnalysisField.TotalDelta
			};
			stepProfileRenderer5 = new ChartStepProfileRenderer(this.chart, new SetStepProfileVisibilityChartCommand(this.chart, 5))
			{
				StepValue = StepProfilePeriod.Week,
				StepCoefficient = 1,
				DataType = VolumeAnalysisField.TotalDelta
			};
			timeHistogramRenderer = new ChartTimeHistogramRenderer(this.chart);
			clusterChartRenderer = new ClusterChartRenderer(this.chart);
			vwapRenderer1 = new ChartVwapRenderer(BasePeriod.Hour, 1, this.chart, new SetVwapVisibilityChartCommand(this.chart, 1));
			vwapRenderer2 = new ChartVwapRenderer(BasePeriod.Hour, 4, this.chart, new SetVwapVisibilityChartCommand(this.chart, 2));
			vwapRenderer3 = new ChartVwapRenderer(BasePeriod.Day, 1, this.chart, new SetVwapVisibilityChartCommand(this.chart, 3));
			vwapRenderer4 = new ChartVwapRenderer(BasePeriod.Day, 3, this.chart, new SetVwapVisibilityChartCommand(this.chart, 4));
			vwapRenderer5 = new ChartVwapRenderer(BasePeriod.Week, 1, this.chart, new SetVwapVisibilityChartCommand(this.chart, 5));
		}

		/// <summary>
		/// Used both when building and when reading the VWAP settings, so the names written and the
		/// names looked up cannot drift apart. For index 3, the result is the VWAP group name, then
		/// the separator, then 3.
		/// </summary>
		private static string GetVwapItemName(int index)
		{
			return StringResources.VwapGroup() + StringResources.VwapIndexSeparator() + index;
		}

		/// <summary>
		/// Adds the time statistics, both profiles, the five step profiles and the time histogram
		/// to the main window. Time statistics is also added to the padding renderers. VWAPs are
		/// added separately by AddVwapRenderers.
		/// </summary>
		internal void AddRenderers()
		{
			chart.MainWindow.Renderers.Add(TimeStatisticRenderer);
			chart.MainWindow.Renderers.Add(LeftProfileRenderer);
			chart.MainWindow.Renderers.Add(RightProfileRenderer);
			chart.MainWindow.Renderers.Add(StepProfileRenderer1);
			chart.MainWindow.Renderers.Add(StepProfileRenderer2);
			chart.MainWindow.Renderers.Add(StepProfileRenderer3);
			chart.MainWindow.Renderers.Add(StepProfileRenderer4);
			chart.MainWindow.Renderers.Add(StepProfileRenderer5);
			chart.MainWindow.Renderers.Add(TimeHistogramRenderer);
			chart.MainWindow.PaddingRenderers.Add(TimeStatisticRenderer);
		}

		internal void AddVwapRenderers()
		{
			chart.MainWindow.Renderers.Add(VwapRenderer1);
			chart.MainWindow.Renderers.Add(VwapRenderer2);
			chart.MainWindow.Renderers.Add(VwapRenderer3);
			chart.MainWindow.Renderers.Add(VwapRenderer4);
			chart.MainWindow.Renderers.Add(VwapRenderer5);
		}

		/// <summary>
		/// Runs on each tick. It refreshes only the visible cluster and time histogram. Profiles,
		/// VWAPs and time statistics are not updated here.
		/// </summary>
		public void OnTickAsync()
		{
			if (ClusterVisible)
			{
				ClusterChartRenderer?.Update();
			}
			if (TimeHistogramVisible)
			{
				TimeHistogramRenderer?.OnCurrentHistoryItemChanged();
			}
		}

		/// <summary>
		/// Passes the theme change to the cluster and to the ten step-profile and VWAP renderers,
		/// each called with true. The remaining renderers are not called here.
		/// </summary>
		public void OnThemeChanged()
		{
			ClusterChartRenderer?.OnThemeChanged();
			StepProfileRenderer1?.ThemeChanged(true);
			StepProfileRenderer2?.ThemeChanged(true);
			StepProfileRenderer3?.ThemeChanged(true);
			StepProfileRenderer4?.ThemeChanged(true);
			StepProfileRenderer5?.ThemeChanged(true);
			VwapRenderer1?.ThemeChanged(true);
			VwapRenderer2?.ThemeChanged(true);
			VwapRenderer3?.ThemeChanged(true);
			VwapRenderer4?.ThemeChanged(true);
			VwapRenderer5?.ThemeChanged(true);
		}

		/// <summary>
		/// The event subscriptions are removed first, so no history load, model change or settings
		/// change can start a reload during teardown. Then the shared calculation is aborted. After
		/// that, step profiles are disposed, the left and right profiles stop loading, and VWAP
		/// histories are cleared.
		/// </summary>
		public void Dispose()
		{
			chart.LoadHistoryNewFinished -= Chart_LoadHistoryNewFinished;
			chart.Model.ModelItemChanged -= Model_ModelItemChanged;
			GeneralSettings.ReloadRequired -= GeneralSettings_ReloadRequired;
			AbortCalculation();
			StepProfileRenderer1.Dispose();
			StepProfileRenderer2.Dispose();
			StepProfileRenderer3.Dispose();
			StepProfileRenderer4.Dispose();
			StepProfileRenderer5.Dispose();
			LeftProfileRenderer.CancelLoading();
			RightProfileRenderer.CancelLoading();
			VwapRenderer1.ClearCurrentHistory();
			VwapRenderer2.ClearCurrentHistory();
			VwapRenderer3.ClearCurrentHistory();
			VwapRenderer4.ClearCurrentHistory();
			VwapRenderer5.ClearCurrentHistory();
		}

		/// <summary>
		/// Reacts only to symbol, custom tick size and custom session changes. Every other model
		/// item type returns without doing anything.
		/// </summary>
		private void Model_ModelItemChanged(MvcModelItemBase<ModelDataType> item)
		{
			switch (item.ItemType)
			{
			case ModelDataType.Symbol:
			{
				ClusterChartRenderer clusterRenderer = ClusterChartRenderer;
				if (clusterRenderer != null)
				{
					clusterRenderer.Instrument = chart.Instrument;
				}
				return;
			}
			case ModelDataType.CustomTickSize:
				break;
			case ModelDataType.CustomSession:
				if (chart.MainCashItemSeries?.CashItem == null)
				{
					return;
				}
				break;
			default:
				return;
			}
			// A symbol change only hands the new instrument to the cluster renderer. A custom tick
			// size reloads at once; a custom session reloads only once a main series item is
			// loaded. The calculation restarts on a custom tick size change, or when the cumulative
			// delta resets each session.
			ReloadAll(false, item.ItemType == ModelDataType.CustomTickSize || GeneralSettings.CumulativeDeltaReset == CumulativeDeltaReset.EachSession);
		}

		/// <summary>
		/// General settings feed the calculation parameters, so a change always asks for a
		/// recalculation. Nothing happens until a symbol exists and the main series has loaded an
		/// item.
		/// </summary>
		private void GeneralSettings_ReloadRequired()
		{
			if (chart?.Model?.Symbol != null && chart.MainCashItemSeries?.CashItem != null)
			{
				ReloadAll(false, true);
			}
		}

		/// <summary>
		/// The force flag from the chart is passed on unchanged and recalculate is false. A forced
		/// load still restarts the shared calculation, because StartCalculation treats forceReload
		/// as a reason to start anew.
		/// </summary>
		private void Chart_LoadHistoryNewFinished(CashItem cashItem, bool forceReload)
		{
			ReloadAll(forceReload, false);
		}

		/// <summary>
		/// Returns at once when there is no consumer: no visible time statistics, cluster or
		/// histogram, no volume indicator and no external request. This path never aborts a
		/// calculation, because that is left to StopCalculationIfUnused. It also returns when the
		/// main series has no history or the history is empty.
		/// </summary>
		internal void StartCalculation(bool forceReload, bool recalculate)
		{
			if (!IsVisibleAnyVolumeAnalysisRenderer && !IsVolumeAnalysisIndicatorExists && !ExternalVolumeAnalysisRequest)
			{
				return;
			}
			historicalData = chart.MainCashItemSeries?.CashItem?.historicalData;
			if (historicalData == null || historicalData.Count == 0)
			{
				return;
			}
			bool calculatePriceLevels = IsRequirePriceLevelsCalculation;
			// Price levels count as missing only when they are needed now and the current
			// calculation was started without them. For example, adding an indicator that needs
			// price levels while a histogram-only calculation is running sets this flag, which
			// causes an abort and a restart with price levels.
			bool priceLevelsMissing = calculatePriceLevels && CalculationProgress != null && !CalculationProgress.CalculationParameters.CalculatePriceLevels;
			// An existing calculation is reused unless a reload is forced, a recalculation is
			// asked for, price levels are missing, or it was aborted, so turning on a second
			// consumer never restarts it.
			if (CalculationProgress == null || calculationAborted || forceReload || recalculate || priceLevelsMissing)
			{
				// The old calculation is aborted before the new one starts. This detaches the
				// handlers from the old progress object and disposes it, so its late events cannot
				// reach this set.
				AbortCalculation();
				historicalData.CalculateVolumeProfile(new VolumeAnalysisCalculationParameters
				{
					FilteredVolume = GeneralSettings.FilteredValue,
					CustomStep = GeneralSettings.CustomStep,
					DeltaCalculationType = VolumeAnalysisUtils.ConvertToDeltaCalculationType(chart.VolumeAnalysisRenderersSet.GeneralSettings.DeltaCalculationType, chart.Model.Symbol),
					CumulativeDeltaReset = chart.VolumeAnalysisRenderersSet.GeneralSettings.CumulativeDeltaReset,
					ForceReload = forceReload,
					CustomTickSize = chart.Model.CustomTickSize,
					SessionsContainer = chart.Model.SessionsContainer,
					TimeZone = chart.Model.CurrentTimeZone,
					CalculatePriceLevels = calculatePriceLevels
				});
				// The flag is cleared even when no progress object appears. CalculationProgress is
				// then read again from the history, so the handlers and the StartLoadingVolumeInfo
				// event attach to whatever progress object CalculateVolumeProfile left there. If
				// it is null, they are skipped.
				calculationAborted = false;
				if (CalculationProgress != null)
				{
					CalculationProgress.StateChanged += CalculationProgress_StateChanged;
					CalculationProgress.ProgressChanged += CalculationProgress_ProgressChanged;
					startLoadingVolumeInfo?.Invoke();
				}
			}
		}

		/// <summary>
		/// The shared calculation is refreshed first, so the visible cluster and histogram reload
		/// against the current calculation. Then visible step profiles, left and right profiles and
		/// VWAPs reload, all with the same force flag. Hidden renderers are skipped. Time
		/// statistics has no separate reload here and depends only on the shared calculation.
		/// </summary>
		private void ReloadAll(bool forceReload, bool recalculate)
		{
			StartCalculation(forceReload, recalculate);
			if (ClusterVisible)
			{
				ClusterChartRenderer?.Reload(forceReload);
			}
			if (TimeHistogramVisible)
			{
				TimeHistogramRenderer?.Reload(forceReload);
			}
			if (StepProfileRenderer1.Visible)
			{
				StepProfileRenderer1?.Reload(forceReload);
			}
			if (StepProfileRenderer2.Visible)
			{
				StepProfileRenderer2?.Reload(forceReload);
			}
			if (StepProfileRenderer3.Visible)
			{
				StepProfileRenderer3?.Reload(forceReload);
			}
			if (StepProfileRenderer4.Visible)
			{
				StepProfileRenderer4?.Reload(forceReload);
			}
			if (StepProfileRenderer5.Visible)
			{
				StepProfileRenderer5?.Reload(forceReload);
			}
			if (LeftProfileRenderer.Visible)
			{
				LeftProfileRenderer?.Reload(forceReload);
			}
			if (RightProfileRenderer.Visible)
			{
				RightProfileRenderer?.Reload(forceReload);
			}
			if (VwapRenderer1.Visible)
			{
				VwapRenderer1?.CalculateHistory(forceReload);
			}
			if (VwapRenderer2.Visible)
			{
				VwapRenderer2?.CalculateHistory(forceReload);
			}
			if (VwapRenderer3.Visible)
			{
				VwapRenderer3?.CalculateHistory(forceReload);
			}
			if (VwapRenderer4.Visible)
			{
				VwapRenderer4?.CalculateHistory(forceReload);
			}
			if (VwapRenderer5.Visible)
			{
				VwapRenderer5?.CalculateHistory(forceReload);
			}
			// Drawing tools are reloaded only when the chart has a symbol. Among
			// horizontal-volume, volume-profile and POC line tools, only those whose cached symbol
			// name matches the chart's symbol name are reloaded, so tools tied to other symbols
			// keep their data.
			if (chart?.Model?.Symbol != null)
			{
				string symbolName = chart.Model.Symbol.Name;
				foreach (LineToolHorizontalVolume item in from tool in chart.ToolsRenderer.AllTools.OfType<LineToolHorizontalVolume>()
					where tool.dataCacheTool.Symbol.Name == symbolName
					select tool)
				{
					item.Reload(forceReload);
				}
				foreach (LineToolVolumeProfileBase item2 in from tool in chart.ToolsRenderer.AllTools.OfType<LineToolVolumeProfileBase>()
					where tool.dataCacheTool.Symbol.Name == symbolName
					select tool)
				{
					item2.Reload(forceReload);
				}
				foreach (POCLineToolView item3 in from tool in chart.ToolsRenderer.AllTools.OfType<POCLineToolView>()
					where tool.dataCacheTool.Symbol.Name == symbolName
					select tool)
				{
					// reload is always true for POC line tools, while forceReload is passed on
					// unchanged.
					item3.ReloadData(reload: true, forceReload, chart.Model.SessionsContainer, chart.Model.CurrentTimeZone);
				}
			}
		}

		/// <summary>
		/// Uses the same three-part test as the first check in StartCalculation, so starting and
		/// stopping agree on what counts as a consumer. Hiding one of several consumers keeps the
		/// calculation running.
		/// </summary>
		internal void StopCalculationIfUnused()
		{
			if (!IsVisibleAnyVolumeAnalysisRenderer && !IsVolumeAnalysisIndicatorExists && !ExternalVolumeAnalysisRequest)
			{
				AbortCalculation();
			}
		}

		/// <summary>
		/// Does nothing when no calculation is reachable. The handlers are detached before
		/// aborting, so a Completed or progress event from the abandoned run is not handled. Then
		/// loading is aborted and the progress object is disposed.
		/// </summary>
		private void AbortCalculation()
		{
			if (CalculationProgress != null)
			{
				CalculationProgress.StateChanged -= CalculationProgress_StateChanged;
				CalculationProgress.ProgressChanged -= CalculationProgress_ProgressChanged;
				CalculationProgress.AbortLoading();
				((IDisposable)CalculationProgress).Dispose();
				calculationAborted = true;
			}
		}

		/// <summary>
		/// Every state other than Completed is ignored. On completion, a visible cluster is told
		/// first. Then every volume-analysis indicator on the chart is notified, each inside its
		/// own try block, so an exception in one indicator is logged and the others are still
		/// notified.
		/// </summary>
		private void CalculationProgress_StateChanged(object sender, VolumeAnalysisTaskEventArgs e)
		{
			if (e.CalculationState != VolumeAnalysisCalculationState.Completed)
			{
				return;
			}
			if (ClusterVisible)
			{
				ClusterChartRenderer?.OnCalculationCompleted();
			}
			foreach (ChartIndicatorRenderer item in chart.IndicatorRenderers)
			{
				if (!(item.Indicator is IVolumeAnalysisIndicator volumeAnalysisIndicator))
				{
					continue;
				}
				try
				{
					volumeAnalysisIndicator.VolumeAnalysisData_Loaded();
				}
				catch (Exception ex)
				{
					Core.Instance.Loggers.Log(ex, StringResources.VolumeAnalysisLoadedError(), LoggingLevel.Error);
				}
			}
		}

		/// <summary>
		/// Each progress step updates a visible cluster. It also marks the main series as needing
		/// its volume analysis recalculated, whether or not any renderer is visible.
		/// </summary>
		private void CalculationProgress_ProgressChanged(object sender, VolumeAnalysisTaskEventArgs e)
		{
			if (ClusterVisible)
			{
				ClusterChartRenderer?.OnCalculationProgress();
			}
			if (chart != null && chart.MainCashItemSeries != null)
			{
				chart.MainCashItemSeries.NeedRecalculateVolumeAnalysis = true;
			}
		}
	}
}
