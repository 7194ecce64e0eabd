/*
 * Draws a volume profile histogram inside a rectangle tool on a chart, with four controls that
 * take mouse input and two labels below it. Settings changes, move finishes and tool creation only
 * raise flags. The next Draw→DrawProfile pass turns those flags into one StartRecalculate request
 * on the shared CustomProfileDataCacheTool, then shows either a status text or the finished
 * histogram from that tool's task result. The chart is captured on the first draw, and its mouse
 * events are then forwarded to the controls. Toggling a control writes straight into the tool's
 * HistogramSettings, which UpdateControls reads back every frame.
 */
namespace 걤
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using 걼;
	using TradingPlatform.BusinessLayer;
	using TradingPlatform.BusinessLayer.Chart;
	using TradingPlatform.PresentationLayer.Plugins;
	using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils;
	using TradingPlatform.PresentationLayer.Renderers.Chart;

	internal class 걤걙 : RectangleToolView, 걼걳
	{
		private string waitingText;
		private string loadingText;
		private string emptyResultText;
		/// <summary>
		/// Holds the state shared with the chart tool: anchor points, histogram settings and the
		/// calculation task. It is set by the constructor from the tool passed in.
		/// </summary>
		private CustomProfileDataCacheTool profileDataCacheTool;
		private VolumeProfileHistogramRenderer histogramRenderer;
		/// <summary>
		/// Index (0 or 1) of the anchor point with the smaller screen X, with rightPointIndex as
		/// its partner. Both are recomputed at the start of every DrawProfile and then index Points
		/// and screenPoints.
		/// </summary>
		private int leftPointIndex;
		/// <summary>
		/// Set by 걼, ProcessMoveFinish and OnFinishCreationTool, and consumed and cleared by the
		/// next DrawProfile, so several requests made between frames cause only one recalculation.
		/// </summary>
		private bool needRecalculation;
		/// <summary>
		/// Passed as the reload argument of StartRecalculate and cleared together with
		/// needRecalculation.
		/// </summary>
		private bool reloadRequested;
		/// <summary>
		/// Screen area of the histogram, rebuilt every frame by UpdateHistogramRectangle. The
		/// controls and the total label are placed from its bottom edge.
		/// </summary>
		private RectangleF histogramRectangle;
		private 걤걭 fieldSelector;
		private 걤걹 stepSelector;
		private 걼겞 valueAreaButton;
		private 걼겞 pocRayButton;
		/// <summary>
		/// Null until the first DrawProfile. Mouse subscription, UpdateControls and CanProcessMouse
		/// rely on it being set.
		/// </summary>
		private Chart chart;
		private 걼겡 statusLabel;
		private 걼겡 totalLabel;

		public override string Title
		{
			get
			{
				var defaultTitle = j.ll.걥겔();
				return defaultTitle;
			}
		}

		/// <summary>
		/// Reads and writes go straight to the tool. GetFieldMenuItems falls back to this value
		/// while chart is still null.
		/// </summary>
		public SymbolVolumeType SymbolVolumeType
		{
			get
			{
				return this.profileDataCacheTool.SymbolVolumeType;
			}
			set
			{
				this.profileDataCacheTool.SymbolVolumeType = value;
			}
		}

		/// <summary>
		/// Starts at 1 so that the two indices differ before the first UpdateHistogramRectangle.
		/// </summary>
		private int rightPointIndex = 1;

		internal 걤걙(DataCacheTool tool)
			: base(tool)
		{
			// The tool must be a CustomProfileDataCacheTool; otherwise the as-cast yields null and
			// the next statement throws.
			this.profileDataCacheTool = tool as CustomProfileDataCacheTool;

			var customProfileToolDataCacheTool = this.profileDataCacheTool;
			// Appends HandleSettingsChanged to any existing delegate rather than replacing it, so
			// earlier subscribers keep receiving calls.
			customProfileToolDataCacheTool.OnSettingsChanged = (Action)Delegate.Combine(customProfileToolDataCacheTool.OnSettingsChanged, new Action(this.HandleSettingsChanged));
			this.histogramRenderer = new VolumeProfileHistogramRenderer();
			this.histogramRectangle = default;
			this.fieldSelector = new 걤걭()
			{
				MenuItemsProvider = this.GetFieldMenuItems,
			};
			// Starts in the tool's ShowValueArea state, and UpdateControls keeps resyncing it
			// every frame.
			this.valueAreaButton = new 걼겞()
			{
				IsActive = this.profileDataCacheTool.HistogramSettings.ShowValueArea,
			};
			this.valueAreaButton.ActiveChanged += this.OnValueAreaToggled;
			this.pocRayButton = new 걼겞();
			this.pocRayButton.ActiveChanged += this.OnPocRayToggled;
			this.stepSelector = new 걤걹()
			{
				SettingItemProvider = this.GetStepSettingItem,
			};
			this.stepSelector.ContextMenuSettingsChanged += this.OnCustomStepChanged;
			this.statusLabel = new 걼겡();
			this.totalLabel = new 걼겡()
			{
				Alignment = global::TradingPlatform.PresentationLayer.Plugins.NativeHorizontalAlignment.Right,
			};
			// Runs after every control exists, so Localize fills the button texts as well as the
			// status strings.
			this.Localize();
		}

		protected void DrawProfile(Graphics graphics, ChartWindow window, ChartRendererDrawingAdvancedParams parameters)
		{
			// The first draw captures the chart, hands it to the step selector and attaches the
			// mouse handlers. Later draws skip this because chart is no longer null.
			if (this.chart == null)
			{
				this.chart = parameters.EvnorixChart;
				this.stepSelector.Chart = this.chart;
				this.SubscribeToChart(this.chart);
			}

			// Must run before the recalculation block, which reads the leftPointIndex and
			// rightPointIndex set here.
			this.UpdateHistogramRectangle(window);

			if (this.needRecalculation)
			{
				var cashItemSeries = (ChartCashItemSeries)parameters.MainPriceRenderer.Series;

				// Point X values hold time ticks; they are cast to long and converted into
				// fractional bar indices.
				var leftTime = (long)this.profileDataCacheTool.Points[this.leftPointIndex][0];
				var rightTime = (long)this.profileDataCacheTool.Points[this.rightPointIndex][0];

				// When the right edge lies before the series' LeftRelativeBorder, no request is
				// made, but the flags below are still cleared, so the pending request is dropped.
				if (rightTime >= cashItemSeries.LeftRelativeBorder)
				{
					// We need to use Math.Floor to show custom profile volume levels on the place where it was specified
					int leftBarIndex = Math.Max((int)Math.Floor(window.PointsConverter.GetBarIndex(leftTime)), 0);
					// Both indices are floored and clamped at 0: a bar index of 12.7 becomes 12,
					// and -3.4 becomes 0.
					int rightBarIndex = Math.Max((int)Math.Floor(window.PointsConverter.GetBarIndex(rightTime)), 0);

					long startTime = 0;
					long endTime = 0;

					long dummyTime = 0;

					// startTime takes the first out value for the left bar and endTime the second
					// out value for the right bar. The unused slot of each call goes to dummyTime,
					// which is reset between the two calls.
					cashItemSeries.GetTime(leftBarIndex, ref startTime, ref dummyTime);
					dummyTime = 0;
					cashItemSeries.GetTime(rightBarIndex, ref dummyTime, ref endTime);

					// Both times are built as UTC ticks; the chart's custom tick size and sessions
					// are passed through unchanged.
					this.profileDataCacheTool.StartRecalculate(
						parameters.Symbol,
						new DateTime(startTime, DateTimeKind.Utc),
						new DateTime(endTime, DateTimeKind.Utc),
						this.reloadRequested,
						parameters.EvnorixChart.Model.CustomTickSize,
						parameters.EvnorixChart.Model.SessionsContainer);
				}

				this.needRecalculation = false;
				this.reloadRequested = false;
			}

			// While the tool is selected for movement or is being dragged, fill is set and nothing
			// else is drawn: no controls, no status and no histogram.
			if (this.movement.IsSelected || this.movement.Moving)
			{
				this.profileDataCacheTool.fill = true;

				return;
			}

			// Cleared on every ordinary frame, so fill stays true only during movement.
			this.profileDataCacheTool.fill = false;

			// Pulls the field name and toggle states from the settings on each frame, so changes
			// made elsewhere appear without any event.
			this.UpdateControls();

			if (this.selection.CurrentState == SelectionState.Selected)
			{
				// Controls sit 8 px below the histogram and are chained left to right with 5 px
				// gaps. Each is placed from the previous control's ClientRectangle as laid out by
				// its own draw call just above.
				this.fieldSelector.겅(graphics, (int)this.histogramRectangle.X, (int)this.histogramRectangle.Bottom + 8);
				this.valueAreaButton.겅(graphics, this.fieldSelector.ClientRectangle.Right + 5, this.fieldSelector.ClientRectangle.Y);
				this.pocRayButton.겅(graphics, this.valueAreaButton.ClientRectangle.Right + 5, this.valueAreaButton.ClientRectangle.Y);
				this.stepSelector.겅(graphics, this.pocRayButton.ClientRectangle.Right + 5, this.pocRayButton.ClientRectangle.Y);
			}

			// Only the first matching state is shown, checked in the order waiting, loading,
			// empty. Each one shows its text and returns before any histogram is drawn.
			if (this.profileDataCacheTool.IsTaskWaiting)
			{
				this.DrawStatus(graphics, this.waitingText);
				return;
			}

			if (this.profileDataCacheTool.IsTaskLoading)
			{
				this.DrawStatus(graphics, this.loadingText);
				return;
			}

			if (this.profileDataCacheTool.IsTaskResultEmpty)
			{
				this.DrawStatus(graphics, this.emptyResultText);
				return;
			}

			if (this.profileDataCacheTool.TaskWasLoaded)
			{
				var param = new VolumeProfileHistogramParameters()
				{
					VolumeAnalysisData = this.profileDataCacheTool.CurrentCalculationTask.Result,
					Settings = this.profileDataCacheTool.HistogramSettings,
				};

				ChartSeriesDataConverter chartSeriesDataConverter = null;
				// Log and Relative price scales get their matching converter; any other data type
				// leaves the converter null.
				if (parameters.MainPriceRenderer.cashSettings.DataType == ChartCashItemSeriesDataType.Log)
				{
					chartSeriesDataConverter = parameters.EvnorixChart.cashItemSeriesSettings.logDataConverter;
				}
				else if (parameters.MainPriceRenderer.cashSettings.DataType == ChartCashItemSeriesDataType.Relative)
				{
					chartSeriesDataConverter = parameters.EvnorixChart.cashItemSeriesSettings.relativeDataConverter;
				}

				// The price bounds come from the first two anchor points, whichever is higher.
				// They clip both the histogram and the total.
				var minPrice = Math.Min(this.profileDataCacheTool.Points[0][1], this.profileDataCacheTool.Points[1][1]);
				var maxPrice = Math.Max(this.profileDataCacheTool.Points[0][1], this.profileDataCacheTool.Points[1][1]);

				this.histogramRenderer.DrawVolumeProfileHistogram(new VolumeProfileHistogramParameters[]
					{
						param,
					},
					parameters.Symbol,
					graphics,
					window,
					chartSeriesDataConverter,
					this.histogramRectangle,
					this.profileDataCacheTool.CustomStep,
					this.chart.Model.CurrentSymbolTickSize,
					parameters.DrawPointers,
					1d,
					null,
					false,
					parameters.formattedValueProvider,
					minPrice,
					maxPrice);

				// The total sums the chosen field over the price levels inside [minPrice,
				// maxPrice], inclusive. With levels 10, 11 and 12 and bounds 10.5 to 12, only 11
				// and 12 are added.
				if (this.profileDataCacheTool.ShowTotal)
				{
					double totalValue = 0;

					foreach (var item in param.VolumeAnalysisData.PriceLevels)
					{
						if (item.Key < minPrice || item.Key > maxPrice)
						{
							continue;
						}

						totalValue += item.Value.GetValue(param.Settings.Field);
					}

					this.totalLabel.Text = VolumeAnalysisUtils.GetValueString(totalValue, param.Settings.Field, parameters.Symbol, parameters.formattedValueProvider);
					// Placed 3 px left of the histogram, at the same height as the field selector.
					this.totalLabel.겅(graphics, (int)this.histogramRectangle.X - 3, (int)this.histogramRectangle.Bottom + 8);
				}
			}
		}

		public override void ProcessMoveFinish()
		{
			// A move of an unselected tool doesn't request a recalculation.
			if (this.selection.CurrentState == SelectionState.Selected)
			{
				this.needRecalculation = true;
			}

			base.ProcessMoveFinish();
		}

		public override void OnFinishCreationTool()
		{
			// A freshly created tool always requests its first calculation.
			this.needRecalculation = true;
			base.OnFinishCreationTool();
		}

		public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			// A tool with two anchor points is expanded once into four corners. Points 0 and 1
			// stay diagonal, corner 2 shares point 0's time and corner 3 shares point 1's time.
			// Point 1 and corner 2 get point 1's price raised by 500 ticks, for example by 125
			// with a 0.25 tick size. After this, Points has four entries, so the branch doesn't
			// repeat.
			if (this.profileDataCacheTool.Points.Length == 2)
			{
				List<double[]> points = new List<double[]>()
				{
					new double[]
					{
						this.profileDataCacheTool.Points[0][0],
						this.profileDataCacheTool.Points[0][1]
					},
					new double[]
					{
						this.profileDataCacheTool.Points[1][0],
						this.profileDataCacheTool.Points[1][1] + this.profileDataCacheTool.Symbol.TickSize * 500
					},
					new double[]
					{
						this.profileDataCacheTool.Points[0][0],
						this.profileDataCacheTool.Points[1][1] + this.profileDataCacheTool.Symbol.TickSize * 500
					},
					new double[]
					{
						this.profileDataCacheTool.Points[1][0],
						this.profileDataCacheTool.Points[0][1]
					},
				};

				this.profileDataCacheTool.Points = points.ToArray();
				// screenPoints is resized to match and refilled from the new points, since
				// UpdateHistogramRectangle reads index leftPointIndex + 2.
				this.screenPoints = new int[4][];

				for (int i = 0; i < this.screenPoints.Length; i++)
				{
					this.screenPoints[i] = new int[2];
				}

				this.UpdateScreenPointsALL(ww, null, false);
			}

			// ShowTotalInfo is consumed once: it switches ShowTotal on and is then reset, so later
			// draws keep ShowTotal as the source.
			if (this.profileDataCacheTool.HistogramSettings.ShowTotalInfo)
			{
				this.profileDataCacheTool.HistogramSettings.ShowTotalInfo = false;
				this.profileDataCacheTool.ShowTotal = true;
			}

			base.Draw(gr, ww, param);
			// DrawProfile runs after base.Draw, so what it paints lands over what the base drew.
			this.DrawProfile(gr, ww, param);
		}

		public override void OnThemeChanged()
		{
			base.OnThemeChanged();

			// Each control's parameterless 겅 is called; for the 걼겞 buttons this reloads the font
			// and colours from the current theme.
			this.fieldSelector.겅();
			this.valueAreaButton.겅();
			this.stepSelector.겅();
			this.pocRayButton.겅();
			this.statusLabel.겅();
			this.totalLabel.겅();
		}

		public override void Localize()
		{
			// The null checks let this run while the buttons are not yet created.
			if (this.valueAreaButton != null)
			{
				this.valueAreaButton.Text = loc._(j.ll.걥걏(), null, j.ll.걥겆());
			}

			if (this.pocRayButton != null)
			{
				this.pocRayButton.Text = loc._(j.ll.겨걾(), null, j.ll.걥겆());
			}

			this.waitingText = loc._(j.ll.걥겻(), null, j.ll.걥겆());
			this.loadingText = loc._(j.ll.걥걝(), null, j.ll.걥겆());
			this.emptyResultText = loc._(j.ll.겵겜(), null, j.ll.걥겆());
			// The step text is rebuilt here too, because it embeds the current CustomStep value in
			// a formatted string.
			this.UpdateStepText();

			base.Localize();
		}

		public override void Dispose()
		{
			// If DrawProfile never ran, chart is null and UnsubscribeFromChart returns without
			// doing anything.
			this.UnsubscribeFromChart(this.chart);

			base.Dispose();
		}

		/// <summary>
		/// Only raises flags; the recalculation starts on the next DrawProfile, and the last reload
		/// value given before that frame wins.
		/// </summary>
		public void 걼(bool reload)
		{
			this.needRecalculation = true;
			this.reloadRequested = reload;
		}

		private void HandleSettingsChanged()
		{
			// A settings change recalculates without reload and refreshes the step text, which
			// shows CustomStep.
			this.걼(false);
			this.UpdateStepText();
		}

		private void DrawStatus(Graphics graphics, string text)
		{
			this.statusLabel.Text = text;
			// Placed right of the step selector at its last laid-out position, even when the
			// selector wasn't drawn in this frame.
			this.statusLabel.겅(graphics, this.stepSelector.ClientRectangle.Right + 5, this.stepSelector.ClientRectangle.Y);
		}

		public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
		{
			// While the tool is selected, a hit on any of the four controls counts as a hit on the
			// tool. The labels are not checked.
			if (this.selection.CurrentState == SelectionState.Selected)
			{
				if (this.fieldSelector.ClientRectangle.Contains(x, y))
				{
					return true;
				}
				if (this.valueAreaButton.ClientRectangle.Contains(x, y))
				{
					return true;
				}
				if (this.pocRayButton.ClientRectangle.Contains(x, y))
				{
					return true;
				}
				if (this.stepSelector.ClientRectangle.Contains(x, y))
				{
					return true;
				}
			}

			return base.IsSelectCheck(x, y, screenRect);
		}

		private void UpdateHistogramRectangle(ChartWindow window)
		{
			// The left point is the one with the smaller screen X; on a tie, index 0 is taken as
			// left.
			this.leftPointIndex = this.screenPoints[0][0] > this.screenPoints[1][0] ? 1 : 0;
			this.rightPointIndex = this.screenPoints[0][0] > this.screenPoints[1][0] ? 0 : 1;

			int widthDifference = Math.Abs(this.screenPoints[this.leftPointIndex][0] - this.screenPoints[this.rightPointIndex][0]);
			// With anchors at X 300 and 100, the left index is 1 and widthDifference is 200. A
			// WidthPercent of 50 gives width 200·0.5−5 = 95, and the Right position gives deltaX
			// 200−95−5 = 100, otherwise 0.
			float width = (widthDifference * (this.profileDataCacheTool.WidthPercent / 100f)) - 5;
			float deltaX = this.profileDataCacheTool.HistogramSettings.Position == (int)HistogramPosition.Right ? widthDifference - width - 5 : 0;

			// Half a tick in pixels, rounded: a YScale of 40 and a tick of 0.25 give 5, which is
			// added above and below the rectangle.
			int borderGap = (int)Math.Round(window.YScale * this.profileDataCacheTool.Symbol.TickSize * 0.5);

			// Y takes the upper of the two corners that share the left point's time;
			// leftPointIndex + 2 is that corner in the four-point layout built by Draw. Height is
			// the vertical span between the diagonal anchors plus twice borderGap.
			this.histogramRectangle = new RectangleF()
			{
				X = this.screenPoints[this.leftPointIndex][0] + 2.5f + deltaX,
				Y = (this.screenPoints[this.leftPointIndex][1] < this.screenPoints[this.leftPointIndex + 2][1] ? this.screenPoints[this.leftPointIndex][1] : this.screenPoints[this.leftPointIndex + 2][1]) - borderGap,
				Height = Math.Abs(this.screenPoints[this.leftPointIndex][1] - this.screenPoints[this.rightPointIndex][1]) + (2 * borderGap),
				Width = width,
			};
		}

		private void UpdateStepText()
		{
			if (this.stepSelector == null)
			{
				return;
			}

			// Formats CustomStep into a looked-up format string.
			this.stepSelector.Text = string.Format(loc._(j.ll.걥걃(), null, j.ll.걥겆()), this.profileDataCacheTool.CustomStep);
		}

		private void UpdateControls()
		{
			// The field name is looked up with the chart symbol's volume type, so chart must be
			// set; DrawProfile ensures this before calling.
			this.fieldSelector.Text = VolumeAnalysisUtils.GetLocalized(this.profileDataCacheTool.HistogramSettings.Field, this.chart.Model.Symbol.VolumeType);
			this.valueAreaButton.IsActive = this.profileDataCacheTool.HistogramSettings.ShowValueArea;
			this.pocRayButton.IsActive = this.profileDataCacheTool.HistogramSettings.ShowPOCRay;
		}

		private void OnFieldSelected(NativeMenuItem menuItem)
		{
			object objectTag = menuItem.Tag;
			// Menu items whose Tag isn't a VolumeAnalysisField are ignored.
			if (objectTag is VolumeAnalysisField)
			{
				var volumeAnalysisField = (VolumeAnalysisField)objectTag;
				this.profileDataCacheTool.HistogramSettings.Field = volumeAnalysisField;
			}
		}

		private void OnPocRayToggled(걼겞 button)
		{
			this.profileDataCacheTool.HistogramSettings.ShowPOCRay = button.IsActive;
		}

		private void OnValueAreaToggled(걼겞 button)
		{
			// An active button maps to BordersOnly and an inactive one to None.
			this.profileDataCacheTool.HistogramSettings.ValueAreaView = button.IsActive ? VolumeProfileValueAreaView.BordersOnly : VolumeProfileValueAreaView.None;
		}

		private void OnCustomStepChanged(object value)
		{
			// Non-int values and an unchanged step are ignored, so choosing the same value again
			// doesn't start a recalculation.
			if (value is int)
			{
				int intValue = (int)value;
				if (!intValue.Equals(this.profileDataCacheTool.CustomStep))
				{
					this.profileDataCacheTool.CustomStep = intValue;
					this.HandleSettingsChanged();
				}
			}
		}

		private List<NativeMenuItem> GetFieldMenuItems()
		{
			// Before the first draw, chart is null, so the tool's own volume type is used.
			var selectedSymbolVolumeType = this.chart == null ? this.SymbolVolumeType : this.chart.Model.Symbol.VolumeType;

			// Each item carries its field in Tag and routes its action to OnFieldSelected.
			var dataSource = VolumeAnalysisUtils.VolumeAnalysisResultItemFieldTypes(false, false, true, false).Select(field => new NativeMenuItem()
			{
				Text = VolumeAnalysisUtils.GetLocalized(field, selectedSymbolVolumeType),
				Tag = field,
				Action = this.OnFieldSelected,
			});

			return dataSource.ToList();
		}

		private SettingItem GetStepSettingItem()
		{
			// The step item is looked up by name and GetCopy is taken. The cast below throws if
			// the item is not a SettingItemInteger.
			var settingItem = this.profileDataCacheTool.Settings.GetItemByName(j.ll.걼걱()).GetCopy();
			settingItem.SeparatorGroup = null;
			((SettingItemInteger)settingItem).UseTradingNumeric = true;

			return settingItem;
		}

		private void SubscribeToChart(Chart targetChart)
		{
			// Handlers are attached to this.chart, which DrawProfile sets just before calling this
			// method.
			if (this.chart == null)
			{
				return;
			}

			this.chart.MouseClick += this.OnChartMouseClick;
			this.chart.MouseMove += this.OnChartMouseMove;
			this.chart.MouseDown += this.OnChartMouseDown;
		}

		private void UnsubscribeFromChart(Chart targetChart)
		{
			if (this.chart == null)
			{
				return;
			}

			this.chart.MouseClick -= this.OnChartMouseClick;
			this.chart.MouseMove -= this.OnChartMouseMove;
			this.chart.MouseDown -= this.OnChartMouseDown;
		}

		/// <summary>
		/// The mouse handlers forward each event to the four controls in the same order. For the 걼겞
		/// buttons, move updates the hover state, down sets the pressed state and click flips the
		/// toggle.
		/// </summary>
		private void OnChartMouseMove(object sender, ChartMouseNativeEventArgs e)
		{
			if (!this.CanProcessMouse())
			{
				return;
			}

			this.fieldSelector.겅(e);
			this.valueAreaButton.겅(e);
			this.stepSelector.겅(e);
			this.pocRayButton.겅(e);
		}

		private void OnChartMouseDown(object sender, ChartMouseNativeEventArgs e)
		{
			if (!this.CanProcessMouse())
			{
				return;
			}

			this.fieldSelector.걤(e);
			this.valueAreaButton.걤(e);
			this.stepSelector.걤(e);
			this.pocRayButton.걤(e);
		}

		private void OnChartMouseClick(object sender, ChartMouseNativeEventArgs e)
		{
			if (!this.CanProcessMouse())
			{
				return;
			}

			this.fieldSelector.걼(e);
			this.valueAreaButton.걼(e);
			this.stepSelector.걼(e);
			this.pocRayButton.걼(e);
		}

		private bool CanProcessMouse()
		{
			// Mouse input is handled only when the tool is selected but not for movement, has a
			// symbol, and that symbol equals the chart's instrument. chart is non-null here
			// because the handlers are attached only after it is captured.
			if (!this.movement.IsSelected && this.selection.CurrentState == SelectionState.Selected)
			{
				if (this.dataCacheTool?.Symbol != null)
				{
					return this.dataCacheTool.Symbol.Equals(this.chart.Instrument);
				}
			}

			return false;
		}
	}
}
