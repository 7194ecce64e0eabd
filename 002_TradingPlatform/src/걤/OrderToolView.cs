/*
 * Draws one order on a chart as a draggable label with a price-scale marker, SL/TP bind lines and
 * per-item SL/TP plates, and turns mouse drags and clicks into modify or cancel requests. The
 * constructor creates a controller, a LabelRectangle for a LocalOrder and an OrderControl
 * otherwise. That controller holds hover, capture, collapse and error state plus the SL/TP prices
 * being dragged, and this view reads all of them. During a drag, ProcessNewPosition converts mouse
 * Y to a price and stores it in movingPrice or in the controller's SL/TP price, and it moves the
 * linked SL/TP views along with the order. ProcessMoveFinish then builds a
 * ModifyOrderRequestParameters and asks for confirmation, while OnModifyCanceled and
 * ResetAfterModify undo the drag state. Price fields use -1 to mean "no value".
 */
namespace 걤
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Linq;
	using TradingPlatform.BusinessLayer;
	using TradingPlatform.BusinessLayer.Chart;
	using TradingPlatform.BusinessLayer.Native;
	using TradingPlatform.BusinessLayer.Utils;
	using TradingPlatform.PresentationLayer;
	using TradingPlatform.PresentationLayer.Plugins;
	using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls;
	using TradingPlatform.PresentationLayer.Renderers.Chart;
	using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading;
	using TradingPlatform.PresentationLayer.Renderers.LadderView;

	internal class OrderToolView : TradingToolViewBase
	{
		/// <summary>
		/// Keeps the object as passed in, even when it is not an IOrder; Draw tests this field
		/// while most other members test order.
		/// </summary>
		protected readonly ITradingObject sourceObject;

		/// <summary>
		/// Null when the source object is not an IOrder; the constructor then creates no
		/// controller.
		/// </summary>
		public IOrder order;

		/// <summary>
		/// Linked take-profit view, looked up again at every drag start; null when the order has no
		/// take profit.
		/// </summary>
		public SlTpTradingToolView takeProfitTool;

		/// <summary>
		/// Linked stop-loss view, looked up the same way as takeProfitTool.
		/// </summary>
		public SlTpTradingToolView stopLossTool;

		protected const int ControlOffset = 8;

		/// <summary>
		/// True while a drag or a cancel command is in progress; IsSelectCheck refuses selection
		/// while it is set.
		/// </summary>
		protected bool isBusy;

		protected Rectangle slRect;

		protected Rectangle tpRect;

		/// <summary>
		/// Set when an SL drag produced a request, so that ResetMouse keeps the controller's SL
		/// price and screen Y instead of clearing them.
		/// </summary>
		protected bool slChanged;

		protected bool tpChanged;

		/// <summary>
		/// Screen Y of the SL handle during a drag; -1 when none.
		/// </summary>
		protected double slScreenY = -1;

		protected double tpScreenY = -1;

		/// <summary>
		/// Unrounded price under the mouse during a body drag; -1 when not dragging.
		/// </summary>
		protected double movingPrice = -1;

		/// <summary>
		/// Tick-rounded price sent in the last body modify request; Draw shows it until
		/// CancelLinkedMoving sets it back to -1.
		/// </summary>
		protected double pendingPrice = -1;

		protected int movingY = -1;

		protected IGetOrderParameters orderParametersSource;

		/// <summary>
		/// Computed once in the constructor from the rules manager; AllowModify returns false
		/// without it.
		/// </summary>
		private bool isOrderTypeAllowed;

		private readonly TradingToolBaseStyle style;

		private readonly SlTpTradingToolStyle slTpStyle;

		private readonly InfoRectangleController infoRectangle;

		/// <summary>
		/// Part of the tool that was pressed when the last move finished; ResetAfterModify clears
		/// it to None.
		/// </summary>
		protected ToolSelectionType lastSelection;

		/// <summary>
		/// False without an order; otherwise it is true only when the platform reports OrderCancel
		/// as Ok for this order.
		/// </summary>
		protected virtual bool AllowCancelOrder
		{
			get
			{
				if (this.order == null)
				{
					return false;
				}
				return TradingOperations.IsAllowed(TradingOperation.OrderCancel, new TradingOperationParameters { Order = this.order }).Status == TradingOperationStatus.Ok;
			}
		}

		/// <summary>
		/// A collapsed tool cannot be dragged, and neither can an order whose type failed the rule
		/// check at construction; the platform must also allow OrderModify.
		/// </summary>
		protected virtual bool AllowModify
		{
			get
			{
				if (this.Collapsed)
				{
					return false;
				}
				if (this.order == null || !this.isOrderTypeAllowed)
				{
					return false;
				}
				return TradingOperations.IsAllowed(TradingOperation.OrderModify, new TradingOperationParameters { Order = this.order }).Status == TradingOperationStatus.Ok;
			}
		}

		/// <summary>
		/// Hidden orders never allow a TP drag; otherwise the platform decides for this order.
		/// </summary>
		protected virtual bool AllowTP
		{
			get
			{
				if (!base.myRenderer.ShowOrders)
				{
					return false;
				}
				return TradingOperations.IsOrderTpAllowed(new TradingOperationParameters { Order = this.order }).Status == TradingOperationStatus.Ok;
			}
		}

		protected virtual bool AllowSL
		{
			get
			{
				if (!base.myRenderer.ShowOrders)
				{
					return false;
				}
				return TradingOperations.IsOrderSlAllowed(new TradingOperationParameters { Order = this.order }).Status == TradingOperationStatus.Ok;
			}
		}

		/// <summary>
		/// Always false for plain orders; it is virtual so derived tools can return their own
		/// value.
		/// </summary>
		protected virtual bool AllowClosePosition
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Collapse state lives in the controller, so it survives redraws and is shared with the
		/// controller's own drawing.
		/// </summary>
		public override bool Collapsed
		{
			get
			{
				return base.tradingObjectController.IsCollapsed;
			}
			set
			{
				base.tradingObjectController.IsCollapsed = value;
			}
		}

		public override bool Hovered
		{
			get
			{
				return base.tradingObjectController.IsHovered;
			}
		}

		/// <summary>
		/// Falls back to a fixed string when no order exists, so the ID is never null.
		/// </summary>
		public override string ID
		{
			get
			{
				ITradingObject tradingObject = this.order;
				string text = ((tradingObject != null) ? tradingObject.Id : null);
				return text ?? j.ll.갾걎();
			}
		}

		/// <summary>
		/// Stop-limit, trailing-stop and trailing-limit orders are anchored at their trigger price,
		/// and every other type at its limit price. For example, a stop-limit with trigger 101 and
		/// limit 101.5 sits at 101.
		/// </summary>
		public override double Price
		{
			get
			{
				if (this.order.OrderType?.Behavior == OrderTypeBehavior.StopLimit || this.order.OrderType?.Behavior == OrderTypeBehavior.TrailingStop || this.order.OrderType?.Behavior == OrderTypeBehavior.TrailingLimit)
				{
					return this.order.TriggerPrice;
				}
				return this.order.Price;
			}
		}

		/// <summary>
		/// Reference price that ProcessNewPosition checks SL/TP drags against; it is virtual so a
		/// derived tool can compare against another price.
		/// </summary>
		public virtual double SlTpComparePrice
		{
			get
			{
				return this.Price;
			}
		}

		/// <summary>
		/// Without a renderer the tool is invisible.
		/// </summary>
		public override bool Visible
		{
			get
			{
				if (base.myRenderer != null)
				{
					return base.myRenderer.ShowOrders;
				}
				return false;
			}
		}

		/// <summary>
		/// True only when an order exists and has a take profit set.
		/// </summary>
		protected virtual bool AlreadyHasTP
		{
			get
			{
				IOrder obj = this.order;
				if (obj == null)
				{
					return false;
				}
				return obj.TakeProfit != null;
			}
		}

		protected virtual bool AlreadyHasSL
		{
			get
			{
				IOrder obj = this.order;
				if (obj == null)
				{
					return false;
				}
				return obj.StopLoss != null;
			}
		}

		/// <summary>
		/// The controller, the event subscription and the moving type are set only when the source
		/// is an IOrder. Updated runs after the controller is initialized, so the anchor point is
		/// valid before the first draw.
		/// </summary>
		public OrderToolView(ITradingObject order, IGetOrderParameters orderParametersSource, ChartTradingToolsRenderer renderer, TradingToolBaseStyle style, SlTpTradingToolStyle slTpStyle)
		{
			this.sourceObject = order;
			this.order = order as IOrder;
			this.orderParametersSource = orderParametersSource;
			base.myRenderer = renderer;
			this.isOrderTypeAllowed = this.order != null && Core.Instance.RulesManager.IsAllowed(j.ll.갾걭(), this.order.Account, this.order.Symbol, this.order.OrderType).Status == TradingOperationStatus.Ok;
			this.style = style;
			this.slTpStyle = slTpStyle;
			this.infoRectangle = new InfoRectangleController();
			if (this.order != null)
			{
				OrderToolView obj = this;
				LocalOrder localOrder = this.order as LocalOrder;
				obj.tradingObjectController = (localOrder != null) ? new TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.LabelRectangle(localOrder, base.myRenderer, style, slTpStyle) : new TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.OrderControl(this.order, base.myRenderer, style, slTpStyle);
				base.tradingObjectController.Initialize();
				base.tradingObjectController.OnThemeChanged();
				// Closing from the controller routes through OnCloseRequested, which honours the
				// trading lock.
				base.tradingObjectController.OnClose += this.OnCloseRequested;
				base.movingType = MovingType.OnlyY;
				this.Updated();
			}
			this.OnThemeChanged();
		}

		/// <summary>
		/// Writes the single anchor point, with X as the order's last-update ticks and Y as Price.
		/// It cancels any pending move only when the tool is not selected, so an order update
		/// during a drag does not cut the drag short.
		/// </summary>
		public override void Updated()
		{
			if (this.order != null)
			{
				base.dataCacheTool.Points[0][0] = this.order.LastUpdateTime.Ticks;
				base.dataCacheTool.Points[0][1] = this.Price;
				if (!movement.IsSelected)
				{
					this.CancelMoving();
				}
			}
		}

		/// <summary>
		/// Ends the base move and clears drag prices and the selection before releasing isBusy.
		/// </summary>
		public override void CancelMoving()
		{
			base.ProcessMoveFinish();
			this.ResetMouse();
			this.isBusy = false;
		}

		/// <summary>
		/// Returns four strings in a fixed order: remaining quantity, time in force with
		/// expiration, price (the trigger for stop-limit) and the type marker. Draw appends the
		/// displayed price as a fifth entry.
		/// </summary>
		public override List<string> DescriptionText()
		{
			return new List<string>
			{
				this.order.Symbol.FormatQuantity(this.order.RemainingQuantity, TradingPlatform.PresentationLayer.Renderers.Chart.Chart.DisplayQuantityInLots, forceNoLots: false),
				this.order.TimeInForce.Format(this.order.ExpirationTime),
				this.order.Symbol.FormatPrice((this.order.OrderType?.Behavior == OrderTypeBehavior.StopLimit) ? this.order.TriggerPrice : this.order.Price),
				this.GetOrderTypeMarker(this.order.OrderType.Behavior)
			};
		}

		/// <summary>
		/// Stop and trailing behaviours each get their own marker; every other behaviour shares the
		/// default one.
		/// </summary>
		private string GetOrderTypeMarker(OrderTypeBehavior behavior)
		{
			switch (behavior)
			{
			case OrderTypeBehavior.Stop:
				return j.ll.갾걹();
			case OrderTypeBehavior.StopLimit:
				return j.ll.갾겂();
			case OrderTypeBehavior.TrailingStop:
				return j.ll.갾게();
			case OrderTypeBehavior.TrailingLimit:
				return j.ll.갾걵();
			default:
				return j.ll.갾겲();
			}
		}

		/// <summary>
		/// The visibility test compares exact runtime types, so it applies only to plain
		/// OrderToolView and PositionTradingTool instances, not to other subclasses.
		/// </summary>
		public override void Draw(Graphics gr, ChartWindow window, ChartRendererDrawingAdvancedParams param)
		{
			if ((!base.myRenderer.ShowPositions && base.GetType() == typeof(겱.PositionTradingTool)) || (!base.myRenderer.ShowOrders && base.GetType() == typeof(OrderToolView)))
			{
				return;
			}
			if (this.sourceObject != null)
			{
				int num = (int)gr.ClipBounds.Left;
				int num2 = (int)gr.ClipBounds.Right;
				int num3 = base.screenPoints[0][0];
				// Keeps the label at least 9 px inside the left clip edge; the left-side option
				// pins it 15 px in regardless of time position.
				if (num3 < num + 9)
				{
					num3 = num + 9;
				}
				if (base.myRenderer.ShowVisualTradingOnLeftSide)
				{
					num3 = num + 15;
				}
				// The label line sits 2 px above the anchor's screen Y.
				int num4 = base.screenPoints[0][1] - 2;
				// Nothing is drawn when the anchor lies outside the clip rectangle.
				if (!gr.ClipBounds.Contains(num3, num4))
				{
					return;
				}
				double num5;
				// The displayed price is the pending request price first, then the drag price,
				// then the order's own price. Only real orders get rounded to the tick size.
				if (this.pendingPrice != -1.0)
				{
					num5 = ((this.order != null) ? this.sourceObject.Symbol.RoundPriceToTickSize(this.pendingPrice) : this.pendingPrice);
				}
				else if (this.movingPrice != -1.0)
				{
					num5 = ((this.order != null) ? this.sourceObject.Symbol.RoundPriceToTickSize(this.movingPrice) : this.movingPrice);
				}
				else
				{
					num5 = this.Price;
				}
				try
				{
					// Individual SL/TP plates are drawn only when the tool is expanded and at
					// least one side has more than one item, and inactive items are skipped.
					// Exceptions are logged so that the main label still draws.
					if (!this.Collapsed && this.order != null && (this.order.StopLossItems.Length > 1 || this.order.TakeProfitItems.Length > 1))
					{
						for (int i = 0; i < this.order.StopLossItems.Length; i++)
						{
							if (this.order.StopLossItems[i].Active)
							{
								this.DrawSlTpItem(gr, window, param, this.order.StopLossItems[i], num3 - 8, num2, isSLShape: true);
							}
						}
						for (int j = 0; j < this.order.TakeProfitItems.Length; j++)
						{
							if (this.order.TakeProfitItems[j].Active)
							{
								this.DrawSlTpItem(gr, window, param, this.order.TakeProfitItems[j], num3 - 8, num2, isSLShape: false);
							}
						}
					}
				}
				catch (Exception e)
				{
					Core.Instance.Loggers.Log(e);
				}
				// The label itself is skipped outside a trading context. The previous smoothing
				// mode is restored afterwards.
				if (!param.EvnorixChart.EvnorixChartTradingToolsRenderer.NotTradingContext)
				{
					SmoothingMode smoothingMode = gr.SmoothingMode;
					gr.SmoothingMode = SmoothingMode.AntiAlias;
					List<string> list = this.DescriptionText();
					if (this.order != null)
					{
						list.Add(this.sourceObject.Symbol.FormatPrice(num5));
					}
					base.tradingObjectController.SetDescription(list);
					base.tradingObjectController.Location = new Point(num3 - 8, num4 - 8);
					base.tradingObjectController.Draw(gr, window);
					gr.SmoothingMode = smoothingMode;
				}
				// The bind lines are a 4 px stub left of the label and then a vertical line toward
				// each existing SL/TP. For a buy order TP goes up past the label top and SL down
				// past its bottom; for a sell order TP goes down and SL goes up.
				if (this.slTpStyle.Visible && !base.tradingObjectController.IsCollapsed && (this.AlreadyHasSL || this.AlreadyHasTP))
				{
					gr.DrawLine(TradingToolViewBase.bindLinePen, base.tradingObjectController.Rectangle.Left - 4, num4, base.tradingObjectController.Rectangle.Left, num4);
					if (this.sourceObject.Side == Side.Buy)
					{
						if (this.AlreadyHasTP && base.DrawTpLine)
						{
							gr.DrawLine(TradingToolViewBase.bindLinePen, base.tradingObjectController.Rectangle.Left - 4, num4, base.tradingObjectController.Rectangle.Left - 4, base.tradingObjectController.Rectangle.Top - 5);
						}
						if (this.AlreadyHasSL && base.DrawSlLine)
						{
							gr.DrawLine(TradingToolViewBase.bindLinePen, base.tradingObjectController.Rectangle.Left - 4, num4, base.tradingObjectController.Rectangle.Left - 4, base.tradingObjectController.Rectangle.Bottom + 5);
						}
					}
					else
					{
						if (this.AlreadyHasTP && base.DrawTpLine)
						{
							gr.DrawLine(TradingToolViewBase.bindLinePen, base.tradingObjectController.Rectangle.Left - 4, num4, base.tradingObjectController.Rectangle.Left - 4, num4 + base.tradingObjectController.Rectangle.Height / 2 + 6);
						}
						if (this.AlreadyHasSL && base.DrawSlLine)
						{
							gr.DrawLine(TradingToolViewBase.bindLinePen, base.tradingObjectController.Rectangle.Left - 4, num4, base.tradingObjectController.Rectangle.Left - 4, num4 - base.tradingObjectController.Rectangle.Height / 2 + 6);
						}
					}
				}
				// No price-scale marker is drawn when markers are disabled, or when the tool is
				// collapsed and not hovered.
				if (!this.style.ShowPriceScaleMarker || (base.tradingObjectController.IsCollapsed && !base.tradingObjectController.IsHovered))
				{
					return;
				}
				string text = this.sourceObject.Symbol.FormatPrice(num5);
				double price = num5;
				// Pointers are placed in series coordinates, so relative and log series convert
				// the price first; absolute series use it unchanged.
				switch (param.EvnorixChart.cashItemSeriesSettings.DataType)
				{
				case ChartCashItemSeriesDataType.Relative:
					price = param.EvnorixChart.cashItemSeriesSettings.relativeDataConverter.Calculate(price);
					break;
				case ChartCashItemSeriesDataType.Log:
					price = param.EvnorixChart.cashItemSeriesSettings.logDataConverter.Calculate(price);
					break;
				}
				// Marker colours follow the order side.
				SolidBrush priceLineBrush = ((this.sourceObject.Side == Side.Buy) ? this.style.BuyPriceScaleMarkerBrush : this.style.SellPriceScaleMarkerBrush);
				SolidBrush priceTextBrush = ((this.sourceObject.Side == Side.Buy) ? this.style.BuyPriceScaleMarkerFontBrush : this.style.SellPriceScaleMarkerFontBrush);
				param.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.VisualTrading, price, priceLineBrush, priceTextBrush, text));
			}
		}

		/// <summary>
		/// holder.Price is a tick offset, multiplied by the tick size. A buy order has SL below and
		/// TP above, and a sell order the reverse. For example, at base 100 with an offset of 20
		/// ticks of 0.25, a buy SL sits at 95 and a buy TP at 105. The base price is pending, then
		/// moving, then Price, used unrounded here.
		/// </summary>
		private void DrawSlTpItem(Graphics gr, ChartWindow window, ChartRendererDrawingAdvancedParams param, SlTpHolder holder, int x, int maxX, bool isSLShape)
		{
			double num = ((this.pendingPrice != -1.0) ? this.pendingPrice : ((this.movingPrice != -1.0) ? this.movingPrice : this.Price));
			double num2 = holder.Price * this.sourceObject.Symbol.TickSize;
			double price = ((this.order.Side == Side.Buy) ? ((isSLShape ? (num - num2) : (num + num2))) : (isSLShape ? (num + num2) : (num - num2)));
			switch (param.EvnorixChart.cashItemSeriesSettings.DataType)
			{
			case ChartCashItemSeriesDataType.Relative:
				price = param.EvnorixChart.cashItemSeriesSettings.relativeDataConverter.Calculate(price);
				break;
			case ChartCashItemSeriesDataType.Log:
				price = param.EvnorixChart.cashItemSeriesSettings.logDataConverter.Calculate(price);
				break;
			}
			int screenY = (int)Math.Round(window.PointsConverter.GetScreenY(price));
			this.infoRectangle.Text = $"{(isSLShape ? j.ll.걤겈() : j.ll.걤걻())}{j.ll.걪()}{this.sourceObject.Symbol.FormatOffset(holder.Price, j.ll.걺걓())}{j.ll.갾걾()}{this.sourceObject.Symbol.FormatQuantity(holder.Quantity, true, false)}";
			// Centres the plate vertically on the item's line; the price line then runs from 4 px
			// right of the plate to maxX.
			this.infoRectangle.Location = new Point(x, screenY - this.infoRectangle.Rectangle.Height / 2 - 1);
			this.infoRectangle.Draw(gr, this.slTpStyle.PlateStyle.Brush, this.slTpStyle.PlateStyle.Pen, this.slTpStyle.PlateTextStyle.Brush, null);
			gr.DrawLine(this.slTpStyle.PriceLinePen, this.infoRectangle.Rectangle.Right + 4, screenY, maxX, screenY);
			param.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.VisualTrading, price, this.slTpStyle.PriceScaleMarkerBrush, this.slTpStyle.PriceScaleMarkerFontBrush, this.sourceObject.Symbol.FormatPrice(price)));
		}

		/// <summary>
		/// Also stores the hit-test result as the controller's hover flag, so hover state updates
		/// on every check. It returns false while isBusy is set.
		/// </summary>
		public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
		{
			if (base.myRenderer == null)
			{
				return false;
			}
			if (this.isBusy || (!base.myRenderer.ShowPositions && base.GetType() == typeof(겱.PositionTradingTool)) || (!base.myRenderer.ShowOrders && base.GetType() == typeof(OrderToolView)))
			{
				return false;
			}
			bool result = (base.tradingObjectController.IsHovered = base.tradingObjectController.CheckIsMouseIn(new Point(x, y)));
			return result;
		}

		/// <summary>
		/// iconRect is enlarged 4 px up and down only for this test and shrunk back afterwards.
		/// Tests run in a fixed order and the first hit wins; the icon counts only when the tool is
		/// collapsed.
		/// </summary>
		protected override ToolSelectionType GetCurrentSelection(int x, int y)
		{
			ToolSelectionType   result = ToolSelectionType.None;
			base.iconRect.Inflate(0, 4);
			if (base.iconRect.Contains(x, y) && this.Collapsed)
			{
				result = ToolSelectionType.Icon;
			}
			else if (base.actionButton.Contains(x, y))
			{
				result = ToolSelectionType.Action;
			}
			else if (base.collapseButton.Contains(x, y))
			{
				result = ToolSelectionType.Collapse;
			}
			else if (base.infoRect.Contains(x, y))
			{
				result = ToolSelectionType.Info;
			}
			else if (this.slRect.Contains(x, y))
			{
				result = ToolSelectionType.SL;
			}
			else if (this.tpRect.Contains(x, y))
			{
				result = ToolSelectionType.TP;
			}
			else if (base.removeButton.Contains(x, y))
			{
				result = ToolSelectionType.Remove;
			}
			base.iconRect.Inflate(0, -4);
			return result;
		}

		/// <summary>
		/// A drag may start only when trading is unlocked and either the body is hovered with
		/// modify allowed, or an SL/TP handle is captured with that side allowed. After that the
		/// vertical travel from PrevY must reach the minimum distance.
		/// </summary>
		public override bool CheckMinDistanceForStartMoving(int x, int y)
		{
			if ((!Utils.LockTrading && base.tradingObjectController.IsHovered && this.AllowModify) || ((base.tradingObjectController.IsSlCaptureMouse && this.AllowSL && !Utils.LockTrading) || (base.tradingObjectController.IsTpCaptureMouse && this.AllowTP && !Utils.LockTrading)))
			{
				return Math.Abs(movement.PrevY - y) >= base.MinDistanceForStartMoving;
			}
			return false;
		}

		/// <summary>
		/// Refreshes the linked SL/TP views at each drag start, so a take profit or stop loss added
		/// or removed since the last drag is taken into account.
		/// </summary>
		public override void ProcessMoveStart(double x, double y)
		{
			base.ProcessMoveStart(x, y);
			if (this.order != null)
			{
				if (this.order.TakeProfit != null)
				{
					this.takeProfitTool = (SlTpTradingToolView)base.myRenderer.겅(this.order.Id + j.ll.걥겍(), typeof(SlTpTradingToolView));
				}
				else if (this.takeProfitTool != null)
				{
					this.takeProfitTool = null;
				}
				if (this.order.StopLoss != null)
				{
					this.stopLossTool = (SlTpTradingToolView)base.myRenderer.겅(this.order.Id + j.ll.걥겨(), typeof(SlTpTradingToolView));
				}
				else if (this.stopLossTool != null)
				{
					this.stopLossTool = null;
				}
			}
		}

		/// <summary>
		/// Sets isBusy for the whole drag. The mouse Y becomes an absolute price, with relative and
		/// log series reverting their converted value; a null series is treated as absolute.
		/// </summary>
		public override void ProcessNewPosition(ChartWindow window, double x, double y, ChartCashItemSeries cashItemSeries = null)
		{
			this.isBusy = true;
			base.tradingObjectController.ErrorMode = false;
			double num = 0.0;
			ChartCashItemSeriesDataType chartCashItemSeriesDataType = ((cashItemSeries != null) ? cashItemSeries.settings.DataType : ChartCashItemSeriesDataType.Absolute);
			switch (chartCashItemSeriesDataType)
			{
			case ChartCashItemSeriesDataType.Absolute:
				num = window.PointsConverter.GetDataY(y);
				break;
			case ChartCashItemSeriesDataType.Relative:
				num = cashItemSeries.settings.relativeDataConverter.Revert(window.PointsConverter.GetDataY(y));
				break;
			case ChartCashItemSeriesDataType.Log:
				num = cashItemSeries.settings.logDataConverter.Revert(window.PointsConverter.GetDataY(y));
				break;
			}
			// SL is checked before TP and both before the body. A hovered SL handle counts only
			// when no SL exists yet. ErrorMode flags an SL on the wrong side: for a buy order with
			// compare price 100, a rounded SL of 100 or more is an error.
			if (base.tradingObjectController.IsSlCaptureMouse || (!this.AlreadyHasSL && base.tradingObjectController.IsSlHovered))
			{
				base.tradingObjectController.CurrentSLPrice = num;
				this.slScreenY = y;
				double num2 = this.sourceObject.Symbol.RoundPriceToTickSize(base.tradingObjectController.CurrentSLPrice);
				base.tradingObjectController.ErrorMode = ((this.sourceObject.Side == Side.Buy) ? (num2 >= this.SlTpComparePrice) : (num2 <= this.SlTpComparePrice));
			}
			else if (base.tradingObjectController.IsTpCaptureMouse || (!this.AlreadyHasTP && base.tradingObjectController.IsTpHovered))
			{
				base.tradingObjectController.CurrentTPPrice = num;
				this.tpScreenY = y;
				double num3 = this.sourceObject.Symbol.RoundPriceToTickSize(base.tradingObjectController.CurrentTPPrice);
				base.tradingObjectController.ErrorMode = ((this.sourceObject.Side == Side.Buy) ? (num3 <= this.SlTpComparePrice) : (num3 >= this.SlTpComparePrice));
			}
			else if (this.AllowModify)
			{
				base.ProcessNewPosition(window, x, y, cashItemSeries);
				this.movingPrice = num;
				// Keeps the linked SL at the same tick distance from the order, counting ticks
				// from the order's price to the SL and reapplying them with the same sign from the
				// rounded drag price. For example, with order 100, SL 98 and tick 0.5, that is 4
				// ticks below; if the drag rounds to 101, the SL follows to 99.
				if (this.stopLossTool != null)
				{
					double price = this.Price;
					decimal d = global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(this.sourceObject.Symbol, price, (decimal)this.stopLossTool.Price - (decimal)price, false, double.NaN);
					double num4 = this.movingPrice;
					this.stopLossTool.movingPrice = (double)global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetNextTickPrice(this.sourceObject.Symbol, this.sourceObject.Symbol.RoundPriceToTickSize(num4), d * Math.Sign(this.stopLossTool.Price - price), false, double.NaN);
					// The linked tool's screen Y is computed in the series scale, matching how the
					// order itself is placed.
					switch (chartCashItemSeriesDataType)
					{
					case ChartCashItemSeriesDataType.Absolute:
						this.stopLossTool.movingScreenY = (int)Math.Round(window.PointsConverter.GetScreenY(this.stopLossTool.movingPrice), 0);
						break;
					case ChartCashItemSeriesDataType.Relative:
						this.stopLossTool.movingScreenY = (int)Math.Round(window.PointsConverter.GetScreenY(cashItemSeries.settings.relativeDataConverter.Calculate(this.stopLossTool.movingPrice)), 0);
						break;
					case ChartCashItemSeriesDataType.Log:
						this.stopLossTool.movingScreenY = (int)Math.Round(window.PointsConverter.GetScreenY(cashItemSeries.settings.logDataConverter.Calculate(this.stopLossTool.movingPrice)), 0);
						break;
					}
					// Marks the linked tool busy and gives it the dragged parent price and Y for
					// its own drawing.
					this.stopLossTool.isBusy = true;
					this.stopLossTool.draggedParentPrice = num4;
					this.stopLossTool.parentOrderScreenY = (int)y;
				}
				if (this.takeProfitTool != null)
				{
					double price2 = this.Price;
					decimal d2 = global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(this.sourceObject.Symbol, price2, (decimal)this.takeProfitTool.Price - (decimal)price2, false, double.NaN);
					double num5 = this.movingPrice;
					this.takeProfitTool.movingPrice = (double)global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetNextTickPrice(this.sourceObject.Symbol, this.sourceObject.Symbol.RoundPriceToTickSize(num5), d2 * Math.Sign(this.takeProfitTool.Price - price2), false, double.NaN);
					switch (chartCashItemSeriesDataType)
					{
					case ChartCashItemSeriesDataType.Absolute:
						this.takeProfitTool.movingScreenY = (int)Math.Round(window.PointsConverter.GetScreenY(this.takeProfitTool.movingPrice), 0);
						break;
					case ChartCashItemSeriesDataType.Relative:
						this.takeProfitTool.movingScreenY = (int)Math.Round(window.PointsConverter.GetScreenY(cashItemSeries.settings.relativeDataConverter.Calculate(this.takeProfitTool.movingPrice)), 0);
						break;
					case ChartCashItemSeriesDataType.Log:
						this.takeProfitTool.movingScreenY = (int)Math.Round(window.PointsConverter.GetScreenY(cashItemSeries.settings.logDataConverter.Calculate(this.takeProfitTool.movingPrice)), 0);
						break;
					}
					this.takeProfitTool.isBusy = true;
					this.takeProfitTool.draggedParentPrice = num5;
					this.takeProfitTool.parentOrderScreenY = (int)y;
				}
			}
			// Re-runs the hit test so the controller's hover and capture flags match the new mouse
			// position.
			base.tradingObjectController.CheckIsMouseIn(new Point((int)x, (int)y));
		}

		/// <summary>
		/// Errors abort the move without a request, and every path releases the controller's mouse
		/// capture in finally. A request is built only when something was captured and the order
		/// type is known; it then waits for the confirmation callback.
		/// </summary>
		public override void ProcessMoveFinish()
		{
			try
			{
				this.reset = new System.Action(this.ResetAfterModify);
				this.lastSelection = ((OrderToolSelection)(object)selection).MouseDownHover;
				if (base.tradingObjectController.ErrorMode)
				{
					base.ProcessMoveFinish();
					this.slChanged = (this.tpChanged = (this.isBusy = false));
					this.ResetMouse();
					return;
				}
				// If the confirmation is declined, this handler restores the view; body drags also
				// add the linked tools' Updated to it further down.
				cancel = this.OnModifyCanceled;
				Symbol symbol = this.order?.Symbol;
				this.orderParameters = new ModifyOrderRequestParameters(this.order)
				{
					SendingSource = base.myRenderer.걧겼.SendingSource
				};
				if (base.tradingObjectController.IsMouseCaptured || base.tradingObjectController.IsSlCaptureMouse || base.tradingObjectController.IsTpCaptureMouse)
				{
					if (this.orderParameters.OrderType != null)
					{
						if (base.tradingObjectController.IsSlCaptureMouse)
						{
							// The SL is sent either as an absolute price or as a tick offset from
							// the order price. For a buy order the ticks are counted from the SL
							// up to the price, and for a sell order from the price up to the SL.
							base.tradingObjectController.CurrentSLPrice = symbol.RoundPriceToTickSize(base.tradingObjectController.CurrentSLPrice);
							if (this.orderParameters.OrderType.SLTPPriceMeasurement == PriceMeasurement.Price)
							{
								this.orderParameters.StopLoss = SlTpHolder.CreateSL(base.tradingObjectController.CurrentSLPrice, PriceMeasurement.Price);
							}
							else
							{
								double price = this.Price;
								double offset = ((this.order.Side == Side.Buy) ? symbol.CalculateTicks(base.tradingObjectController.CurrentSLPrice, price) : symbol.CalculateTicks(price, base.tradingObjectController.CurrentSLPrice));
								this.orderParameters.StopLoss = SlTpHolder.CreateSL(offset, PriceMeasurement.Offset);
							}
							this.slChanged = true;
						}
						else if (base.tradingObjectController.IsTpCaptureMouse)
						{
							base.tradingObjectController.CurrentTPPrice = symbol.RoundPriceToTickSize(base.tradingObjectController.CurrentTPPrice);
							if (this.orderParameters.OrderType.SLTPPriceMeasurement == PriceMeasurement.Price)
							{
								this.orderParameters.TakeProfit = SlTpHolder.CreateTP(base.tradingObjectController.CurrentTPPrice, PriceMeasurement.Price);
							}
							else
							{
								double price2 = this.Price;
								// TP offsets count in the opposite direction to SL offsets, so a
								// TP on the profitable side is measured the same way.
								double offset2 = ((this.order.Side == Side.Buy) ? symbol.CalculateTicks(price2, base.tradingObjectController.CurrentTPPrice) : symbol.CalculateTicks(base.tradingObjectController.CurrentTPPrice, price2));
								this.orderParameters.TakeProfit = SlTpHolder.CreateTP(offset2, PriceMeasurement.Offset);
							}
							this.tpChanged = true;
						}
						else
						{
							// The rounded target becomes pendingPrice so the label stays at it
							// while the request is pending.
							double num = symbol.RoundPriceToTickSize(this.movingPrice);
							this.pendingPrice = num;
							switch (this.order.OrderType.Behavior)
							{
							case OrderTypeBehavior.TrailingStop:
								this.orderParameters.TriggerPrice = num;
								// For a trailing stop the trail offset is the absolute tick
								// distance from Ask (buy) or Bid (sell) to the new trigger.
								this.orderParameters.TrailOffset = Math.Abs((this.order.Side == Side.Buy) ? symbol.CalculateTicks(symbol.Ask, num) : symbol.CalculateTicks(num, symbol.Bid));
								break;
							case OrderTypeBehavior.StopLimit:
								this.orderParameters.TriggerPrice = num;
								break;
							case OrderTypeBehavior.TrailingLimit:
							{
								// A trailing limit shifts both trigger and limit by the same
								// delta, passed through decimal. For example, trigger 100, limit
								// 100.5 and a new price of 101 give a delta of 1, so 101 and
								// 101.5.
								double num3 = (double)(decimal)(num - this.orderParameters.TriggerPrice);
								this.orderParameters.TriggerPrice += num3;
								this.orderParameters.Price += num3;
								break;
							}
							default:
								this.orderParameters.Price = num;
								break;
							}
							// Absolute-price SL/TP move together with the order by the same tick
							// offset, but only when each side has at most one item.
							bool num2 = this.order.StopLossItems.Length > 1 || this.order.TakeProfitItems.Length > 1;
							if (this.order.TakeProfit != null && this.order.TakeProfit.PriceMeasurement == PriceMeasurement.Price && !num2)
							{
								double offset3 = symbol.CalculateTicks(this.Price, num);
								double price3 = symbol.CalculatePrice(this.order.TakeProfit.Price, offset3);
								this.orderParameters.TakeProfit = SlTpHolder.CreateTP(price3, PriceMeasurement.Price);
								this.takeProfitTool.parentPriceOverride = num;
								this.cancel += this.takeProfitTool.Updated;
							}
							if (this.order.StopLoss != null && this.order.StopLoss.PriceMeasurement == PriceMeasurement.Price && !num2)
							{
								double offset4 = symbol.CalculateTicks(this.Price, num);
								double price4 = symbol.CalculatePrice(this.order.StopLoss.Price, offset4);
								this.orderParameters.StopLoss = SlTpHolder.CreateSL(price4, PriceMeasurement.Price);
								this.stopLossTool.parentPriceOverride = num;
								this.cancel += this.stopLossTool.Updated;
							}
						}
						TradingPlatform.PresentationLayer.Plugins.Application.Instance.Notifications.ShowConfirmation(this.GetConfirmationMessageText(), this.OnConfirmationCallback, j.ll.건겤());
						return;
					}
				}
				base.ProcessMoveFinish();
				return;
			}
			catch
			{
				// Any exception returns the linked tools and this view to their resting state
				// before the move is finished.
				this.CancelLinkedMoving();
				base.ProcessMoveFinish();
				return;
			}
			finally
			{
				base.tradingObjectController.ProcessMouseUp();
			}
		}

		/// <summary>
		/// Clearing both flags first lets ResetMouse also clear the SL/TP drag prices; Updated then
		/// re-reads the order's real values.
		/// </summary>
		protected void OnModifyCanceled()
		{
			this.slChanged = false;
			this.tpChanged = false;
			this.ResetAfterModify();
			this.Updated();
		}

		/// <summary>
		/// Runs after a modify completes (through reset) and from OnModifyCanceled.
		/// </summary>
		protected void ResetAfterModify()
		{
			this.isBusy = false;
			base.ProcessMoveFinish();
			this.CancelLinkedMoving();
			this.lastSelection = ToolSelectionType.None;
		}

		/// <summary>
		/// Clearing pendingPrice makes Draw fall back to the moving price or the order price.
		/// </summary>
		protected void CancelLinkedMoving()
		{
			this.stopLossTool?.CancelMoving();
			this.takeProfitTool?.CancelMoving();
			this.pendingPrice = -1.0;
			this.ResetMouse();
		}

		/// <summary>
		/// Lets the controller record which of its parts was pressed before the click or drag is
		/// processed.
		/// </summary>
		internal override void PreProcessMouseDown(ChartMouseNativeEventArgs e)
		{
			base.PreProcessMouseDown(e);
			base.tradingObjectController.CheckMouseDown(e.Location);
		}

		/// <summary>
		/// Acts only when the mouse is released over the same part it was pressed on. The remove
		/// action sets isBusy around the cancel command, and SL, TP and line clicks only report the
		/// trading lock.
		/// </summary>
		public override void ProcessClick()
		{
			if (((OrderToolSelection)(object)selection).MouseDownHover == ((OrderToolSelection)(object)selection).CurrentHover)
			{
				switch (((OrderToolSelection)(object)selection).MouseDownHover)
				{
				case ToolSelectionType.Icon:
				case ToolSelectionType.Collapse:
					this.Collapsed = !this.Collapsed;
					break;
				case ToolSelectionType.Action:
					if (Utils.LockTrading)
					{
						this.ShowLockTradingMessage();
					}
					else
					{
						this.orderParametersSource.ChartVisualTrading(this.order, ChartTradingOperation.ActionButton, null);
					}
					break;
				case ToolSelectionType.Remove:
					if (Utils.LockTrading)
					{
						this.ShowLockTradingMessage();
					}
					else
					{
						this.isBusy = true;
						base.myRenderer.Chart.CommandProcessor.ExecuteCommand(new CancelOrderChartCommand(base.myRenderer.Chart, this.order));
						this.isBusy = false;
					}
					break;
				case ToolSelectionType.Line:
				case ToolSelectionType.SL:
				case ToolSelectionType.TP:
					if (Utils.LockTrading)
					{
						this.ShowLockTradingMessage();
					}
					break;
				}
			}
			this.ResetMouse();
		}

		/// <summary>
		/// After an error both SL and TP handles are collapsed and unhovered. SL/TP drag values are
		/// kept when their changed flag is set, so a submitted value stays visible.
		/// </summary>
		protected override void ResetMouse()
		{
			((OrderToolSelection)(object)selection).MouseDownHover = ToolSelectionType.None;
			if (base.tradingObjectController.ErrorMode)
			{
				base.tradingObjectController.IsSlCollapsed = true;
				base.tradingObjectController.IsSlHovered = false;
				base.tradingObjectController.IsTpCollapsed = true;
				base.tradingObjectController.IsTpHovered = false;
			}
			base.tradingObjectController.ErrorMode = false;
			this.movingPrice = (this.movingY = -1);
			if (!this.slChanged)
			{
				base.tradingObjectController.CurrentSLPrice = (this.slScreenY = -1.0);
			}
			if (!this.tpChanged)
			{
				base.tradingObjectController.CurrentTPPrice = (this.tpScreenY = -1.0);
			}
			if (this.stopLossTool != null)
			{
				this.stopLossTool.draggedParentPrice = -1.0;
			}
			if (this.takeProfitTool != null)
			{
				this.takeProfitTool.draggedParentPrice = -1.0;
			}
		}

		/// <summary>
		/// The split cursor shows only where a drag is allowed; an SL/TP handle in error mode gets
		/// none.
		/// </summary>
		internal override NativeCursors GetNativeCursor(ChartMouseNativeEventArgs e)
		{
			if (base.tradingObjectController.IsBodyHovered && this.AllowModify)
			{
				return NativeCursors.HSplit;
			}
			if ((base.tradingObjectController.IsSlCaptureMouse || base.tradingObjectController.IsSlHovered) && !base.tradingObjectController.ErrorMode && this.AllowModify)
			{
				return NativeCursors.HSplit;
			}
			if ((base.tradingObjectController.IsTpCaptureMouse || base.tradingObjectController.IsTpHovered) && !base.tradingObjectController.ErrorMode && this.AllowModify)
			{
				return NativeCursors.HSplit;
			}
			return NativeCursors.None;
		}

		/// <summary>
		/// Only the info area has its own tooltip; every other area uses the base text.
		/// </summary>
		internal override string ProcessGetMouseCursorToolTip(ChartMouseNativeEventArgs e)
		{
			string text = string.Empty;
			if (((OrderToolSelection)(object)selection).CurrentHover == ToolSelectionType.Info)
			{
				text = j.ll.갾걡();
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

		/// <summary>
		/// Empty hook that derived tools can override.
		/// </summary>
		protected virtual void OnActionRequested()
		{
		}

		/// <summary>
		/// Attached to the controller's OnClose in the constructor; while trading is locked it only
		/// shows the lock message.
		/// </summary>
		protected void OnCloseRequested(object sender, EventArgs e)
		{
			if (Utils.LockTrading)
			{
				this.ShowLockTradingMessage();
			}
			else
			{
				this.CancelOrder();
			}
		}

		/// <summary>
		/// isBusy blocks selection for the duration of the cancel command.
		/// </summary>
		protected virtual void CancelOrder()
		{
			this.isBusy = true;
			base.myRenderer.Chart.CommandProcessor.ExecuteCommand(new CancelOrderChartCommand(base.myRenderer.Chart, this.order));
			this.isBusy = false;
		}

		/// <summary>
		/// The controller is null when the source object was not an order, hence the
		/// null-conditional call.
		/// </summary>
		public override void OnThemeChanged()
		{
			base.OnThemeChanged();
			this.infoRectangle.Font = Resources.Fonts.UbuntuMedium10;
			base.tradingObjectController?.OnThemeChanged();
		}
	}
}
