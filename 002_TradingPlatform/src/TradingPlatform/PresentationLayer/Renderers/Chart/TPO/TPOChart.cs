/*
 * Shows the chart as TPO profiles. The constructor adds a profile renderer just after the main
 * price renderer and a statistics renderer that also sets padding, and it builds a small info
 * panel that is filled from the profile under the cursor. The settings object is created with the
 * cache item, and its change event leads to a redraw, a profile recalculation or a history reload.
 * When the price scale is dragged with fixed ratio, the TPO step changes in graded increments. The
 * periodic tick counts down the step overlay and a delayed copy of the step into volume analysis,
 * while the license state decides whether data counts as drawable.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;

	using TradingPlatform.BusinessLayer;
	using TradingPlatform.BusinessLayer.Native;
	using TradingPlatform.BusinessLayer.Utils;
	using TradingPlatform.BusinessLayer.Chart;
	using TradingPlatform.PresentationLayer.Plugins;
	using TradingPlatform.PresentationLayer.Plugins.Renderers.OptionsAnalyserChart;
	using TradingPlatform.PresentationLayer.Renderers.Chart;
	using TradingPlatform.PresentationLayer.Renderers.LadderView;
	using System.Linq;

	public sealed class TPOChart : TradingPlatform.PresentationLayer.Renderers.Chart.Chart
	{
		/// <summary>
		/// Keys of the info panel items. Each one is also localized as the item's label, and
		/// ProcessMouseMove updates values through these same keys, so a key must match its item
		/// exactly.
		/// </summary>
		const string HeaderTimeText = "TIME";
		const string HeaderCountText = "TPO";
		const string VAHText = "VAH";
		const string VALText = "VAL";
		const string POCText = "POC";
		const string MidPointText = "MIDPOINT";
		const string RangeText = "RC";
		const string VolumeText = "VOLUME";
		const string DeltaText = "DELTA";
		const string TradesText = "TRADES";

		/// <summary>
		/// Created in CashItemFactory, and the same instance is given to the cache item, so a
		/// setting change reaches both the chart and the profile calculation.
		/// </summary>
		TPOChartSettings tpoChartSettingsValue;
		public TPOChartSettings TPOChartSettings
		{
			get {return this.tpoChartSettingsValue;}
			set { this.tpoChartSettingsValue = value; }
		}

		/// <summary>
		/// Set by CheckLicense. While it is true, HasCorrectData reports false, DrawNoData shows
		/// the license message, and RefreshChart checks the license again before every refresh.
		/// </summary>
		bool blockedByLicense;

		public bool BlockedByLicense
		{
			get { return this.blockedByLicense; }
			set { this.blockedByLicense = value; }
		}

		/// <summary>
		/// Also registered as a padding renderer. While it is visible, its header width can widen
		/// the price scale in PriceScaleWidthCalculations, and ShowTPOStatistics reads and writes
		/// its Visible flag.
		/// </summary>
		public TPOChartStatisticRenderer tpoChartStatisticrender;
		public bool ShowTPOStatistics
		{
			get { return this.tpoChartStatisticrender.Visible; }
			set { this.tpoChartStatisticrender.Visible = value; }
		}

		private readonly TPOChartRenderer tpoChartRenderer;
        private readonly SimpleInfoWindowRenderer tpoChartInfoWindowRenderer;

		/// <summary>
		/// Profile whose values the info panel shows now. DrawBitmap compares it with the
		/// renderer's hovered profile so the panel is rebuilt only when the hover changes.
		/// </summary>
		private TPOChartItem lastTPO;
		/// <summary>
		/// TPO count shown in the panel, or -1 when the panel is blank. TickAsync compares it with
		/// the newest profile's live count, so the panel follows a profile that is still growing.
		/// </summary>
		private int lastTPOCount = -1;
		/// <summary>
		/// Ticks left before the TPO step is copied into volume analysis. While it is nonzero, the
		/// setting-change handler skips the immediate copy, so a scale drag copies the step only
		/// once, after the drag settles.
		/// </summary>
		private int volumeAnalysisStepSyncDelay;
		private readonly StringFormat pointToolTipStringFormat;
		private Font pointToolTipFont;

		/// <summary>
		/// Step taken as the starting point when a scale drag is turned into step increments; it is
		/// captured on each scale mouse move.
		/// </summary>
		private int pointMovFromCustomStep;
		/// <summary>
		/// Ticks left for the "TPO Step" overlay. It is set to 4 when the step changes and
		/// TickAsync lowers it by one each tick, redrawing each time.
		/// </summary>
		private int pointMovToCustomStep;

		/// <summary>
		/// Gets the cash item.
		/// </summary>
		/// <value>The cash item.</value>
		public CashItem CashItem => this.cashItem;

		/// <summary>
		/// Gets a value indicating whether [allow automatic manual scale switcher].
		/// </summary>
		/// <value><c>true</c> if [allow automatic manual scale switcher]; otherwise, <c>false</c>.</value>
		public override bool AllowAutoManualScaleSwitcher => false;

		/// <summary>
		/// Gets a value indicating whether [use quadratic scaling].
		/// </summary>
		/// <value><c>true</c> if [use quadratic scaling]; otherwise, <c>false</c>.</value>
		protected override bool UseQuadraticScaling => this.TPOChartSettings.FixedRatio;

		/// <summary>
		/// Gets the size of the quadratic scaling.
		/// </summary>
		/// <value>The size of the quadratic scaling.</value>
		protected override int QuadraticScalingSize => this.TPOChartSettings.CustomStep * (this.TPOChartSettings.ShowVA ? 1 : 1);

		/// <summary>
		/// Brush colors of the step overlay, taken from the current theme in OnThemeChanged.
		/// </summary>
		private readonly ColorResource tpoPointToolTipBackgroundColor = new ColorResource();
		private readonly ColorResource tpoPointToolTipTextColor = new ColorResource();

		/// <summary>
		/// Initializes a new instance of the <see cref="TPOChart"/> class.
		/// </summary>
		/// <param name="control">Actual place where our chart be drawn.</param>
		/// <param name="getOrderParametersObject">Additional parameters for orders in chart.</param>
		/// <param name="formattedValueProvider">Formatted value provider instance.</param>
		public TPOChart(IRenderingNativeControl control, IGetOrderParameters getOrderParametersObject, IFormattedValueProvider formattedValueProvider)
			: base(control, getOrderParametersObject, formattedValueProvider)
		{
			this.lastTPOCount = -1;

			((TPOChartCasheItem)this.cashItem).VolumeAnalysisGeneralSettings = this.VolumeAnalysisRenderersSet.GeneralSettings;

			// Centers the overlay text in its rectangle on one line, with no wrapping.
			this.pointToolTipStringFormat = new StringFormat()
			{
				Alignment = StringAlignment.Center,
				LineAlignment = StringAlignment.Center,
				FormatFlags = StringFormatFlags.NoWrap
			};

			// The custom moving type sends price-scale drags to the two handlers below, which
			// change the step instead of zooming. ProcessMouseMove later picks this or zoom
			// depending on FixedRatio.
			this.MainWindow.PriceScaleRenderer.DefaultScaleMovingType = ChartPriceScaleRendererScaleMovingType.Custom;
			this.MainWindow.PriceScaleRenderer.OnScaleMovingStart += this.PriceScaleRenderer_OnScaleMovingStart;
			this.MainWindow.PriceScaleRenderer.OnScaleMouseMove += this.PriceScaleRenderer_OnScaleMouseMove;
			this.VolumeAnalysisRenderersSet.StartLoadingVolumeInfo += this.VolumeAnalysisRenderersSet_StartLoadingVolumeInfo;

			// Kept out of auto scale so the profile drawing does not widen the price range.
			// Inserting it right after the main price renderer fixes where it sits in the draw
			// order.
			this.tpoChartRenderer = new TPOChartRenderer(this, this.TPOChartSettings) { UseInAutoScale = false };
			this.tpoChartRenderer.ThemeChanged(true);
			this.MainWindow.Renderers.Insert(this.MainWindow.Renderers.IndexOf(this.mainPriceRenderer) + 1, this.tpoChartRenderer);

			if (VolumeAnalysisRenderersSet != null)
			{
				this.VolumeAnalysisRenderersSet.VwapUseInAutoScale = false;
			}

			this.SymbolDescOnChartRenderer.Visible = false;
			this.ZoomStickType = ChartZoomStickType.Cursor;

			this.tpoChartStatisticrender = new TPOChartStatisticRenderer(this);
			this.MainWindow.Renderers.Add(tpoChartStatisticrender);
			this.MainWindow.PaddingRenderers.Add(tpoChartStatisticrender);

			// List order sets the order in which the panel shows the items.
			var list = new System.Collections.Generic.List<SimpleInfoWindowItem>
			{
				new SimpleInfoWindowItem(HeaderTimeText) { Label = HeaderTimeText.Localize() },
				new SimpleInfoWindowItem(HeaderCountText) { Label = HeaderCountText.Localize() },
				new SimpleInfoWindowItem(VAHText) { Label = VAHText.Localize() },
				new SimpleInfoWindowItem(VALText) { Label = VALText.Localize() },
				new SimpleInfoWindowItem(POCText) { Label = POCText.Localize() },
				new SimpleInfoWindowItem(MidPointText) { Label = MidPointText.Localize() },
				new SimpleInfoWindowItem(RangeText) { Label = RangeText.Localize() },
				new SimpleInfoWindowItem(VolumeText) { Label = VolumeText.Localize() },
				new SimpleInfoWindowItem(DeltaText) { Label = DeltaText.Localize() },
				new SimpleInfoWindowItem(TradesText) { Label = TradesText.Localize() }
			};

			// Fixed starting colors; OnThemeChanged replaces them with theme colors.
			this.tpoChartInfoWindowRenderer = new SimpleInfoWindowRenderer(list)
			{
				ItemDefaultLabelColor = Color.FromArgb(83, 92, 101),
				ItemDefaultValueColor = Color.FromArgb(0, 86, 108),
				ItemLeftPadding = 5,
				ItemRightPadding = 5,
				Height = 20,
				Font = this.InfoWindowRenderer.MainFont,
				BackgroundColor = Color.FromArgb(14, 28, 40),
				BorderColor = Color.FromArgb(14, 28, 40)
			};

			// Sends the aggregation, then the history range, from the settings to the controller,
			// so history is requested in the form the TPO profiles need.
			this.ApplyTPOChartSettings();
		}

		/// <summary>
		/// Gets a value indicating whether [exist data].
		/// </summary>
		/// <value><c>true</c> if [exist data]; otherwise, <c>false</c>.</value>
		public override bool HasCorrectData 
		{
			get 
			{
				// Data counts only if the base has data, the instrument is not a symbol in the
				// fake state, and the license is not blocked; any one of these failing gives
				// false.
				bool res = base.HasCorrectData;
				
				if (res)
				{
					var symbol = this.Instrument as Symbol;
					if (symbol?.State == BusinessObjectState.Fake)
					{
						res = false;
					}
				}

				if (this.BlockedByLicense)
					res = false;

				return res;
			}
		}

		/// <summary>
		/// Draws the bitmap.
		/// </summary>
		/// <param name="gr">The gr.</param>
		public override void DrawBitmap(Graphics gr)
		{
			// The main price series is shown or hidden to match PlotSymbol, and the renderer is
			// set only when the two differ.
			if (this.TPOChartSettings?.PlotSymbol != null && this.mainPriceRenderer != null && this.mainPriceRenderer.Visible != this.TPOChartSettings.PlotSymbol)
			{
				this.mainPriceRenderer.Visible = this.TPOChartSettings.PlotSymbol;
			}

			var hasCorrectData = this.HasCorrectData;

			// A 25-pixel offset leaves room for the info panel at the top, but only when there is
			// data to show.
			if (this.MainWindow != null)
			    this.MainWindow.PlatesYOffset = hasCorrectData ? 25 : 0;

            base.DrawBitmap(gr);

			if (hasCorrectData)
			{
				// The panel is rebuilt only when the hovered profile has changed since the last
				// update.
				if (this.lastTPO != this.tpoChartRenderer.HoveredProfile)
				{
					this.ProcessMouseMove();
				}

				// The panel is clipped to the window minus 24 pixels on the right and drawn 5
				// pixels in from the top-left corner. The clip is reset afterwards so later
				// drawing is not cut off.
				var clipRect = this.MainWindow.ClientRectangle;
				clipRect.Width -= 24;
				gr.SetClip(clipRect);

				this.tpoChartInfoWindowRenderer.Draw(gr, new Point(clipRect.Left + 5, clipRect.Top + 5), clipRect);

				gr.ResetClip();
			}

			// The overlay stays visible while the countdown is positive, which is about four ticks
			// after a step change.
			if (this.pointMovToCustomStep > 0)
			{
				var text = ("TPO Step: " + this.TPOChartSettings.CustomStep.ToString()).Localize();

				var width = (int)gr.MeasureString(text, this.pointToolTipFont).Width + 20;
				var rect = new Rectangle(20, 40, width, 20);
				gr.FillRectangle(this.tpoPointToolTipBackgroundColor.Brush, rect);
				gr.DrawString(text, this.pointToolTipFont, this.tpoPointToolTipTextColor.Brush, rect, this.pointToolTipStringFormat);
			}
		}

		/// <summary>
		/// Called when theme changed.
		/// </summary>
		public override void OnThemeChanged()
		{
			base.OnThemeChanged();

			// Theme colors replace the fixed colors from the constructor. The background and
			// border alpha are forced to 255 so the panel stays opaque whatever alpha the theme
			// color has.
			if (this.tpoChartInfoWindowRenderer != null)
			{
				this.tpoChartInfoWindowRenderer.ItemDefaultLabelColor = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
				this.tpoChartInfoWindowRenderer.ItemDefaultValueColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
				this.tpoChartInfoWindowRenderer.BackgroundColor = Color.FromArgb(255, ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
				this.tpoChartInfoWindowRenderer.BorderColor = Color.FromArgb(255, ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
			}

			this.tpoPointToolTipBackgroundColor.Color = ThemeManager.Instance.CurrentTheme.AccentColor;
			this.tpoPointToolTipTextColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

			// A new overlay font is made each time the theme changes.
			this.pointToolTipFont = new Font(InfoWindowFonts.MonospaceFamilyName, 12f, GraphicsUnit.Pixel);

			this.TPOChartSettings?.OnThemeChanged();
		}

		/// <summary>
		/// Processes the mouse leave.
		/// </summary>
		/// <param name="e">The <see cref="T:TradingPlatform.BusinessLayer.Native.NativeMouseEventArgs"/> instance containing the event data.</param>
		public override void ProcessMouseLeave(NativeMouseEventArgs e)
		{
			base.ProcessMouseLeave(e);

			// Refreshes the panel state after the base has handled the mouse leaving, then redraws
			// so the change shows at once.
			this.ProcessMouseMove();

			this.RedrawBuffer();
		}

		/// <summary>
		/// Processes the mouse move.
		/// </summary>
		/// <param name="e">The <see cref="T:TradingPlatform.BusinessLayer.Chart.ChartMouseNativeEventArgs"/> instance containing the event data.</param>
		public override bool ProcessMouseMove(TradingPlatform.BusinessLayer.Chart.ChartMouseNativeEventArgs e)
		{
			// Refreshes the hover panel before the scale moving type is chosen and the base
			// handling runs.
			this.ProcessMouseMove();

			// With fixed ratio the scale drag changes the TPO step, and otherwise it zooms. This is
			// re-applied on every mouse move because the setting can change at any time.
			if (this.TPOChartSettings.FixedRatio)
			{
				this.MainWindow.PriceScaleRenderer.DefaultScaleMovingType = ChartPriceScaleRendererScaleMovingType.Custom;
			}
			else
			{
				this.MainWindow.PriceScaleRenderer.DefaultScaleMovingType = ChartPriceScaleRendererScaleMovingType.Zoom;
			}

			return base.ProcessMouseMove(e);
		}
			
		/// <summary>
		/// Refreshes chart and reloads the historical data if necessary.
		/// </summary>
		/// <param name="reload">if set to <c>true</c> [reload].</param>
		public override void RefreshChart(bool reload = false)
		{
			// The license is checked again only while blocked. If the check succeeds, the flag is
			// cleared before the base refresh runs.
			if (this.BlockedByLicense)
			{
				this.CheckLicense();
			}

			base.RefreshChart(reload);
		}

		/// <summary>
		/// Ticks the asynchronous.
		/// </summary>
		public override void TickAsync()
		{
			base.TickAsync();

			if (this.pointMovToCustomStep > 0)
			{
				// Each tick lowers the countdown and redraws, so the overlay disappears by itself
				// once it reaches zero.
				this.pointMovToCustomStep--;

				this.RedrawBuffer();
			}

			if (this.volumeAnalysisStepSyncDelay > 0)
			{
				this.volumeAnalysisStepSyncDelay--;

				// The delayed step copy runs once, on the tick where the countdown reaches zero.
				if (this.volumeAnalysisStepSyncDelay == 0)
				{
					this.VolumeAnalysisRenderersSet_TpoChanged();
				}
			}

			// If the panel shows the newest profile and its TPO count has changed, the panel is
			// rebuilt. For example, a panel showing 12 updates when the live profile reaches 13,
			// even though the mouse did not move.
			if (this.lastTPO != null)
			{
				var tpoCasheItem = this.cashItem as TPOChartCasheItem;
				if (tpoCasheItem != null && tpoCasheItem.Profiles.Count > 0)
				{
					var profiles = tpoCasheItem.Profiles;
					if (profiles[profiles.Count - 1] == this.lastTPO && this.lastTPO.TPO != this.lastTPOCount)
					{
						this.ProcessMouseMove();
						this.RedrawBuffer();
					}
				}
			}
		}

		/// <summary>
		/// This method applies all TPO chart settings.
		/// </summary>
		public void ApplyTPOChartSettings()
		{
			// Aggregation first, then range. The same pair is sent again on a reload request.
			this.Controller.ExecuteCommand(new ChartMvcCommand(ModelDataType.Aggregation), this.TPOChartSettings.BuildFromHistoryAggregation);
			this.Controller.ExecuteCommand(new ChartMvcCommand(ModelDataType.Range), this.TPOChartSettings.HistoryRange);
		}

		/// <summary>
		/// Checks the license.
		/// </summary>
		public void CheckLicense()
		{
			// A license rule for either feature name is enough. Failing that, the trading rules
			// for the model's symbol are checked for either name, and a symbol in the fake state
			// also passes. Only when all of these fail is the chart blocked and the error reported
			// through the licence error hook.
			const string feature = "VALUE_AREA";

			var hasLicence = Core.Instance.Licences.GetLicenceRuleItem(feature) ?? 
				Core.Instance.Licences.GetLicenceRuleItem("ENABLE_FEATURE_TPO_CHART");

			if (hasLicence == null)
			{
				var hasRule = this.Model?.Symbol != null && (Core.Instance.RulesManager.IsAllowed("ENABLE_FEATURE_TPO_CHART", this.Model?.Symbol).Status == TradingOperationStatus.Allowed || Core.Instance.RulesManager.IsAllowed(feature, this.Model?.Symbol).Status == TradingOperationStatus.Allowed) || this.Model.Symbol?.State == BusinessObjectState.Fake;
				if (!hasRule)
				{
					var message = "Please update DALBENIA License with TPO Chart module, until this the TPO is blocked!";

					this.BlockedByLicense = true;
					Core.Instance.Licences.OnLicenceCheckError(message, string.Empty);
					return;
				}
			}

			this.BlockedByLicense = false;
		}

		#region Protected methods

		/// <summary>
		/// Create chart window.
		/// </summary>
		/// <param name="priceScaleRender">The price for right scale.</param>
		/// <param name="leftPriceScaleRender">The price scale for left scale?</param>
		/// <returns><see cref="ChartWindow"/> instance.</returns>
		protected override ChartWindow ChartWindowFactory(ChartPriceScaleRenderer priceScaleRender, ChartPriceScaleRenderer leftPriceScaleRender)
		{
			// The window gets a back reference to this chart.
			return new TPOChartChartWindow(priceScaleRender, leftPriceScaleRender) { TPOChart = this };
		}

        /// <summary>
        /// Create a new CashItem.
        /// </summary>
        /// <returns>Chabe item.</returns>
        protected override CashItem CashItemFactory()
		{
			// The settings object is created here with the model and controller and is subscribed
			// to once. The cache item holds the same instance, so a settings object assigned
			// elsewhere would have no handler and would not be shared with the cache.
			this.TPOChartSettings = new TPOChartSettings() { Model = this.Model, chartController = this.Controller } ;
			this.TPOChartSettings.OnSettingChanged += this.TPOChartSettings_OnSettingChanged;
			return new TPOChartCasheItem() { TPOChartSettings = this.TPOChartSettings };
		}

		/// <summary>
		/// Creates the MVC model.
		/// </summary>
		/// <returns>The created MVC model.</returns>
        protected override ChartMvcModel CreateMvcModel()
		{
			return new TpoChartMvcModel();
		}

		/// <summary>
		/// Draws the chart when no data.
		/// </summary>
		/// <param name="gr">The graphics object to draw.</param>
		protected override void DrawNoData(Graphics gr)
		{
			// A blocked license shows its own two-line message instead of the base no-data text.
			if (this.BlockedByLicense)
			{
				this.DrawNoData(gr, "TPO blocked by LICENSE", "Please, contact your broker with TPO chart module request.");
				return;
			}

			base.DrawNoData(gr);
		}

		/// <summary>
		/// Validate auto scale state if aggregation was changed
		/// </summary>
		protected override void ValidateAutoScaleOnAggregationChanged()
		{
			// Set current chart scale mode to manual after applaing costom step of TPO points
			if (this.MainWindow != null 
				&& this.MainWindow.ScaleBehavior != ChartWindowScaleBehavior.Manual)
			{
				this.MainWindow.ScaleBehavior = ChartWindowScaleBehavior.Manual;
			}
		}

		/// <summary>
		/// Performs actions for received mouse wheel event for certain chart window
		/// </summary>
		/// <param name="window">The chart window.</param>
		/// <param name="delta">The delta value.</param>
		protected override void ScaleWindowByMouseWheel(ChartWindow window, double delta)
		{
			base.ScaleWindowByMouseWheel(window, delta);
		}

		/// <summary>
		/// Do some calculations befor claculation of prefered widh for the price scale.
		/// </summary>
		/// <param name="res">The result layout info.</param>
		/// <param name="gr">The graphics object.</param>
		protected override void PriceScaleWidthCalculations(ChartPriceScaleLayoutInfo res, Graphics gr)
		{
			// Max keeps the scale at least as wide as the statistics header while that renderer is
			// visible.
			base.PriceScaleWidthCalculations(res, gr);

			if (this.tpoChartStatisticrender != null && this.tpoChartStatisticrender.Visible)
			{
				res.PreferredWidthScales = Math.Max(res.PreferredWidthScales, this.tpoChartStatisticrender.GetPreferredHederWidth(gr));
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Drops the cached per-profile volume info when volume analysis starts loading, so old
		/// values are not shown with new data.
		/// </summary>
		private void VolumeAnalysisRenderersSet_StartLoadingVolumeInfo()
		{
			var cache = this.cashItem as TPOChartCasheItem;
			if (cache != null)
			{
				cache.ClearVolumeInfoCache();
			}
		}

		private void VolumeAnalysisRenderersSet_TpoChanged()
		{
			// Copies the step only when the sync option is on and the two steps differ, so it does
			// not set the same value again.
			if (this.TPOChartSettings.SynhronizeVolumeAnalysisCustomeStepWithTPOCustomeStep && this.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep != this.TPOChartSettings.CustomStep)
			{
				this.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep = this.TPOChartSettings.CustomStep;
			}
		}

		/// <summary>
		/// Called when [TPO chart settings_ on setting changed].
		/// </summary>
		/// <param name="mode">The mode.</param>
		private void TPOChartSettings_OnSettingChanged(TPOChartSettingsChangesType mode)
		{
			// The immediate copy is skipped while a delayed one is pending, so a scale drag copies
			// the step only once.
			if (this.volumeAnalysisStepSyncDelay == 0)
			{
				this.VolumeAnalysisRenderersSet_TpoChanged();
			}

			// The volume analysis request follows ShowVA. Turning it on starts the calculation;
			// turning it off stops the calculation if nothing else uses it and clears the cached
			// volume info.
			if (this.TPOChartSettings.ShowVA != this.VolumeAnalysisRenderersSet.ExternalVolumeAnalysisRequest)
			{
				this.VolumeAnalysisRenderersSet.ExternalVolumeAnalysisRequest = this.TPOChartSettings.ShowVA;

				if (this.TPOChartSettings.ShowVA)
				{
					this.VolumeAnalysisRenderersSet.StartCalculation(false, false);
				}
				else
				{
					this.VolumeAnalysisRenderersSet.StopCalculationIfUnused();

					var cache = this.cashItem as TPOChartCasheItem;
					if (cache != null)
					{
						cache.ClearVolumeInfoCache();
					}
				}
			}

			// Redraw only repaints. Recalculate rebuilds the profiles from the loaded data, then
			// repaints. Reload applies aggregation and range with refresh suspended, so both take
			// effect in the single RefreshChart that follows, which also checks the license again.
			switch (mode)
			{
				case TPOChartSettingsChangesType.RequireRedraw:
					this.RedrawBuffer();
					break;
				case TPOChartSettingsChangesType.RequireRecalculate:
					if (this.MainCashItemSeries != null && this.MainCashItemSeries.CashItem != null)
					{
						((TPOChartCasheItem)this.MainCashItemSeries.CashItem).RecalculateProfiles(true);
					}
					this.RedrawBuffer();
					break;
				case TPOChartSettingsChangesType.RequireReload:
					this.Controller.SuspendRefreshChart = true;
					this.Controller.ExecuteCommand(new ChartMvcCommand(ModelDataType.Aggregation), this.TPOChartSettings.BuildFromHistoryAggregation);
					this.Controller.ExecuteCommand(new ChartMvcCommand(ModelDataType.Range), this.TPOChartSettings.HistoryRange);
					this.Controller.SuspendRefreshChart = false;
					this.RefreshChart(false);
					break;
			}
		}

		/// <summary>
		/// Processes the mouse move.
		/// </summary>
		private void ProcessMouseMove()
		{
			try
			{
				// Returns early without changing lastTPO, so DrawBitmap keeps retrying until the
				// mouse is inside and data exists.
				if (this.MainCashItemSeries == null || !this.MouseIn || this.HoverWindowXValue <= 0.00 || this.MainCashItemSeries.CashItem.historicalData.Count == 0)
					return;

				if (this.tpoChartRenderer == null)
					return;

				var profile = this.tpoChartRenderer.HoveredProfile;
				if (profile != null)
				{
					// Profile times are kept in UTC and converted to the chart's time zone for
					// display.
					this.tpoChartInfoWindowRenderer.Update(HeaderTimeText, Core.Instance.TimeUtils.ConvertFromUTCToTimeZone(profile.LeftTime, this.CurrentTimeZone).ToString());
					this.tpoChartInfoWindowRenderer.Update(HeaderCountText, profile.TPO.ToString());
					// Stored so TickAsync can tell when the hovered profile's count has changed.
					this.lastTPOCount = profile.TPO;
					this.tpoChartInfoWindowRenderer.Update(VAHText, this.Instrument.FormatPrice(profile.VolumeAreaUpperPrice, this.Model));
					this.tpoChartInfoWindowRenderer.Update(VALText, this.Instrument.FormatPrice(profile.VolumeAreaDownPrice, this.Model));
					this.tpoChartInfoWindowRenderer.Update(POCText, this.Instrument.FormatPrice(profile.POCLevel, this.Model));
					this.tpoChartInfoWindowRenderer.Update(MidPointText, this.Instrument.FormatPrice(profile.MidPointLevel, this.Model));
					this.tpoChartInfoWindowRenderer.Update(RangeText, this.Instrument.FormatPrice(profile.RF, this.Model));

					// Volume, delta and trades come from the historical data and the model's
					// sessions. When no volume info is found, these three fields are left blank.
					var vInfo = profile.GetTPOChartItemVolumeInfo(this.MainCashItemSeries.CashItem.historicalData, this.Model.SessionsContainer);
					if (vInfo != null)
					{
						this.tpoChartInfoWindowRenderer.Update(VolumeText, this.FormattedValueProvider.FormatQuantity(vInfo.TotalVolume, this.Instrument, VolumeAnalysisUtils.DisplayInLots));
						this.tpoChartInfoWindowRenderer.Update(DeltaText, this.FormattedValueProvider.FormatQuantity(vInfo.TotalDelta, this.Instrument, VolumeAnalysisUtils.DisplayInLots));
						this.tpoChartInfoWindowRenderer.Update(TradesText, this.FormattedValueProvider.FormatQuantity(vInfo.TotalTrades, this.Instrument, VolumeAnalysisUtils.DisplayInLots));
					}
					else
					{
						this.tpoChartInfoWindowRenderer.Update(VolumeText, string.Empty);
						this.tpoChartInfoWindowRenderer.Update(DeltaText, string.Empty);
						this.tpoChartInfoWindowRenderer.Update(TradesText, string.Empty);
					}
				}
				else
				{
					this.tpoChartInfoWindowRenderer.Update(HeaderTimeText, string.Empty);
					this.tpoChartInfoWindowRenderer.Update(HeaderCountText, string.Empty);
					// -1 means no count is shown, so TickAsync's comparison will not match a real
					// count.
					this.lastTPOCount = -1;

					this.tpoChartInfoWindowRenderer.Update(VAHText, string.Empty);
					this.tpoChartInfoWindowRenderer.Update(VALText, string.Empty);
					this.tpoChartInfoWindowRenderer.Update(POCText, string.Empty);
					this.tpoChartInfoWindowRenderer.Update(MidPointText, string.Empty);
					this.tpoChartInfoWindowRenderer.Update(RangeText, string.Empty);

					this.tpoChartInfoWindowRenderer.Update(VolumeText, string.Empty);
					this.tpoChartInfoWindowRenderer.Update(DeltaText, string.Empty);
					this.tpoChartInfoWindowRenderer.Update(TradesText, string.Empty);
				}

				// Recorded only after the panel is filled. An exception skips this line, and the
				// next draw tries again.
				this.lastTPO = this.tpoChartRenderer.HoveredProfile;
			}
			catch (Exception ex)
			{
				// Errors are logged instead of thrown, so a failed panel update does not break
				// drawing or mouse handling.
				Core.Instance.Loggers.Log(ex);
			}
		}

		/// <summary>
		/// Handles the OnScaleMouseMove event of the PriceScaleRenderer control.
		/// </summary>
		private void PriceScaleRenderer_OnScaleMouseMove()
		{
			// A scale mouse move turns on the custom step and records the current step as the base
			// for the next drag change.
			if (!this.TPOChartSettings.UseCustomStep)
			{
				this.TPOChartSettings.UseCustomStep = true;
			}

			this.pointMovFromCustomStep = this.TPOChartSettings.CustomStep;
		}

		/// <summary>
		/// Handles the OnScaleMovingStart event of the PriceScaleRenderer control.
		/// </summary>
		/// <param name="d">The d.</param>
		private void PriceScaleRenderer_OnScaleMovingStart(double d)
		{
			// The drag distance divided by 10 and rounded gives the number of increments. For
			// example, 37 gives 4 and -14 gives -1; Math.Round rounds halves to even, so 25 gives
			// 2.
			var n = GetNewPointCustomStep(this.pointMovFromCustomStep, (int)Math.Round(d / 10));

			if (this.TPOChartSettings.CustomStep != n)
			{
				// Both countdowns are set before the step changes, so any setting-change event
				// raised by the assignment finds a pending delay and skips the immediate copy.
				this.pointMovToCustomStep = 4;
				this.volumeAnalysisStepSyncDelay = 3;

				this.TPOChartSettings.CustomStep = n;

				if (this.MainCashItemSeries != null && this.MainCashItemSeries.CashItem != null)
				{
					((TPOChartCasheItem)this.MainCashItemSeries.CashItem).RecalculateExistingProfiles();
				}

				this.RedrawBuffer();
			}
		}

		/// <summary>
		/// Moves one increment at a time, and each increment is sized from the current value's
		/// band, so crossing a band edge changes the size. For example, 18 with +2 goes 18 to 20,
		/// then 20 to 25. 20 with -2 goes 20 to 15, then 15 to 13. 1 with -3 reaches -2 and is
		/// clamped to 1.
		/// </summary>
		private static int GetNewPointCustomStep(int currentStep, int delta)
		{
			var newPointCustomStep = currentStep;

			for (var i = 0; i < Math.Abs(delta); i++)
			{
				newPointCustomStep += (delta < 0 ? -1 : 1) * GetMultiplicatorForPointCustomStep(newPointCustomStep);
			}

			return Math.Max(1, newPointCustomStep);
		}

		/// <summary>
		/// Increment size by band: 1 below 10 (zero and negatives included), then 2, 5 and 10 and
		/// so on, with bands at 10, 20, 100, 200 and 500 times a power of ten, up to 100000 at one
		/// million and above. For example, 150 gives 10 and 750 gives 50.
		/// </summary>
		private static int GetMultiplicatorForPointCustomStep(int currentStep)
		{
			var multiplicator = 1;

			if (currentStep >= 10 && currentStep < 20)
				multiplicator = 2;
			else if (currentStep >= 20 && currentStep < 100)
				multiplicator = 5;
			else if (currentStep >= 100 && currentStep < 200)
				multiplicator = 10;
			else if (currentStep >= 200 && currentStep < 500)
				multiplicator = 20;
			else if (currentStep >= 500 && currentStep < 1000)
				multiplicator = 50;
			else if (currentStep >= 1000 && currentStep < 2000)
				multiplicator = 100;
			else if (currentStep >= 2000 && currentStep < 5000)
				multiplicator = 200;
			else if (currentStep >= 5000 && currentStep < 10000)
				multiplicator = 500;
			else if (currentStep >= 10000 && currentStep < 20000)
				multiplicator = 1000;
			else if (currentStep >= 20000 && currentStep < 50000)
				multiplicator = 2000;
			else if (currentStep >= 50000 && currentStep < 100000)
				multiplicator = 5000;
			else if (currentStep >= 100000 && currentStep < 200000)
				multiplicator = 10000;
			else if (currentStep >= 200000 && currentStep < 500000)
				multiplicator = 20000;
			else if (currentStep >= 500000 && currentStep < 1000000)
				multiplicator = 50000;
			else if (currentStep >= 1000000)
				multiplicator = 100000;
			return multiplicator;
		}
		#endregion //Private methods
	}

	
}
