/*
 * Drives a chart's overlays, mouse input, live quote updates and reactions to model changes, and
 * swaps the price series that every renderer shares. ReplaceCashItem builds a new series, hands it
 * to each renderer, window converter and indicator, and only then disposes the old ones. Overlays
 * are admitted against a licence-derived cap, and their Allowed flags are rebalanced whenever one
 * is removed. Mouse handlers give the renderers in renderersList the first chance at an event
 * before the base class. A left-button press inside a window sets MouseState to Moving, and later
 * moves then pan and rescale that window until the button is released.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Timers;
	using TradingPlatform.BusinessLayer;
	using TradingPlatform.BusinessLayer.Chart;
	using TradingPlatform.BusinessLayer.Native;
	using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.View;
	using TradingPlatform.BusinessLayer.Utils;
	using TradingPlatform.PresentationLayer.Plugins;

	/// <summary>
	/// Chart object that allows rendering and providing all types of charts for custom UI element or any cross-platform UI framework.
	/// </summary>
	public partial class Chart : ChartBase, ICustomizable, IScrollableChart, ICrosshairable, IMvcView<ModelDataType>, IChart
	{
		/// <summary>
		/// Replaces cash item with new one
		/// </summary>
		public LoadingHistoryMode ReplaceCashItem(CashItem newCashItem, object token = null, bool forceReload = false, bool outerReplace = true)
		{
			// The method returns Finish on every path, including when there is no model.
			LoadingHistoryMode mode = LoadingHistoryMode.Finish;

			if (this.Model == null)
				return mode;

			// Both old series are captured before any reassignment so they can be disposed once
			// nothing points at them.
			ChartCashItemSeries oldChartSeries = this.mainPriceRenderer?.Series as ChartCashItemSeries;
			ChartCashItemSeries prevChartSeries = this.PreviewRenderer?.priceRenderer.Series as ChartCashItemSeries;

			//Create new series
			ChartCashItemSeries newSeries = this.ChartCashItemSeriesFactory(newCashItem, token, forceReload);

			// Carrying the old ChartScreenData over lets the new series start from the same screen
			// state instead of a fresh one.
			if (oldChartSeries != null)
				newSeries.ChartScreenData = oldChartSeries.ChartScreenData;

			//atach new series
			this.mainPriceRenderer.Series = newSeries;
			this.volumeBarsRenderer.EvnorixChartSeries = newSeries;

			OnReplaceCacheItemSeries?.Invoke(newSeries);

			//Update all renderers connected to the series
			this.windowsContainer.scrollerRenderer.Series = newSeries;
			this.windowsContainer.timeScaleRenderer.Series = newSeries;

			// A preview that had a series (disposed below) takes the new one; one without stays so.
			if (prevChartSeries != null)
				this.PreviewRenderer.priceRenderer.Series = newSeries;

			// Each window gets a new points converter bound to the new series, because converters
			// hold the series they were built with.
			foreach (ChartWindow window in this.windowsContainer.Windows)
				window.PointsConverter = new CashItemPointsCoverter(window, newSeries);

			foreach (ChartIndicatorRenderer indicatorRenderer in this.IndicatorRenderers)
				indicatorRenderer.Series = newSeries;

			// Disposal happens only after every renderer, window and indicator has switched over,
			// so none of them is left holding a disposed series.
			if (oldChartSeries != null)
				oldChartSeries.Dispose();

			if (prevChartSeries != null)
				prevChartSeries.Dispose();

			Refresher();

			return mode;
		}

		/// <summary>
		/// Event that is being rasied after Cash item's series changed
		/// </summary>
		public event Action<ChartCashItemSeries> OnReplaceCacheItemSeries;

		/// <summary>
		/// Event that is being rasied after History loading
		/// </summary>
		public event Action<CashItem, bool> LoadHistoryNewFinished;

		/// <summary>
		/// Event history loading finish method 
		/// </summary>
		protected void OnLoadHistoryNewFinished(CashItem cashItem, bool forceRefresh)
		{
			this.LoadHistoryNewFinished?.Invoke(cashItem, forceRefresh);
		}

		/// <summary>
		/// Event that is being rasied after data loading finished, included indicators, tools
		/// </summary>
		public event Action AllLoadingFinished;

		/// <summary>
		/// List of overlays
		/// </summary>
		public List<ChartOverlay> Overlays => this.allIndicatorsOverlays;

		/// <summary>
		/// Active overlay that received mouse down event
		/// </summary>
		public ChartOverlay ActiveOverlay
		{
			get => this.activeOverlay;
			set
			{
				// Focus follows the active overlay only when some overlay is already focused;
				// otherwise FocusedOverlay stays null.
				this.activeOverlay = value;

				if (this.FocusedOverlay != null)
					this.FocusedOverlay = value;
			}
		}

		/// <summary>
		/// Add overlay symbol to chart.
		/// </summary>
		public ChartOverlay AddOverlaySymbol(ChartOverlay overlay, bool callUpdateOverlays, bool isRestored = false)
		{
			// The new overlay is admitted only while the overlays already marked Allowed are fewer
			// than the cap. For example, with a cap of 1 and one allowed overlay, 1 < 1 fails.
			int max = this.GetMaxOverlaysCountAllowed();
			int current = this.GetAllowedOverlaysCount();
			overlay.Allowed = current < max;

			if (!overlay.Allowed)
			{
				string message = $"Only {max} overlays are allowed";
				Core.Instance.Licences.OnLicenceCheckError(message, string.Empty);

				// A rejected overlay that is being restored is still added, but with Allowed
				// false. A new one is reported to the licence check and not added, and null is
				// returned.
				if (!isRestored)
				{
					return null;
				}
			}

			try
			{
				var existingOverlaysWindows = this.overlayStorageRenderer.OverlaysWindows;

				// The overlay's window goes into the storage renderer's list and the overlay into
				// Overlays, so RemoveOverlay must take both out again.
				existingOverlaysWindows.Add(overlay.Window);
				this.Overlays.Add(overlay);
				this.TryUpdateCrosshairListeners();

				// Update layout
				this.LayoutWindowsContainers();

				if (callUpdateOverlays)
				{
					this.UpdateOverlays();
				}

				this.bg.IsDirty = true;
			}
			catch (Exception ex)
			{
				// A failure during layout or reload is logged, and the overlay is still returned
				// to the caller.
				Core.Instance.Loggers.Log(ex, "(Renderers) Chart.AddOverlaySymbol()", LoggingLevel.Error);
			}

			return overlay;
		}		

		/// <summary>
		/// Remove single overlay
		/// </summary>
		public void RemoveOverlay(ChartOverlay over)
		{
			// The active overlay is cleared first so no mouse handling keeps targeting an overlay
			// that is about to be disposed.
			if (ReferenceEquals(this.ActiveOverlay, over))
			{
				this.ActiveOverlay = null;
			}

			// The historical data of the overlay's cash item is disposed along with the overlay
			// itself.
			if ((over?.MainPriceRenderer?.Series as ChartCashItemSeries)?.CashItem != null)
				((ChartCashItemSeries)over.MainPriceRenderer.Series).CashItem.historicalData.Dispose();

			this.overlayStorageRenderer.OverlaysWindows.Remove(over.Window);
			this.Overlays.Remove(over);
			this.TryUpdateCrosshairListeners();
			over.Dispose();
			// Removing an overlay can free a slot, so a previously blocked overlay may become
			// allowed here.
			this.TryUpdateOverlaysAllowance();
			this.bg.IsDirty = true;
		}

		/// <summary>
		/// Remove all overlays
		/// </summary>
		public void RemoveAllOverlays()
		{
			// RemoveOverlay removes from Overlays, so the loop walks a copy; enumerating the live
			// List while it changes would throw InvalidOperationException.
			List<ChartOverlay> overlays = new List<ChartOverlay>();
			overlays.AddRange(this.Overlays);

			foreach (ChartOverlay overlay in overlays)
			{
				this.RemoveOverlay(overlay);
			}
		}
		private void UpdateOverlays(bool forceReload = false)
		{
			// Each call cancels the pass started by the previous call, so only the newest reload
			// run continues. The token is checked between overlays and also passed into each
			// Reload.
			this.redrawCancellation?.Cancel();
			this.redrawCancellation = new CancellationTokenSource();
			CancellationToken token = this.redrawCancellation.Token;
			foreach (ChartOverlay overlay in this.Overlays)
			{
				if (token.IsCancellationRequested)
					return;
				overlay.Reload(forceReload, token);
			}
		}
		private int GetMaxOverlaysCountAllowed()
		{
			// Finding any one of these rules removes the cap. Without them, the symbol-specific
			// rule can still remove it, and otherwise only one overlay is allowed.
			LicenceRuleItem rule = Core.Instance.Licences.GetLicenceRuleItem("ChartOverlayUnlimited")
								   ?? Core.Instance.Licences.GetLicenceRuleItem("ChartOverlay10+")
								   ?? Core.Instance.Licences.GetLicenceRuleItem("ChartOverlay10")
								   ?? Core.Instance.Licences.GetLicenceRuleItem("ChartOverlay5")
								   ?? Core.Instance.Licences.GetLicenceRuleItem("ChartOverlay1");

			if (rule != null)
				return int.MaxValue;

			if (Core.Instance.RulesManager.IsAllowedBySymbol(this.Model?.Symbol, "ChartOverlay1")) // rule for certain symbol
				return int.MaxValue;

			return 1;
		}
		private int GetAllowedOverlaysCount()
		{
			return this.Overlays.Count(ch => ch.Allowed);
		}
		private void TryUpdateOverlaysAllowance()
		{
			int max = this.GetMaxOverlaysCountAllowed();
			int current = this.GetAllowedOverlaysCount();

			// When below the cap, the earliest disallowed overlays are enabled, up to the free
			// slots. Otherwise, the most recently listed allowed overlays are disabled until the
			// count fits. Example: cap 1 with 3 allowed gives Reverse().Take(2), which disables
			// the last two. When the count equals the cap, Take(0) changes nothing.
			if (current < max)
			{
				foreach (var overlay in this.Overlays.Where(ch => !ch.Allowed).Take(max - current))
				{
					overlay.Allowed = true;
				}
			}
			else
			{
				foreach (var overlay in this.Overlays.Where(ch => ch.Allowed).Reverse().Take(current - max))
				{
					overlay.Allowed = false;
				}
			}
		}

		/// <summary>
		/// Process Mouse move event
		/// </summary>
		/// <param name="e">Event</param>
		public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
		{
			bool result = false;

			// The latest move is stored so other code can reuse it; ProcessMouseLeave clears it.
			this.lastMouseMoveArgs = e;

			if (this.MouseState == ChartMouseState.Moving)
			{
				// Panning is suspended while data is loading or when a scroller exists and is
				// disabled.
				if (!LoadingNow &&
					(this.windowsContainer.scrollerRenderer == null || this.windowsContainer.scrollerRenderer.Enabled))
				{
					// The horizontal drag in pixels is divided by ClientRectangle.Width /
					// i1OneWidth to get a count of bars. Example: a 50 px drag with a ratio of 10
					// gives 5, so CheckAndSeti1 receives mouseDownBarIndex - 5.
					double firstVisibleItemXOffset = (double)(e.Location.X - this.mouseDownPoint.X) /
													(this.MainWindow.ClientRectangle.Width / this.MainWindow.i1OneWidth);

					this.CheckAndSeti1((int)Math.Round(this.mouseDownBarIndex - firstVisibleItemXOffset));

					var window = this.FocusedOverlay != null ? this.FocusedOverlay.Window : this.HoverWindow;

					// Vertical panning applies only to windows in Manual or KeepInView scaling,
					// and only to the window where the drag began or to the focused overlay's
					// window.
					if (window != null && window.ScaleBehavior is ChartWindowScaleBehavior.Manual or ChartWindowScaleBehavior.KeepInView)
					{
						if ((this.FocusedOverlay != null ? this.FocusedOverlay.Window : this.GetWindowByPoint(this.mouseDownPoint)) == window)
						{
							// Pixels are converted to value units via height / (max - min). Both
							// stored bounds shift by the same amount, so the range is kept.
							// Example: a 400 px height over a range of 100 is 4 px per unit, so a
							// 40 px drag moves max and min by 10.
							double offsetY = (e.Location.Y - this.mouseDownPoint.Y)
								 / (window.ClientRectangle.Height / (window.FmaxFloatY - window.FminFloatY));

							window.SetMinMaxScale(this.mouseDownPrice + offsetY, this.mouseDownTime + offsetY, this.cashItemSeriesSettings.DataType == ChartCashItemSeriesDataType.Log ? this.cashItemSeriesSettings.logDataConverter : null, false);
						}
					}

					this.UpdateCursor(e);
					base.ProcessChartDragging(e);

					result = true;
					e.NeedRedraw = true;
				}
			}
			else
			{
				// executing of TrackCursor for all enabled visual elements
				if (!result)
				{
					// Every renderer is called, and result holds the value returned by the last
					// one.
					foreach (ChartBaseRenderer renderer in this.renderersList)
						result = renderer.ProcessMouseMove(e);
				}

				// executing of Track Cursor for all chart
				if (!result)
				{
					result = base.ProcessMouseMove(e);
				}

				#region Update points and prices dependency; update crosshair

				// The cursor position is converted to time and value and published to the
				// crosshair synchronizer. For Relative and Log data, the window's Y value is
				// passed through the converter's Revert first.
				if (this.MouseIn)
				{
					double dataY = 0d;

					switch (this.cashItemSeriesSettings?.DataType ?? 0)
					{
						case ChartCashItemSeriesDataType.Absolute:
							dataY = this.MainWindow.PointsConverter.GetDataY(this.CursorPosition.Y);
							break;
						case ChartCashItemSeriesDataType.Relative:
							dataY = this.cashItemSeriesSettings.relativeDataConverter.Revert(
								this.MainWindow.PointsConverter.GetDataY(this.CursorPosition.Y));
							break;
						case ChartCashItemSeriesDataType.Log:
							dataY = this.cashItemSeriesSettings.logDataConverter.Revert(
								this.MainWindow.PointsConverter.GetDataY(this.CursorPosition.Y));
							break;
					}

					ChartCrossHairSynchronizer.Instance.Update(this.Model.Symbol,
						(long)this.MainWindow.PointsConverter.GetDataX(this.CursorPosition.X), dataY);
				}

				#endregion
			}

			return result;
		}

		/// <summary>
		/// Whether the right mouse button is pressed
		/// </summary>
		public bool MouseRightButtonPressed { get; set; }

		/// <summary>
		/// Process mouse down
		/// </summary>
		/// <param name="e">Event arguments</param>
		public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
		{
			// The press point is stored before anything else so later moves measure the drag from
			// here.
			this.mouseDownPoint = e.Location;

			if (e.Button == NativeMouseButtons.Right)
				this.MouseRightButtonPressed = true;

			bool cancel = false;

			// Renderers are asked in list order, and the first one that handles the press stops
			// the rest and the base class.
			foreach (ChartBaseRenderer renderer in this.renderersList)
			{
				cancel = renderer.ProcessMouseDown(e);
				if (cancel)
					break;
			}

			if (!cancel)
				cancel = base.ProcessMouseDown(e);

			bool captureMouse = e.NeedMouseCapture;

			if (!cancel)
			{
				// The focused overlay's window takes precedence, then the window from the event,
				// and then the main window.
				ChartWindow window = this.FocusedOverlay?.Window ?? (e.Window as ChartWindow ?? this.MainWindow);
				bool windowIsManual = false;

				if (e.Button == NativeMouseButtons.Left && this.mainPriceRenderer?.Series != null)
				{
					if (window.ClientRectangle.Contains(e.Location))
					{
						windowIsManual = true;
					}

					if (!windowIsManual && this.VolumeAnalysisRenderersSet.TimeStatisticRenderer.Visible)
					{
						if (this.VolumeAnalysisRenderersSet.TimeStatisticRenderer.Rectangle.Contains(e.Location))
						{
							windowIsManual = true;
						}
					}
				}

				// Dragging starts here: the bar index and the window's max and min values at the
				// moment of the press are stored as the baselines ProcessMouseMove offsets from.
				// Moving state is set, and the mouse is captured so moves outside the control
				// still arrive.
				if (windowIsManual)
				{
					this.mouseDownBarIndex = this.MainWindow.i1;
					this.mouseDownPrice = window.FmaxFloatY;
					this.mouseDownTime = window.FminFloatY;
					this.MouseState = ChartMouseState.Moving;
					cancel = true;
					captureMouse = true;
				}
			}

			if (captureMouse)
				this.NativeControl.CaptureMouse();

			return cancel;
		}

		/// <summary>
		/// Process mouse click
		/// </summary>
		/// <param name="e">Event arguments</param>
		public override bool ProcessMouseClick(ChartMouseNativeEventArgs e)
		{
			bool cancel = false;

			foreach (ChartBaseRenderer renderer in this.renderersList)
			{
				cancel = renderer.ProcessMouseClick(e);
				if (cancel)
					break;
			}

			if (!cancel)
				cancel = base.ProcessMouseClick(e);

			return cancel;
		}

		/// <summary>
		/// Process Mouse Up event
		/// </summary>
		/// <param name="e">Event arguments</param>
		public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
		{
			bool cancel = false;

			// Unlike the press and click handlers, every renderer is called, and cancel keeps the
			// last renderer's answer.
			foreach (ChartBaseRenderer renderer in this.renderersList)
				cancel = renderer.ProcessMouseUp(e);

			if (!cancel)
				cancel = base.ProcessMouseUp(e);

			// Drag and right-button state are reset and the capture is released whatever any
			// handler returned.
			this.MouseRightButtonPressed = false;
			this.MouseState = ChartMouseState.None;
			this.bg.IsDirty = true;
			this.NativeControl.ReleaseMouseCapture();

			return cancel;
		}

		/// <summary>
		/// Process Mouse Leave event
		/// </summary>
		/// <param name="e">Event argument</param>
		public override void ProcessMouseLeave(NativeMouseEventArgs e)
		{
			base.ProcessMouseLeave(e);
			this.lastMouseMoveArgs = null;

			foreach (var renderer in this.renderersList)
				renderer.ProcessMouseLeave(e);

			// The shared crosshair is reset once the cursor leaves this chart.
			ChartCrossHairSynchronizer.Instance.Reset();
		}

		/// <summary>
		/// Process Mouse Enter event
		/// </summary>
		/// <param name="e">Event argument</param>
		public override void ProcessMouseEnter(NativeMouseEventArgs e)
		{
			base.ProcessMouseEnter(e);

			foreach (var renderer in this.renderersList)
				renderer.ProcessMouseEnter(e);
		}

		/// <summary>
		/// Process mouse wheel event
		/// </summary>
		public override bool ProcessMouseWheel(NativeMouseEventArgs e)
		{
			// The wheel zooms price when the action configured for the currently held modifier
			// (none, Ctrl or Shift) is PriceZoom. This forces the main window to Manual scaling.
			if (((Utils.ChartMouseWheelAction == ChartMouseWheelAction.PriceZoom && ModifierKeys.ModifierKeys == NativeModifierKeys.None) ||
				(Utils.ChartMouseWheelActionCTRL == ChartMouseWheelAction.PriceZoom && ModifierKeys.ModifierKeys == NativeModifierKeys.Control) ||
				(Utils.ChartMouseWheelActionShift == ChartMouseWheelAction.PriceZoom && ModifierKeys.ModifierKeys == NativeModifierKeys.Shift)))
			{
				if (this.MainWindow.ScaleBehavior != ChartWindowScaleBehavior.Manual)
				{
					this.MainWindow.ScaleBehavior = ChartWindowScaleBehavior.Manual;
				}
				ScaleWindowByMouseWheel(this.MainWindow, e.Delta);

				return true;
			}
			else
			{
				var windows = this.Windows;

				for (int i = 0; i < windows.Length; i++)
				{
					var window = (ChartWindow)windows[i];

					// Otherwise, a wheel turn over a window's price scale zooms that window.
					// KeepInView is left as it is, and any other behaviour becomes Manual.
					if (window.PriceScaleRenderer.Rectangle.Contains(e.Location))
					{
						if (window.ScaleBehavior != ChartWindowScaleBehavior.Manual &&
							window.ScaleBehavior != ChartWindowScaleBehavior.KeepInView)
						{
							window.ScaleBehavior = ChartWindowScaleBehavior.Manual;
						}
						ScaleWindowByMouseWheel(window, e.Delta);

						return true;
					}
				}
			}

			return base.ProcessMouseWheel(e);
		}

		/// <summary>
		/// Scale Y axis
		/// </summary>
		/// <param name="window">Window to be scaled</param>
		/// <param name="delta">Delta of the ScaleY</param>
		protected virtual void ScaleWindowByMouseWheel(ChartWindow window, double delta)
		{
			// Each step moves both bounds by a tenth of the range per 120 delta units. Example:
			// max 150, min 100 and delta 120 give y = -5, so the bounds become 145 and 105 (zoom
			// in); a delta of -120 widens the range to 70.
			double y = (window.FmaxFloatY - window.FminFloatY) / 10 * (-1 * delta / 120);
			window.SetMinMaxScale(window.FmaxFloatY + y, window.FminFloatY - y, null, false);
		}

		/// <summary>
		/// Handle new Quote
		/// </summary>
		/// <param name="instrument">Instrument</param>
		/// <param name="quote">Quote</param>
		public void NewQuote(Symbol instrument, MessageQuote quote)
		{
			// Quotes, last trades, mark prices and day bars all route here; each one redraws the
			// buffer and feeds the alerts cache.
			this.RedrawBuffer();
			this.alertsToolsCache?.ProcessQuote(instrument, quote);
		}

		/// <summary>
		/// Each call adds one more handler per event, so it must be paired with
		/// UnsubscribeInstrument for the same symbol.
		/// </summary>
		private void SubscribeInstrument(Symbol instrument)
		{
			if (instrument != null)
			{
				instrument.NewQuote += NewQuote;
				instrument.NewLast += NewQuote;
				instrument.NewMark += NewQuote;
				instrument.NewDayBar += NewQuote;
			}
		}

		private void UnsubscribeInstrument(Symbol instrument)
		{
			if (instrument != null)
			{
				instrument.NewQuote -= NewQuote;
				instrument.NewLast -= NewQuote;
				instrument.NewMark -= NewQuote;
				instrument.NewDayBar -= NewQuote;
			}
		}

		/// <summary>
		/// Changes data of renderers due to the timer
		/// </summary>
		public virtual void TickAsync()
		{
			// The background is marked dirty and the tick is forwarded to the tools, volume
			// analysis and end-of-bar renderers. Volume bars update their moving average only when
			// visible.
			this.bg.IsDirty = true;

			this.ToolsRenderer?.TickAsync();

			this.VolumeAnalysisRenderersSet?.OnTickAsync();

			this.EndofBarRenderer?.OnTickAsync();

			if (this.volumeBarsRenderer is { Visible: true })
			{
				this.volumeBarsRenderer.UpdateMovingAverage();
			}
		}

		/// <summary>
		/// Refreshes the chart
		/// </summary>
		public virtual void RefreshChart(bool reload = false)
		{
			// Any earlier load is cancelled before the instrument check, so a pending load stops
			// even when there is nothing new to load.
			this.historyLoadingCancellation?.Cancel();
			this.historyLoadingCancellation = new CancellationTokenSource();
			CancellationToken ct = this.historyLoadingCancellation.Token;

			if (this.Instrument == null)
				return;

			// Events from the current series are disabled while its replacement history loads.
			if (this.mainPriceRenderer != null && this.mainPriceRenderer.Series != null)
				((ChartCashItemSeries)this.mainPriceRenderer.Series).DisableCashItemEvents();

			HistoryRequestParameters param = this.Model.ToHistoryRequest();
			param.ForceReload = reload;
			param.CancellationToken = ct;

			Task.Factory.StartNew(() =>
			{
				// The history loads on a worker thread, off the UI thread.
				this.LoadDataToCashItemInternal(param);
			}, ct);
		}

		/// <summary>
		/// Event rises when model data is changed and we need show it
		/// </summary>
		public event Action RefreshIsRequired;

		internal void OnRefreshIsRequired()
		{
			this.RefreshIsRequired?.Invoke();
		}

		/// <summary>
		/// Sets crosshairs to track mouse cursor
		/// </summary>
		public void TrackCursorInvert()
		{
			// The price and time lines are flipped independently, so if they differed before they
			// still differ afterwards.
			foreach (var renderer in this.renderersList)
			{
				if (renderer is ChartCrossHairRenderer crossHairRenderer)
				{
					crossHairRenderer.ShowTrackPriceLine = !crossHairRenderer.ShowTrackPriceLine;
					crossHairRenderer.ShowTrackTimeLine = !crossHairRenderer.ShowTrackTimeLine;
				}
			}
		}

		/// <summary>
		/// Accept changes in model (Symbol, prices, etc.) via the MVC pattern
		/// </summary>
		/// <param name="item">Mviewable item</param>
		public void ModelItemChanged(PresentationLayer.Plugins.Renderers.Chart.MVC.Model.IMvcModelItem<ModelDataType> item)
		{
			switch (item.ItemType)
			{
				case ModelDataType.Symbol:
					// The previous symbol is unsubscribed before the new one is subscribed, which
					// prevents quote handlers from accumulating across symbol changes.
					this.UnsubscribeInstrument(this.Model.PrevSymbol);
					this.SubscribeInstrument(this.Model.Symbol);
					this.dataLatencyObserver.CurrentSymbol = this.Model.Symbol;

					// The new symbol reaches the container's renderers, every renderer in each
					// window, the chart-level renderers and each drawing tool's data cache.
					if (this.windowsContainer != null)
					{
						foreach (var renderer in this.windowsContainer.Renderers)
						{
							if (renderer is IInstrumentableRenderer instrumentableRenderer)
							{
								instrumentableRenderer.Instrument = this.Model.Symbol;
							}
						}

						for (int i = 0; i < this.windowsContainer.Windows.Count; i++)
						{
							foreach (var renderer in this.windowsContainer.Windows[i].GetAllRenderers)
							{
								if (renderer is IInstrumentableRenderer instrumentableRenderer)
								{
									instrumentableRenderer.Instrument = this.Model.Symbol;
								}
							}
						}

						foreach (var renderer in this.renderersList)
						{
							if (renderer is IInstrumentableRenderer instrumentableRenderer)
							{
								instrumentableRenderer.Instrument = this.Model.Symbol;
							}
						}
					}

					if (this.ToolsRenderer != null)
					{
						foreach (var tool in this.ToolsRenderer.AllTools)
						{
							tool.dataCacheTool.Symbol = this.Model.Symbol;
						}
					}

					break;
				case ModelDataType.Account:
					// The account change is raised first, then pushed to window renderers and
					// chart-level renderers; the container's own Renderers list is not visited
					// here.
					this.accountChanged?.InvokeSafely(this, new ChartEventArgs() { Account = this.Account });

					if (this.windowsContainer != null)
					{
						for (int i = 0; i < this.windowsContainer.Windows.Count; i++)
						{
							foreach (var renderer in this.windowsContainer.Windows[i].GetAllRenderers)
							{
								if (renderer is IAccountableRenderer accountableRenderer)
								{
									accountableRenderer.Account = this.Model.Account;
								}
							}
						}

						foreach (var renderer in this.renderersList)
						{
							if (renderer is IAccountableRenderer accountableRenderer)
							{
								accountableRenderer.Account = this.Model.Account;
							}
						}
					}

					break;
				case ModelDataType.Style:
					this.mainPriceRenderer.ChartDrawingType = this.Model.ChartDrawingType;
					break;
				case ModelDataType.Aggregation:
					this.ValidateAutoScaleOnAggregationChanged();
					this.SymbolDescOnChartRenderer.Aggregation = this.Model.Aggregation;
					break;
			}
		}

		/// <summary>
		/// Returns current cursor
		/// </summary>
		public override NativeCursors GetCursor(ChartMouseNativeEventArgs e)
		{
			var renderers = this.renderersList;

			// Renderers are asked in list order, and the first cursor other than None wins; the
			// base cursor is used only when none of them sets one.
			for (int i = 0; i < renderers.Count; i++)
			{
				var renderer = renderers[i];
				var cursor = renderer.GetCursor(e);

				if (cursor != NativeCursors.None)
					return cursor;
			}

			return base.GetCursor(e);
		}

		/// <summary>
		/// Updates tooltip to show
		/// </summary>
		/// <param name="e">Context menu event arguments</param>
		public override void UpdateTooltip(ChartMouseNativeEventArgs e = null)
		{
			string tooltip = null;

			// The first renderer that returns a non-null tooltip decides it.
			foreach (var renderer in this.renderersList)
			{
				tooltip = renderer.GetTooltip(e);
				if (tooltip != null)
					break;
			}

			if (tooltip != null)
			{
				// An unchanged tooltip returns early, so the Tooltip property is not reassigned.
				if (tooltip == this.Tooltip)
					return;

				this.Tooltip = tooltip;
			}
			else
				base.UpdateTooltip(e);
		}

		/// <summary>
		/// Generates a new object id
		/// </summary>
		public void GenerateNewID()
		{
			// The ID is a random value from 0 to 999,999, since the upper bound of Next is
			// exclusive.
			this.ChartID = new Random().Next(0, 1_000_000);
		}
	}
}
