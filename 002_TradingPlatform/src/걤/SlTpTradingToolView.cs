/*
 * Draws one stop-loss or take-profit marker on a chart and lets the user drag, cancel or switch it
 * to trailing. The marker belongs either to a pending parent order, whose SL/TP is a bracket
 * holder, or to a separate SL/TP order tied to a position. Price works out the level from
 * whichever source exists; Updated copies it into the tool's data point, and Draw places the
 * joined SL/TP widget, a price-scale pointer and a link line to the parent's screen Y from
 * UpdateScreenPoints. A drag runs ProcessNewPosition and then ProcessMoveFinish, which builds a
 * ModifyOrderRequestParameters and asks for confirmation. Every price and screen-Y field uses -1.0
 * to mean "not set", and the reset methods put that value back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using j;

namespace 걤
{
	internal class SlTpTradingToolView : TradingToolViewBase, IDisposable
	{
		/// <summary>
		/// Screen Y of the parent order or position price. UpdateScreenPoints refreshes it and Draw
		/// uses it as the far end of the link line; it stays -1 until first computed.
		/// </summary>
		internal int parentOrderScreenY = -1;

		/// <summary>
		/// When not -1, it replaces the parent price as the base for the tick distance in
		/// DescriptionText, and it stops UpdateScreenPoints from recomputing parentOrderScreenY.
		/// </summary>
		internal double parentPriceOverride = -1.0;

		/// <summary>
		/// Same role as parentPriceOverride but with lower priority in DescriptionText;
		/// ResetMovingState clears it.
		/// </summary>
		internal double draggedParentPrice = -1.0;

		/// <summary>
		/// Price the marker was dropped at. It is kept after mouse-up while the confirmation is
		/// open, so Draw and DescriptionText go on showing the new level; -1 means no change is
		/// pending.
		/// </summary>
		internal double pendingPrice = -1.0;

		/// <summary>
		/// Price under the cursor during a drag, already converted back from relative or log scale;
		/// every ResetMouse sets it to -1.
		/// </summary>
		public double movingPrice = -1.0;

		/// <summary>
		/// Cursor Y during a drag. Draw uses it instead of the stored point while either
		/// movingPrice or pendingPrice is set.
		/// </summary>
		internal double movingScreenY = -1.0;

		public Position position;

		public IOrder parentOrder;

		public IOrder slTpOrder;

		/// <summary>
		/// Set during a drag and around a remove command. While set, IsSelectCheck ignores hits and
		/// the price-scale marker is drawn gray.
		/// </summary>
		internal bool isBusy;

		internal IGetOrderParameters orderActionHandler;

		/// <summary>
		/// Fixed in the constructor. It selects SL handling (trigger price, placed against the
		/// parent's direction) or TP handling (limit price, placed with it) everywhere in the
		/// class.
		/// </summary>
		private bool isStopLoss;

		private global::TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.JoinedSlTpTradingObject slTpView;

		private readonly SlTpTradingToolStyle toolStyle;

		/// <summary>
		/// With an SL/TP order, asks TradingOperations whether that order may be cancelled.
		/// Otherwise it checks the parent order against RulesManager with the same rule argument
		/// AllowModify uses. It returns false when neither order exists.
		/// </summary>
		protected virtual bool AllowCancelOrder
		{
			get
			{
				AllowedResult allowedResult = null;
				if (slTpOrder != null)
				{
					allowedResult = TradingOperations.IsAllowed(TradingOperation.CANCEL_ORDER, new TradingOperationParameters
					{
						Order = slTpOrder
					});
				}
				else if (parentOrder != null)
				{
					allowedResult = Core.Instance.RulesManager.IsAllowed(ll.건겎(), parentOrder.Account, parentOrder.Symbol, parentOrder.OrderType);
				}
				if (allowedResult != null)
				{
					return allowedResult.Status == TradingOperationStatus.Allowed;
				}
				return false;
			}
		}

		/// <summary>
		/// Always false while the renderer hides orders. Otherwise it defers to
		/// IsOrderSLTrailAllowed with both the parent order and the position, either of which may
		/// be null.
		/// </summary>
		protected virtual bool AllowTS
		{
			get
			{
				if (!myRenderer.ShowOrders)
				{
					return false;
				}
				return TradingOperations.IsOrderSLTrailAllowed(new TradingOperationParameters
				{
					Order = parentOrder,
					Position = position
				}).Status == TradingOperationStatus.Allowed;
			}
		}

		/// <summary>
		/// A collapsed marker can't be dragged. Otherwise the SL/TP order, or the parent when there
		/// is none, is checked against RulesManager; with no order at all the result is false.
		/// </summary>
		protected virtual bool AllowModify
		{
			get
			{
				if (Collapsed)
				{
					return false;
				}
				AllowedResult allowedResult = null;
				IOrder iOrder = slTpOrder ?? parentOrder;
				if (iOrder != null)
				{
					allowedResult = Core.Instance.RulesManager.IsAllowed(ll.건겎(), iOrder.Account, iOrder.Symbol, iOrder.OrderType);
				}
				if (allowedResult == null)
				{
					return false;
				}
				return allowedResult.Status == TradingOperationStatus.Allowed;
			}
		}

		/// <summary>
		/// A bracket marker has no order of its own, so its ID is the parent order id plus a
		/// separator and a suffix that differs for SL and TP. This keeps a parent's two markers
		/// distinct.
		/// </summary>
		public override string ID
		{
			get
			{
				if (slTpOrder == null)
				{
					return parentOrder.Id + ll.걳겓() + (isSl ? ll.걤겈() : ll.걤걻());
				}
				return slTpOrder.Id;
			}
		}

		public override bool Collapsed
		{
			get
			{
				return slTpView.IsCollapsed;
			}
			set
			{
				slTpView.IsCollapsed = value;
			}
		}

		public override bool Hovered
		{
			get
			{
				return slTpView.IsHovered;
			}
		}

		/// <summary>
		/// A separate SL order sits at its TriggerPrice and a TP order at its Price. For a bracket,
		/// an Absolute holder is returned as it is. An Offset holder is passed signed to
		/// CalculatePrice from the parent price: for a Buy parent the SL gets -1 and the TP +1, and
		/// the signs flip for Sell. Example: a Buy parent with SL offset 4 calls
		/// CalculatePrice(base, -4).
		/// </summary>
		public override double Price
		{
			get
			{
				if (slTpOrder != null)
				{
					if (!isSl)
					{
						return slTpOrder.Price;
					}
					return slTpOrder.TriggerPrice;
				}
				if (parentOrder != null)
				{
					double basePrice = ParentOrderPrice;
					if (double.IsNaN(basePrice))
					{
						basePrice = parentOrder.Symbol.Last;
						if (double.IsNaN(basePrice))
						{
							basePrice = ((parentOrder.Side != Side.Buy) ? parentOrder.Symbol.Ask : parentOrder.Symbol.Bid);
						}
					}
					if (isSl)
					{
						SlTpHolder stopLoss = parentOrder.StopLoss;
						if (stopLoss != null)
						{
							if (stopLoss.PriceMeasurement == PriceMeasurement.Absolute)
							{
								return stopLoss.Price;
							}
							return parentOrder.Symbol.CalculatePrice(basePrice, ((parentOrder.Side == Side.Buy) ? (-1) : 1) * stopLoss.Price);
						}
					}
					else
					{
						SlTpHolder takeProfit = parentOrder.TakeProfit;
						if (takeProfit != null)
						{
							if (takeProfit.PriceMeasurement == PriceMeasurement.Absolute)
							{
								return takeProfit.Price;
							}
							return parentOrder.Symbol.CalculatePrice(basePrice, ((parentOrder.Side != Side.Buy) ? (-1) : 1) * takeProfit.Price);
						}
					}
				}
				// NaN when neither order is set, or when the bracket has no holder for this
				// marker's side.
				return double.NaN;
			}
		}

		/// <summary>
		/// Stop-market and trailing-stop parents are placed by their trigger price, all others by
		/// their limit price. A NaN value, as for a market order, falls back to the last trade,
		/// then to Bid for a Buy or Ask for a Sell. With no parent order the position's open price
		/// is used, so position must be set in that case.
		/// </summary>
		private double ParentOrderPrice
		{
			get
			{
				if (parentOrder != null)
				{
					OrderTypeBehavior behavior = parentOrder.OrderType.Behavior;
					double num = ((behavior == OrderTypeBehavior.StopMarket || behavior == OrderTypeBehavior.TrailingStop) ? parentOrder.TriggerPrice : parentOrder.Price);
					if (double.IsNaN(num))
					{
						num = parentOrder.Symbol.Last;
						if (double.IsNaN(num))
						{
							num = ((parentOrder.Side != Side.Buy) ? parentOrder.Symbol.Ask : parentOrder.Symbol.Bid);
						}
					}
					return num;
				}
				return position.OpenPrice;
			}
		}

		/// <summary>
		/// The closing side: the SL/TP order's own side, or else the opposite of the parent's side.
		/// </summary>
		private Side Side
		{
			get
			{
				if (slTpOrder != null)
				{
					return slTpOrder.Side;
				}
				if (parentOrder.Side != Side.Buy)
				{
					return Side.Buy;
				}
				return Side.Sell;
			}
		}

		internal bool isSl
		{
			get
			{
				return isStopLoss;
			}
		}

		/// <summary>
		/// A bracket TP is never trailing. A bracket SL reads the holder's flag, which needs
		/// parentOrder.StopLoss to be set.
		/// </summary>
		private bool isTrailingStop
		{
			get
			{
				if (slTpOrder != null)
				{
					return slTpOrder.OrderType.Behavior == OrderTypeBehavior.TrailingStop;
				}
				if (isSl)
				{
					return parentOrder.StopLoss.IsTrailing;
				}
				return false;
			}
		}

		/// <summary>
		/// A separate SL/TP order is shown only after Updated has found its position and the
		/// renderer shows positions.
		/// </summary>
		public override bool Visible
		{
			get
			{
				if (myRenderer != null && ((parentOrder != null && myRenderer.ShowOrders) || (position != null && myRenderer.ShowPositions)))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// The owning tool view (the parent's OrderToolView, or the position's tool when there is
		/// no parent) is fetched so the new marker starts with that view's collapsed state.
		/// </summary>
		public SlTpTradingToolView(IOrder order, IOrder slTpOrder, IGetOrderParameters orderActionHandler, ChartTradingToolsRenderer trendLine, bool isSl, SlTpTradingToolStyle defaultStyle)
		{
			parentOrder = order;
			this.slTpOrder = slTpOrder;
			this.orderActionHandler = orderActionHandler;
			myRenderer = trendLine;
			toolStyle = defaultStyle;
			isStopLoss = isSl;
			TradingToolViewBase tradingToolViewBase = null;
			if (parentOrder != null)
			{
				tradingToolViewBase = myRenderer.겅(order.Id, typeof(OrderToolView));
			}
			else if (this.slTpOrder != null && !string.IsNullOrEmpty(slTpOrder.PositionId))
			{
				tradingToolViewBase = myRenderer.겅(slTpOrder.PositionId, typeof(겱.PositionTradingTool));
			}
			slTpView = new global::TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.JoinedSlTpTradingObject(isStopLoss, myRenderer, parentOrder, this.slTpOrder, defaultStyle);
			slTpView.OnClose += OnRemoveButtonClick;
			slTpView.OnTrailingStopClick += new EventHandler<EventArgs>(OnTrailingButtonClick);
			if (tradingToolViewBase != null)
			{
				slTpView.IsCollapsed = tradingToolViewBase.Collapsed;
			}
			// Markers only move vertically; time never changes when dragged.
			movingType = TradingPlatform.PresentationLayer.Renderers.Chart.MovingType.OnlyY;
			// Fills data point 0 so the first Draw has a position.
			Updated();
		}

		public override void Updated()
		{
			// A bracket with neither SL nor TP leaves the data point unchanged.
			if (slTpOrder == null)
			{
				IOrder iOrder = parentOrder;
				if (iOrder == null || (iOrder.StopLoss == null && parentOrder.TakeProfit == null))
				{
					return;
				}
			}
			if (slTpOrder != null && !string.IsNullOrEmpty(slTpOrder.PositionId))
			{
				// The position is looked up again by id on each update, so it follows the order's
				// current PositionId.
				position = Core.Instance.GetPositionById(slTpOrder.PositionId, slTpOrder.ConnectionId);
			}
			IOrder iOrder2 = slTpOrder ?? parentOrder;
			// Point 0 stores the order's last-update time in ticks as X and the resolved Price as
			// Y.
			dataCacheTool.Points[0][0] = iOrder2.LastUpdateTime.Ticks;
			dataCacheTool.Points[0][1] = Price;
			// Outside a drag and with no confirmation pending, leftover move state is cleared.
			if (!movement.IsSelected && pendingPrice == -1.0)
			{
				CancelMoving();
			}
		}

		public override void CancelMoving()
		{
			base.ProcessMoveFinish();
			isBusy = false;
			pendingPrice = -1.0;
			ResetMouse();
		}

		public override void Draw(Graphics gr, ChartWindow window, ChartRendererDrawingAdvancedParams param)
		{
			if (!toolStyle.Visible)
			{
				return;
			}
			try
			{
				// X is kept at least 9 pixels right of the clip edge, or fixed at 15 when visual
				// trading is drawn on the left side. The icon is centred 8 pixels around (num2,
				// num3).
				int num = (int)gr.ClipBounds.X;
				int num2 = screenPoints[0][0];
				if (num2 < num + 9)
				{
					num2 = num + 9;
				}
				if (myRenderer.ShowVisualTradingOnLeftSide)
				{
					num2 = num + 15;
				}
				int num3 = screenPoints[0][1] - 2;
				// During a drag or while a confirmation is pending, the marker follows the cursor
				// Y instead of the order's price.
				if (movingPrice != -1.0 || pendingPrice != -1.0)
				{
					num3 = (int)movingScreenY;
				}
				bool flag = selection.CurrentState != SelectionState.None;
				iconRect.X = num2 - 8;
				iconRect.Y = num3 - 8;
				if (gr.ClipBounds.Contains(num2, num3))
				{
					// The widget body is skipped outside a trading context, but the price-scale
					// pointer and link line are still handled.
					if (!param.EvnorixChart.EvnorixChartTradingToolsRenderer.NotTradingContext)
					{
						SmoothingMode smoothingMode = gr.SmoothingMode;
						gr.SmoothingMode = SmoothingMode.AntiAlias;
						List<string> text = DescriptionText();
						slTpView.Location = iconRect.Location;
						slTpView.SetTexts(text);
						slTpView.IsTrailingStop = isTrailingStop;
						slTpView.AllowTrailingStop = AllowTS;
						slTpView.Draw(gr, window);
						gr.SmoothingMode = smoothingMode;
					}
					// The price-scale pointer is added only when the marker is expanded, selected
					// or hovered.
					if (toolStyle.ShowPriceScaleMarker && (!Collapsed || flag || slTpView.IsHovered))
					{
						SolidBrush solidBrush = toolStyle.PriceScaleMarkerBrush;
						if (isBusy)
						{
							solidBrush = TradingToolViewBase.grayBrush;
						}
						double num4 = Price;
						// A pending price wins over the live drag price, and both are rounded to
						// tick size; with neither set, Price is used.
						num4 = ((pendingPrice != -1.0) ? (parentOrder ?? slTpOrder).Symbol.RoundPriceToTickSize(pendingPrice, double.NaN) : ((movingPrice != -1.0) ? (parentOrder ?? slTpOrder).Symbol.RoundPriceToTickSize(movingPrice, double.NaN) : Price));
						string label = (parentOrder ?? slTpOrder).Symbol.FormatPrice(num4);
						// The pointer value is converted into the series' relative or log scale so
						// it lines up with the marker. The label keeps the raw formatted price.
						switch (param.EvnorixChart.cashItemSeriesSettings?.DataType ?? ChartCashItemSeriesDataType.Absolute)
						{
						case ChartCashItemSeriesDataType.Relative:
							num4 = param.EvnorixChart.cashItemSeriesSettings.relativeDataConverter.Calculate(num4);
							break;
						case ChartCashItemSeriesDataType.Log:
							num4 = param.EvnorixChart.cashItemSeriesSettings.logDataConverter.Calculate(num4);
							break;
						}
						param.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.VisualTrading, num4, solidBrush, toolStyle.PriceScaleMarkerFontBrush, label));
					}
					if (!slTpView.IsCollapsed)
					{
						gr.DrawLine(buyPen50PercentOpacity, iconRect.Left - 4, num3, iconRect.Left, num3);
						// The vertical link ends 3 pixels short of the parent's Y when the parent
						// is below, and 2 pixels short when it is above.
						if (parentOrderScreenY > num3)
						{
							gr.DrawLine(bindLinePen, iconRect.Left - 4, num3, iconRect.Left - 4, parentOrderScreenY - 3);
						}
						else
						{
							gr.DrawLine(bindLinePen, iconRect.Left - 4, num3, iconRect.Left - 4, parentOrderScreenY - 2);
						}
						// Tells the owning view to draw its SL or TP connector while this marker
						// is expanded and on screen.
						if (parentOrder != null)
						{
							TradingToolViewBase tradingToolViewBase = myRenderer.겅(parentOrder.Id, typeof(OrderToolView));
							if (tradingToolViewBase != null)
							{
								if (isSl)
								{
									tradingToolViewBase.DrawSlLine = true;
								}
								else
								{
									tradingToolViewBase.DrawTpLine = true;
								}
							}
						}
						else if (slTpOrder != null && !string.IsNullOrEmpty(slTpOrder.PositionId))
						{
							TradingToolViewBase tradingToolViewBase2 = myRenderer.겅(slTpOrder.PositionId, typeof(겱.PositionTradingTool));
							if (tradingToolViewBase2 != null)
							{
								if (isSl)
								{
									tradingToolViewBase2.DrawSlLine = true;
								}
								else
								{
									tradingToolViewBase2.DrawTpLine = true;
								}
							}
						}
					}
				}
				else if (parentOrder != null)
				{
					TradingToolViewBase tradingToolViewBase3 = myRenderer.겅(parentOrder.Id, typeof(OrderToolView));
					if (isSl)
					{
						tradingToolViewBase3.DrawSlLine = false;
					}
					else
					{
						tradingToolViewBase3.DrawTpLine = false;
					}
				}
				else if (slTpOrder != null && !string.IsNullOrEmpty(slTpOrder.PositionId))
				{
					TradingToolViewBase tradingToolViewBase4 = myRenderer.겅(slTpOrder.PositionId, typeof(겱.PositionTradingTool));
					if (isSl)
					{
						tradingToolViewBase4.DrawSlLine = false;
					}
					else
					{
						tradingToolViewBase4.DrawTpLine = false;
					}
				}
			}
			catch
			{
			}
		}

		public override void UpdateScreenPoints(ChartWindow window, ChartCashItemSeries cashItemSeries = null)
		{
			base.UpdateScreenPoints(window, cashItemSeries);
			// While either parent override is set, the link end is not recomputed, so it stays
			// where the parent was dragged to.
			if (parentPriceOverride == -1.0 && draggedParentPrice == -1.0)
			{
				double parentOrderPrice = ParentOrderPrice;
				// The parent price is converted into the series' data type before being mapped to
				// a screen Y.
				switch (cashItemSeries.settings?.DataType ?? ChartCashItemSeriesDataType.Absolute)
				{
				case ChartCashItemSeriesDataType.Absolute:
					parentOrderScreenY = (int)Math.Round(window.PointsConverter.GetScreenY(parentOrderPrice), 0);
					break;
				case ChartCashItemSeriesDataType.Relative:
					parentOrderScreenY = (int)Math.Round(window.PointsConverter.GetScreenY(cashItemSeries.settings.relativeDataConverter.Calculate(parentOrderPrice)), 0);
					break;
				case ChartCashItemSeriesDataType.Log:
					parentOrderScreenY = (int)Math.Round(window.PointsConverter.GetScreenY(cashItemSeries.settings.logDataConverter.Calculate(parentOrderPrice)), 0);
					break;
				}
			}
		}

		public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
		{
			// A busy marker is not hit-testable, so it can't be dragged again until the move
			// finishes.
			if (isBusy)
			{
				return false;
			}
			GetCurrentSelection(x, y);
			bool flag = slTpView.CheckIsMouseIn(new Point(x, y));
			slTpView.IsHovered = flag;
			return flag;
		}

		/// <summary>
		/// The checks run in a fixed order, so where areas overlap the earlier one wins. The icon
		/// counts only while collapsed.
		/// </summary>
		protected override ToolSelectionType GetCurrentSelection(int x, int y)
		{
			ToolSelectionType result = ToolSelectionType.None;
			if (iconRect.Contains(x, y) && Collapsed)
			{
				result = ToolSelectionType.Icon;
			}
			else if (actionButton.Contains(x, y))
			{
				result = ToolSelectionType.Action;
			}
			else if (collapseButton.Contains(x, y))
			{
				result = ToolSelectionType.Collapse;
			}
			else if (infoRect.Contains(x, y))
			{
				result = ToolSelectionType.Info;
			}
			else if (trailingButton.Contains(x, y))
			{
				result = ToolSelectionType.Trailing;
			}
			else if (removeButton.Contains(x, y))
			{
				result = ToolSelectionType.Remove;
			}
			return result;
		}

		public override bool CheckMinDistanceForStartMoving(int x, int y)
		{
			if (TradingPlatform.BusinessLayer.Utils.Utils.LockTrading)
			{
				return false;
			}
			// A drag starts only after the cursor has moved MinDistanceForStartMoving vertically
			// from PrevY, and only if the marker is modifiable and hovered. Locked trading blocks
			// it.
			if (AllowModify && slTpView.IsHovered && !TradingPlatform.BusinessLayer.Utils.Utils.LockTrading)
			{
				return Math.Abs(movement.PrevY - y) >= MinDistanceForStartMoving;
			}
			return false;
		}

		public override void ProcessNewPosition(ChartWindow window, double x, double y, ChartCashItemSeries cashItemSeries = null)
		{
			// isBusy is set even when modification is not allowed.
			isBusy = true;
			if (AllowModify)
			{
				base.ProcessNewPosition(window, x, y, cashItemSeries);
				// The cursor Y is mapped back to a data value, then reverted from relative or log
				// scale to a real price.
				switch (cashItemSeries?.settings.DataType ?? ChartCashItemSeriesDataType.Absolute)
				{
				case ChartCashItemSeriesDataType.Absolute:
					movingPrice = window.PointsConverter.GetDataY(y);
					break;
				case ChartCashItemSeriesDataType.Relative:
					movingPrice = cashItemSeries.settings.relativeDataConverter.Revert(window.PointsConverter.GetDataY(y));
					break;
				case ChartCashItemSeriesDataType.Log:
					movingPrice = cashItemSeries.settings.logDataConverter.Revert(window.PointsConverter.GetDataY(y));
					break;
				}
				movingScreenY = y;
				// For a position's order, the drag is an error when it crosses the current price
				// in the wrong direction. A Buy position's SL above current price, or its TP
				// below, is an error.
				if (slTpOrder != null)
				{
					if (isSl)
					{
						slTpView.ErrorMode = ((position.Side != Side.Buy) ? (movingPrice < position.CurrentPrice) : (movingPrice > position.CurrentPrice));
					}
					else
					{
						slTpView.ErrorMode = ((position.Side != Side.Buy) ? (movingPrice > position.CurrentPrice) : (movingPrice < position.CurrentPrice));
					}
				}
				else
				{
					// For a bracket, the tick-rounded price is compared with the parent price, and
					// equality counts as an error. Example: a Buy parent at 100 flags an SL
					// dragged to 100 or higher, and a TP dragged to 100 or lower.
					double parentOrderPrice = ParentOrderPrice;
					double num = parentOrder.Symbol.RoundPriceToTickSize(movingPrice, double.NaN);
					if (isSl)
					{
						slTpView.ErrorMode = ((parentOrder.Side != Side.Buy) ? (num <= parentOrderPrice) : (num >= parentOrderPrice));
					}
					else
					{
						slTpView.ErrorMode = ((parentOrder.Side != Side.Buy) ? (num >= parentOrderPrice) : (num <= parentOrderPrice));
					}
				}
				if (movingPrice != -1.0)
				{
					// Copies the drag price so it survives the ResetMouse that follows mouse-up.
					pendingPrice = movingPrice;
				}
			}
			slTpView.CheckIsMouseIn(new Point((int)x, (int)y));
		}

		public override void ProcessMoveFinish()
		{
			try
			{
				base.ProcessMoveFinish();
				// A drop in error mode sends no request: the drag is discarded and the marker
				// returns to the order's level.
				if (slTpView.ErrorMode)
				{
					ResetMovingState();
					Updated();
					return;
				}
				// The base class runs these callbacks on the confirmation outcome.
				base.cancel = RestoreAfterCancel;
				base.reset = ResetMovingState;
				// Only a drag that the widget captured produces a request.
				if (slTpView.IsMouseCaptured)
				{
					IOrder iOrder = parentOrder ?? slTpOrder;
					double num = iOrder.Symbol.RoundPriceToTickSize(movingPrice, double.NaN);
					orderParameters = null;
					if (slTpOrder == null)
					{
						orderParameters = new ModifyOrderRequestParameters(parentOrder)
						{
							SendingSource = myRenderer.걧겼.SendingSource
						};
						// An Offset holder stays an offset. The tick distance is measured from the
						// parent price with the arguments ordered for the parent's side. Example:
						// a Buy parent at 100 with the SL dragged to 98 uses CalculateTicks(98,
						// 100).
						if (isSl && parentOrder.StopLoss != null)
						{
							if (parentOrder.StopLoss.PriceMeasurement == PriceMeasurement.Absolute)
							{
								orderParameters.StopLoss = SlTpHolder.CreateSL(num, PriceMeasurement.Absolute, false, double.NaN, double.NaN);
							}
							else
							{
								double parentOrderPrice = ParentOrderPrice;
								double stopLossTicks = ((parentOrder.Side != Side.Buy) ? iOrder.Symbol.CalculateTicks(parentOrderPrice, num) : iOrder.Symbol.CalculateTicks(num, parentOrderPrice));
								orderParameters.StopLoss = SlTpHolder.CreateSL(stopLossTicks, PriceMeasurement.Offset, isTrailingStop);
							}
						}
						else if (parentOrder.TakeProfit != null)
						{
							if (parentOrder.TakeProfit.PriceMeasurement == PriceMeasurement.Absolute)
							{
								orderParameters.TakeProfit = SlTpHolder.CreateTP(num, PriceMeasurement.Absolute);
							}
							else
							{
								double parentOrderPrice2 = ParentOrderPrice;
								double takeProfitTicks = ((parentOrder.Side != Side.Buy) ? iOrder.Symbol.CalculateTicks(num, parentOrderPrice2) : iOrder.Symbol.CalculateTicks(parentOrderPrice2, num));
								orderParameters.TakeProfit = SlTpHolder.CreateTP(takeProfitTicks, PriceMeasurement.Offset);
							}
						}
					}
					else if (!string.IsNullOrEmpty(slTpOrder.PositionId))
					{
						orderParameters = new ModifyOrderRequestParameters(slTpOrder)
						{
							SendingSource = myRenderer.걧겼.SendingSource
						};
						// A trailing order gets a new TrailOffset measured from the position's
						// current price; otherwise an SL moves its trigger and a TP moves its
						// limit price.
						if (isTrailingStop)
						{
							double trailOffset = ((slTpOrder.Side != Side.Buy) ? iOrder.Symbol.CalculateTicks(num, position.CurrentPrice) : iOrder.Symbol.CalculateTicks(position.CurrentPrice, num));
							orderParameters.TrailOffset = trailOffset;
						}
						else if (isSl)
						{
							orderParameters.TriggerPrice = num;
						}
						else
						{
							orderParameters.Price = num;
						}
					}
					// With no request built, the marker is simply refreshed from the order.
					if (orderParameters == null)
					{
						Updated();
					}
					else
					{
						string confirmationMessageText = GetConfirmationMessageText();
						TradingPlatform.PresentationLayer.Plugins.MessageBoxCallback callback = OnConfirmationCallback;
						string caption = ll.건겤();
						TradingPlatform.PresentationLayer.Plugins.Application.Instance.Notifications.ShowConfirmation(confirmationMessageText, callback, caption);
					}
				}
			}
			catch (Exception)
			{
				RestoreAfterCancel();
			}
			finally
			{
				ResetMouse();
				slTpView.ProcessMouseUp();
			}
		}

		/// <summary>
		/// Updated runs while pendingPrice is still set, so its CancelMoving branch is skipped;
		/// ResetMovingState then clears all drag state.
		/// </summary>
		private void RestoreAfterCancel()
		{
			Updated();
			ResetMovingState();
		}

		public override void ProcessClick()
		{
			// Acts only when press and release land on the same part of the tool. Icon and
			// Collapse toggle collapsing, and Action goes to the handler unless trading is locked.
			if (((OrderToolSelection)(object)selection).MouseDownHover == ((OrderToolSelection)(object)selection).CurrentHover)
			{
				switch (((OrderToolSelection)(object)selection).MouseDownHover)
				{
				case ToolSelectionType.Icon:
				case ToolSelectionType.Collapse:
					Collapsed = !Collapsed;
					break;
				case ToolSelectionType.Action:
					if (TradingPlatform.BusinessLayer.Utils.Utils.LockTrading)
					{
						ShowLockTradingMessage();
					}
					else
					{
						orderActionHandler.ChartVisualTrading(slTpOrder, ChartTradingOperation.ActionButton);
					}
					break;
				}
			}
			ResetMouse();
		}

		internal override void PreProcessMouseDown(ChartMouseNativeEventArgs e)
		{
			base.PreProcessMouseDown(e);
			slTpView.CheckMouseDown(e.Location);
		}

		protected void ResetMovingState()
		{
			pendingPrice = -1.0;
			draggedParentPrice = -1.0;
			movingScreenY = -1.0;
			isBusy = false;
		}

		/// <summary>
		/// movingScreenY is kept while a change is pending, so the marker stays at the dropped Y
		/// during confirmation.
		/// </summary>
		protected override void ResetMouse()
		{
			OrderToolSelection orderToolSelection = (OrderToolSelection)(object)selection;
			orderToolSelection.MouseDownHover = ToolSelectionType.None;
			slTpView.ErrorMode = false;
			movingPrice = -1.0;
			if (pendingPrice == -1.0)
			{
				movingScreenY = -1.0;
			}
		}

		internal override TradingPlatform.PresentationLayer.Plugins.NativeCursors GetNativeCursor(ChartMouseNativeEventArgs e)
		{
			// The split cursor shows a body drag is possible; it is suppressed in error mode.
			if (!slTpView.ErrorMode && slTpView.IsBodyHovered)
			{
				return TradingPlatform.PresentationLayer.Plugins.NativeCursors.HSplit;
			}
			return TradingPlatform.PresentationLayer.Plugins.NativeCursors.None;
		}

		internal override string ProcessGetMouseCursorToolTip(ChartMouseNativeEventArgs e)
		{
			string text = string.Empty;
			// The Info area gets its own tooltip text; anything else falls through to the base
			// tooltip.
			if (((OrderToolSelection)(object)selection).CurrentHover == ToolSelectionType.Info)
			{
				text = loc._(ll.갾걯(), null, ll.갾겚());
			}
			else
			{
				text = null;
			}
			if (!string.IsNullOrEmpty(text))
			{
				return text;
			}
			return base.ProcessGetMouseCursorToolTip(e);
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		public override List<string> DescriptionText()
		{
			// In error mode the widget shows a message line and an empty second line instead of
			// the tick and PnL figures.
			if (slTpView.ErrorMode)
			{
				return new List<string>
				{
					loc._(ll.갾겥(), null, ll.갾겚()),
					string.Empty
				};
			}
			Symbol symbol;
			Account account;
			Side side;
			double num3;
			double num2;
			// The reference price is the parent order's price or the position's current price.
			// parentPriceOverride takes precedence over it, then draggedParentPrice.
			if (parentOrder != null)
			{
				symbol = parentOrder.Symbol;
				account = parentOrder.Account;
				side = parentOrder.Side;
				num2 = parentOrder.TotalQuantity;
				num3 = ParentOrderPrice;
			}
			else
			{
				symbol = position.Symbol;
				account = position.Account;
				side = position.Side;
				num2 = position.Quantity;
				num3 = position.CurrentPrice;
			}
			double num4 = num3;
			if (parentPriceOverride != -1.0)
			{
				num4 = parentPriceOverride;
			}
			else if (draggedParentPrice != -1.0)
			{
				num4 = draggedParentPrice;
			}
			// Marker price order: the live drag price, then the pending price, then Price. It is
			// rounded to tick size before the difference is taken.
			double num = movingPrice;
			num = ((movingPrice != -1.0 || pendingPrice == -1.0) ? movingPrice : pendingPrice);
			if (num == -1.0)
			{
				num = Price;
			}
			if (num != -1.0)
			{
				num = symbol.RoundPriceToTickSize(num, double.NaN);
			}
			num4 = symbol.RoundPriceToTickSize(num4, double.NaN);
			// The difference is taken in decimal and then turned into a tick count by PriceHelper.
			decimal num5 = (decimal)num - (decimal)num4;
			decimal d = global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(symbol, num4, num5, false, double.NaN);
			// PnL always uses ParentOrderPrice as the open price, even when an override moved the
			// reference price above.
			PnL pnL = Core.Instance.CalculatePnL(new PnLRequestParameters
			{
				Symbol = symbol,
				Account = account,
				OpenPrice = ParentOrderPrice,
				Side = side,
				Quantity = num2,
				ClosePrice = ((num != -1.0) ? num : Price)
			});
			// Four lines: the signed tick distance, a fixed label, the net PnL (empty if
			// unavailable) and the formatted marker price.
			return new List<string>
			{
				((double)d).FormatPriceWithMaxPrecision(),
				loc._(ll.걺걓(), null, ll.갾겚()),
				pnL?.NetPnL?.Format() ?? string.Empty,
				symbol.FormatPrice((num != -1.0) ? num : Price)
			};
		}

		protected override string GetConfirmationMessageText()
		{
			// Bracket edits use the base confirmation text; only position-level SL/TP orders get
			// the custom message below.
			if (slTpOrder == null)
			{
				return base.GetConfirmationMessageText();
			}
			Symbol symbol = slTpOrder.Symbol;
			string text = string.Empty;
			// An SL message states the trailing offset or the trigger price and mentions the
			// position's existing TP. A TP message mentions the existing SL in the same way.
			if (isSl)
			{
				Order takeProfit = position.TakeProfit;
				string text2 = string.Empty;
				if (takeProfit != null)
				{
					text2 = string.Format(loc._(ll.갾겗(), null, ll.갾겚()), symbol.FormatPrice(takeProfit.Price));
				}
				bool flag = orderParameters.OrderType.Behavior == OrderTypeBehavior.TrailingStop;
				string arg = (flag ? loc._(ll.갾걕(), null, ll.갾겚()) : loc._(ll.갾겊(), null, ll.갾겚()));
				string arg2 = (flag ? symbol.FormatOffset(orderParameters.TrailOffset, ll.걺걓()) : symbol.FormatPrice(orderParameters.TriggerPrice));
				text = $"{arg}{ll.걤걇()}{arg2}{ll.걪()}{text2}";
			}
			else
			{
				Order stopLoss = position.StopLoss;
				string text3 = string.Empty;
				if (stopLoss != null)
				{
					bool flag2 = stopLoss.OrderType.Behavior == OrderTypeBehavior.TrailingStop;
					string arg3 = (flag2 ? loc._(ll.갾걕(), null, ll.갾겚()) : loc._(ll.갾겊(), null, ll.갾겚()));
					string arg4 = (flag2 ? symbol.FormatOffset(stopLoss.TrailOffset, ll.걺걓()) : symbol.FormatPrice(stopLoss.TriggerPrice));
					text3 = $"{arg3}{ll.걤걇()}{arg4}";
				}
				text = string.Format(loc._(ll.갾걫(), null, ll.갾겚()), text3, symbol.FormatPrice(orderParameters.Price));
			}
			// Wrapped with the position id (or a fallback when it is null), the symbol and the
			// account.
			return string.Format(ll.갾겦(), slTpOrder.PositionId ?? ll.겆(), symbol, text, slTpOrder.Account.ToString(), ll.걳걊());
		}

		private void OnRemoveButtonClick(object sender, EventArgs e)
		{
			if (TradingPlatform.BusinessLayer.Utils.Utils.LockTrading)
			{
				ShowLockTradingMessage();
				return;
			}
			// The handler is notified before the cancel. A bracket drops only its SL or TP leg
			// through CancelBracketChartCommand, and a separate order is cancelled outright.
			orderActionHandler.ChartVisualTrading(parentOrder, isSl ? ChartTradingOperation.RemoveSL : ChartTradingOperation.RemoveTP);
			isBusy = true;
			if (slTpOrder == null)
			{
				myRenderer.Chart.CommandProcessor.ExecuteCommand(new CancelBracketChartCommand(parentOrder, isSl ? CloseOrderType.SL : CloseOrderType.TP));
			}
			else
			{
				myRenderer.Chart.CommandProcessor.ExecuteCommand(new CancelOrderChartCommand(myRenderer.Chart, slTpOrder));
			}
			isBusy = false;
		}

		private void OnTrailingButtonClick(object sender, EventArgs e)
		{
			Symbol symbol = (parentOrder ?? slTpOrder).Symbol;
			ModifyOrderRequestParameters modifyOrderRequestParameters = null;
			// For a bracket, switching trailing on reuses an Offset SL with the trailing flag set.
			// An Absolute SL is first turned into ticks from the parent price.
			if (parentOrder != null)
			{
				modifyOrderRequestParameters = new ModifyOrderRequestParameters(parentOrder)
				{
					SendingSource = myRenderer.걧겼.SendingSource
				};
				if (!isTrailingStop)
				{
					if (modifyOrderRequestParameters.StopLoss.PriceMeasurement == PriceMeasurement.Offset)
					{
						modifyOrderRequestParameters.StopLoss = SlTpHolder.CreateSL(parentOrder.StopLoss.Price, PriceMeasurement.Offset, true, double.NaN, double.NaN);
					}
					else
					{
						double parentOrderPrice = ParentOrderPrice;
						double stopLossTicks = ((parentOrder.Side == Side.Buy) ? symbol.CalculateTicks(parentOrder.StopLoss.Price, parentOrderPrice) : symbol.CalculateTicks(parentOrderPrice, parentOrder.StopLoss.Price));
						modifyOrderRequestParameters.StopLoss = SlTpHolder.CreateSL(stopLossTicks, PriceMeasurement.Offset, true, double.NaN, double.NaN);
					}
				}
				else if (parentOrder.OrderType.SLTPPriceMeasurement == PriceMeasurement.Offset)
				{
					modifyOrderRequestParameters.StopLoss = SlTpHolder.CreateSL(parentOrder.StopLoss.Price, PriceMeasurement.Offset, false, double.NaN, double.NaN);
				}
				else
				{
					double parentOrderPrice2 = ParentOrderPrice;
					int direction = ((parentOrder.Side == Side.Buy) ? (-1) : 1);
					double num = symbol.CalculatePrice(parentOrderPrice2, direction * modifyOrderRequestParameters.StopLoss.Price);
					modifyOrderRequestParameters.StopLoss = SlTpHolder.CreateSL(num, PriceMeasurement.Absolute, false, double.NaN, double.NaN);
				}
			}
			else if (position != null)
			{
				OrderTypeBehavior behavior;
				modifyOrderRequestParameters = new ModifyOrderRequestParameters(slTpOrder)
				{
					SendingSource = myRenderer.걧겼.SendingSource
				};
				// For a position's order, turning trailing on measures the offset from current
				// price to the present trigger; turning it off requests a stop-market at the
				// current trigger.
				if (!isTrailingStop)
				{
					double num2 = position.CurrentPrice;
					double trailOffset = ((slTpOrder.Side == Side.Buy) ? symbol.CalculateTicks(num2, slTpOrder.TriggerPrice) : symbol.CalculateTicks(slTpOrder.TriggerPrice, num2));
					behavior = OrderTypeBehavior.TrailingStop;
					modifyOrderRequestParameters.TrailOffset = trailOffset;
				}
				else
				{
					behavior = OrderTypeBehavior.StopMarket;
					modifyOrderRequestParameters.TriggerPrice = slTpOrder.TriggerPrice;
				}
				// The new order type is the connection's first close-order type with the wanted
				// behavior. If none is found, OrderTypeId is set to null.
				OrderType orderType = Core.Instance.Connections[position.ConnectionId]?.BusinessObjects?.OrderTypes?.FirstOrDefault(ot => ot.Behavior == behavior && (ot.Usage & OrderTypeUsage.CloseOrder) == OrderTypeUsage.CloseOrder);
				modifyOrderRequestParameters.OrderTypeId = orderType?.Id;
			}
			// Both branches go through the same confirmation path as a drag.
			orderParameters = modifyOrderRequestParameters;
			string confirmationMessageText = GetConfirmationMessageText();
			TradingPlatform.PresentationLayer.Plugins.MessageBoxCallback callback = OnConfirmationCallback;
			string caption = ll.건겤();
			TradingPlatform.PresentationLayer.Plugins.Application.Instance.Notifications.ShowConfirmation(confirmationMessageText, callback, caption);
		}

		public override void OnThemeChanged()
		{
			base.OnThemeChanged();
			// Forwards theme changes to the widget, which holds its own brushes.
			slTpView?.OnThemeChanged();
		}
	}
}
