/*
 * Draws an open position on the chart as a draggable trading tool and turns a finished drag of its
 * stop-loss or take-profit handle into a close-order request that the user must confirm. The
 * constructor builds the position controller and routes its close event to the inherited
 * OnCloseRequested handler. Updated copies the position's side, open time and open price into that
 * controller and the drawn anchor point. ProcessMoveFinish reads which handle the controller
 * captured and builds order parameters on the side opposite the position. It then shows a
 * confirmation, while permission checks and Utils.LockTrading gate cursors and drag starts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading;
using TradingPlatform.PresentationLayer.Renderers.LadderView;

namespace 겱
{
    internal class PositionTradingTool : 걤.OrderToolView
    {
        public readonly TradingPlatform.BusinessLayer.Position Position;
        /// <summary>
        /// Text built by ProcessMoveFinish for the Parameters line of the confirmation, cleared at
        /// the start of every move finish.
        /// </summary>
        private string confirmationParameters;
        /// <summary>
        /// Localized labels filled by Localize and read by DescriptionText; before Localize runs
        /// they are null, so the label part is just a space.
        /// </summary>
        private string shortsTitle;
        private string longsTitle;
        private string ticksTitle;

        private TradingObjectControl PositionController => this.tradingObjectController;

        public override double Price => this.Position.OpenPrice;

        public override bool Visible
        {
            get
            {
                // The property pattern yields false when myRenderer is null, so a tool without a
                // renderer counts as hidden instead of throwing.
                return myRenderer is { ShowPositions: true };
            }
        }

        protected override bool AllowTP
        {
            get
            {
                if (!this.myRenderer.ShowOrders)
                    return false;
                // SL and TP permissions are asked of TradingOperations for this position on every
                // read, after the renderer's ShowOrders switch, so they follow the current account
                // state.
                AllowedResult tradingOperationResult = TradingOperations.IsOrderTpAllowed(new TradingOperationParameters()
                {
                    Position = this.Position
                });
                return tradingOperationResult.Status == TradingOperationStatus.Allowed;
            }
        }

        protected override bool AllowSL
        {
            get
            {
                if (!this.myRenderer.ShowOrders)
                    return false;
                AllowedResult tradingOperationResult = TradingOperations.IsOrderSlAllowed(new TradingOperationParameters()
                {
                    Position = this.Position
                });
                return tradingOperationResult.Status == TradingOperationStatus.Allowed;
            }
        }

        protected override bool AllowCancelOrder
        {
            get
            {
                // Existing orders attached to a position are never cancelled or moved through this
                // tool, so the plain line-drag branch in CheckMinDistanceForStartMoving can never
                // start.
                return false;
            }
        }

        protected override bool AllowModify
        {
            get
            {
                return false;
            }
        }

        protected override bool AllowClosePosition
        {
            get
            {
                if ((TradingObject)this.Position == null)
                    return false;
                AllowedResult tradingOperationResult = TradingOperations.IsAllowed(TradingOperation.ClosePosition, new TradingOperationParameters()
                {
                    Position = this.Position
                });
                return tradingOperationResult.Status == TradingOperationStatus.Allowed;
            }
        }

        protected override bool AlreadyHasTP => (this.Position.TakeProfit != null);

        protected override bool AlreadyHasSL => (this.Position.StopLoss != null);

        /// <summary>
        /// SL and TP placement is judged against the live market price, not the entry price that
        /// Price returns.
        /// </summary>
        public override double SlTpComparePrice => this.Position.CurrentPrice;

        public PositionTradingTool(TradingPlatform.BusinessLayer.Position position, IGetOrderParameters getOrderParameters, ChartTradingToolsRenderer renderer, TradingToolBaseStyle toolSettings, SlTpTradingToolStyle style) : base(position, getOrderParameters, renderer, toolSettings, style)
        {
            Position = position;
            // The controller must exist before Updated runs, because Updated writes IsBuy on it.
            tradingObjectController = new 겱겈(Position, myRenderer, toolSettings, style);
            tradingObjectController.OnClose += this.OnCloseRequested;
            Updated();
        }

        public override string ID
        {
            get
            {
                // Falls back to a fixed text when the position is null or has no Id.
                return ((TradingObject) Position)?.Id ?? "Unknown tool";
            }
        }

        /// <summary>
        /// The first line reads Long or Short by the position side, with net PnL when it exists.
        /// Otherwise it falls back to gross PnL. In tick mode, gross ticks are shown. The list holds quantity,
        /// the PnL text and the entry price, in that order.
        /// </summary>
        public override List<string> DescriptionText()
        {
            PnLItem pnl = Position.NetPnL;
            string strName = (Position.Side == Side.Buy ? longsTitle : shortsTitle) + " ";

            // Gross PnL is used only when no net PnL is available; in currency mode, if both are
            // null the PnL text stays empty.
            if (pnl == null)
            {
                pnl = Position.GrossPnL;
            }

            string strPrice = string.Empty;
            if (myRenderer.PnLType == ChartTradingToolsRendererPnlType.Currency)
            {
                if (pnl != null)
                    strPrice = strName + pnl.Format();
            }
            else
            {
                // Tick mode shows no Long or Short label; for example, 12 gross ticks read "12
                // Ticks".
                strPrice = Position.GrossPnLTicks + " " + ticksTitle;
            }

            return new List<string>() 
                { Position.Symbol.FormatQuantity(Position.Quantity, TradingPlatform.PresentationLayer.Renderers.Chart.Chart.DisplayQuantityInLots), strPrice, Position.Symbol.FormatPrice(Position.OpenPrice)};
        }
        public override void Updated()
        {
            if ((TradingObject) Position == null)
                return;
            tradingObjectController.IsBuy = (Position.Side == Side.Buy);
            // Anchor point zero is placed at the position's open time in ticks and its open price,
            // which ties the drawn line to the entry.
            dataCacheTool.Points[0][0] = Position.OpenTime.Ticks;
            dataCacheTool.Points[0][1] = Price;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartRendererDrawingAdvancedParams param)
        {
            if (!myRenderer.ShowPositions)
                return;
            base.Draw(gr, window, param);
        }

        public override void ProcessMoveFinish()
        {
            try
            {
                // reset draw
                reset = ResetAfterModify;

                // msg
                confirmationParameters = string.Empty;

                // control:
                lastSelection = ((TradingToolViewBase.OrderToolSelection)(object)selection).MouseDownHover;

                // Error mode
                if (tradingObjectController.ErrorMode)
                {
                    // When the controller is in error mode, no order is built; the drag is
                    // finished by the base class and the SL, TP and busy flags are cleared. This
                    // early return also skips ProcessMouseUp at the end.
                    base.ProcessMoveFinish();

                    slChanged = false;
                    tpChanged = false;
                    isBusy = false;
                    ResetMouse();
                    return;
                }

                cancel = OnModifyCanceled;

                Symbol symbol = Position.Symbol;
                // Closing orders go on the opposite side: a Buy (long) position gets a Sell stop
                // or limit, and a Sell position gets a Buy.
                Side side = Position.Side == Side.Buy ? Side.Sell : Side.Buy;
                
                // positions
                if (tradingObjectController.IsMouseCaptured || PositionController.IsSlCaptureMouse || PositionController.IsTpCaptureMouse)
                {
                    // sl
                    if (PositionController.IsSlCaptureMouse)
                    {
                        // The dragged SL price is snapped to the symbol's tick size before it
                        // becomes the trigger price and is shown in the confirmation.
                        PositionController.CurrentSLPrice = symbol.RoundPriceToTickSize(PositionController.CurrentSLPrice);

                        // Picks the first order type on the position's connection that has Stop
                        // behavior and whose usage flags include CloseOrder. If the connection,
                        // its objects or any match is missing, OrderTypeId is left null.
                        OrderType orderType = Core.Instance.Connections[Position.ConnectionId]?.BusinessObjects?.OrderTypes?.FirstOrDefault((_ff => _ff.Behavior == OrderTypeBehavior.Stop && ((_ff.Usage & OrderTypeUsage.CloseOrder) == OrderTypeUsage.CloseOrder)));

                        // Parameters are only stored in the inherited orderParameters field here;
                        // this method itself sends nothing, and the dialog's callback receives the
                        // user's answer.
                        orderParameters = new PlaceOrderRequestParameters()
                        {
                            Account = Position.Account,
                            Symbol = Position.Symbol,
                            PositionId = Position.Id,
                            OrderTypeId = orderType?.Id,
                            Quantity = Position.Quantity,
                            Side = side,
                            TriggerPrice = PositionController.CurrentSLPrice,
                            SendingSource = myRenderer.걧겼.SendingSource,
                        };

                        Order tp = Position.TakeProfit;
                        string strTp = string.Empty;

                        if (tp != null)
                            strTp = "\n" +
                                    symbol.FormatPrice(tp.Price);

                        // The SL text holds the new trigger price and, when a take profit exists,
                        // its price on a further line.
                        confirmationParameters = "\n" +
                               symbol.FormatPrice(orderParameters.TriggerPrice) +
                               "\n" +
                               strTp;

                        Application.Instance.Notifications.ShowConfirmation(GetConfirmationMessageText(), new MessageBoxCallback(OnConfirmationCallback), "ConfirmButtonText");
                        // The changed flag is set after the dialog has been shown.
                        slChanged = true;
                    }
                    // tp
                    else if (PositionController.IsTpCaptureMouse)
                    {
                        PositionController.CurrentTPPrice = symbol.RoundPriceToTickSize(PositionController.CurrentTPPrice);

                        // The same lookup as for SL, but for a Limit close-order type, since the
                        // take-profit price is a limit price.
                        OrderType orderType = Core.Instance.Connections[Position.ConnectionId]?.BusinessObjects?.OrderTypes?.FirstOrDefault((_ff => _ff.Behavior == OrderTypeBehavior.Limit && ((_ff.Usage & OrderTypeUsage.CloseOrder) == OrderTypeUsage.CloseOrder)));

                        orderParameters = new PlaceOrderRequestParameters()
                        {
                            Account = Position.Account,
                            Symbol = Position.Symbol,
                            PositionId = Position.Id,
                            OrderTypeId = orderType?.Id,
                            Quantity = Position.Quantity,
                            Side = side,
                            Price = PositionController.CurrentTPPrice,
                            SendingSource = myRenderer.걧겼.SendingSource
                        };

                        Order sl = Position.StopLoss;

                        string strSl = string.Empty;

                        if (sl != null)
                        {
                            // A trailing stop is described by its offset in ticks rather than its
                            // trigger price, because its trigger moves with the market.
                            bool trailingStop = sl.OrderType.Behavior == OrderTypeBehavior.TrailingStop;

                            string strLabel = trailingStop ? "TrailingStopLabel" : "StopLoss";
                            string strValue = trailingStop ? symbol.FormatOffset(sl.TrailOffset, OffsetMeasureUnits.Ticks) : symbol.FormatPrice(sl.TriggerPrice);

                            strSl = strLabel + ": " + strValue;
                        }
                        
                        confirmationParameters = strSl +
                            "\n" +
                            symbol.FormatPrice(PositionController.CurrentTPPrice);
                        Application.Instance.Notifications.ShowConfirmation(GetConfirmationMessageText(), new MessageBoxCallback(OnConfirmationCallback), "ConfirmButtonText");
                        tpChanged = true;
                    }
                }
                else
                {
                    // Drags that captured neither the line nor a handle are finished by the base
                    // class alone.
                    base.ProcessMoveFinish();
                }
            }
            catch
            {
                // Any exception during the move undoes linked moving and falls back to the base
                // finish, so the drag does not stay half-applied.
                CancelLinkedMoving();
                base.ProcessMoveFinish();
            }

            // Runs after normal completion and after the catch, so the controller releases its
            // captured handle in both cases.
            PositionController.ProcessMouseUp();
        }

        protected override string GetConfirmationMessageText()
        {
            // Only the Id has a null fallback; the symbol and account are read straight from the
            // position.
            return "Id: " + (((TradingObject) Position)?.Id ?? "Unknown") + "\nSymbol: " + ((TradingObject)Position).Symbol + "\nParameters: " + confirmationParameters + "\nAccount: " + ((TradingObject)Position).Account + "\n";
        }

        internal override NativeCursors GetNativeCursor(ChartMouseNativeEventArgs mouseEvent)
        {
            // The split cursor shows over an SL handle while it is dragged with the movement
            // selected, or hovered while nothing is selected, and only if SL is allowed and the
            // controller is not in error mode. The TP check below follows the same rule.
            if (this.PositionController.IsSlCaptureMouse && movement.IsSelected || this.PositionController.IsSlHovered && !movement.IsSelected )
                if (this.AllowSL && !this.PositionController.ErrorMode)
                    return NativeCursors.HSplit;
            if (this.PositionController.IsTpCaptureMouse && movement.IsSelected || this.PositionController.IsTpHovered && !movement.IsSelected )
                if (this.AllowTP && !this.PositionController.ErrorMode)
                    return NativeCursors.HSplit;
            return NativeCursors.None;
        }

        internal override string ProcessGetMouseCursorToolTip(ChartMouseNativeEventArgs a)
        {
            string result = string.Empty;
            // The Info area gets its own tooltip; any other hover defers to the base tooltip,
            // since a null result fails the empty check.
            if (((TradingToolViewBase.OrderToolSelection)(object)selection).CurrentHover == TradingToolViewBase.ToolSelectionType.Info)
                result = "Info";
            else
            {
                result = null;
            }
            if (!string.IsNullOrEmpty(result))
                return result;
            return base.ProcessGetMouseCursorToolTip(a);
        }

        /// <summary>
        ///  close trade
        /// </summary>
        protected override void CancelOrder()
        {
            // The busy flag covers only the synchronous run of the close command on the chart's
            // command processor.
            isBusy = true;
            myRenderer.Chart.CommandProcessor.ExecuteCommand(new ClosePositionChartCommand(Position));
            isBusy = false;
        }

        protected override void OnActionRequested()
        {
            // With trading locked, the action button shows a message instead of passing the
            // request to the order-parameter source.
            if (Utils.LockTrading)
                ShowLockTradingMessage();
            else
                orderParametersSource.ChartVisualTrading(order, ChartTradingOperation.ActionButton);
        }

        public override bool CheckMinDistanceForStartMoving(int x, int y)
        {
            if(Utils.LockTrading) return false;

            // A drag starts only once the pointer has moved far enough vertically from
            // movement.PrevY. For example, with PrevY 200 and a minimum of 5, y = 196 gives 4 and
            // does not start the drag, while y = 195 gives 5 and does.
            if(!Utils.LockTrading && ((PositionController.IsHovered && AllowModify) || (PositionController.IsSlCaptureMouse && AllowSL) || (PositionController.IsTpCaptureMouse && AllowTP)))
                return Math.Abs(movement.PrevY - y) >= MinDistanceForStartMoving;
            
            return false;
        }

        public override void Localize()
        {
            base.Localize();
            // Each title is looked up by its localization key, with the English word passed
            // alongside it.
            longsTitle = TradingPlatform.BusinessLayer.loc._("workspaceLongsOnlyTitle", (string) null, "Long");
            shortsTitle = TradingPlatform.BusinessLayer.loc._("shortsOnlyTitle", (string) null, "Short");
            ticksTitle = TradingPlatform.BusinessLayer.loc._("ticksHeader", (string) null, "Ticks");
        }
    }
}
