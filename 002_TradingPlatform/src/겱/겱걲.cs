/*
 * Drives a stop-loss marker on a scalper ladder: it handles dragging it to a new price, toggling
 * between fixed and trailing, removing it, checking dropped prices, and building the text and
 * quantity shown beside it. FinishDrag, HitTest and Close each set PendingModify and build a
 * request. FinishDrag and HitTest store theirs in Request and hand OnConfirmation to
 * ShowConfirmation, while Close hands its request to its own RemoveContext callback. What the
 * marker stands for is resolved from ParentOrder, SlTpOrder and ParentPosition, and ValidPrice,
 * IsTrailingStop and OrderQty are derived from whichever of these is set. DragContext keeps the
 * dropped price so that a revert can take the marker off that level and, where a stop already
 * existed, put it back.
 */
namespace 겱
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Plugins;
    using TradingPlatform.PresentationLayer.Renderers.LadderView;
    using TradingPlatform.PresentationLayer.Renderers.Scalper;

    /// <summary>
    /// Stop-loss marker on the price ladder. It can stand for an SL attached to a parent order, a
    /// separate stop order (SlTpOrder), or a new closing stop for a position. Every change is confirmed
    /// before it is sent, and RevertAction holds the undo action for when it is rejected or fails.
    /// </summary>
    internal class 겱걲 : ScalperTools.RightColumnTool
    {
        public 겱걲(IOrder order, ITradingObject parent, ScalperTools.ScalperView ladder, int holderIndex = 0) : base(order, parent, ladder, holderIndex)
        {
            this.Caption = j.ll.걤겈();
            this.OnThemeChanged();
        }

        /// <summary>
        /// Ends a drag. The branch order matters: a parent order wins over a stop order, which wins
        /// over a bare position. Each branch sets RevertAction before anything can throw, so the catch block
        /// restores the marker to the state that branch expects.
        /// </summary>
        public override void FinishDrag()
        {
            // The context is built before the Fake check, but a fake marker returns straight away
            // with nothing moved, placed or requested.
            겱걲.DragContext context = new 겱걲.DragContext();
            context.tool = this;
            if (base.Fake)
            {
                return;
            }
            // The dropped price is captured once, so the revert actions work on the same level the
            // marker was placed at, even if CurrentDraggedPrice changes while the confirmation is
            // open.
            context.draggedPrice = this.CurrentDraggedPrice;
            try
            {
                this.PendingModify = true;
                if (!double.IsNaN(context.draggedPrice))
                {
                    // The marker moves to the dropped level before anything is confirmed. A NaN
                    // price places nothing, and each DragContext revert skips RemoveTool for NaN
                    // to match.
                    this.Scalper.PlaceTool(context.draggedPrice, this);
                }
                if (this.ParentOrder != null)
                {
                    ModifyOrderRequestParameters modifyOrderRequestParameter = new ModifyOrderRequestParameters(this.ParentOrder)
                    {
                        SendingSource = this.Scalper.SourceTitle
                    };
                    ModifyOrderRequestParameters modifyOrderRequestParameter1 = modifyOrderRequestParameter;
                    // With no stop loss on the parent yet, this adds a new one. Its revert only
                    // takes the marker off the dropped level, because there is no earlier level to
                    // return it to.
                    if (this.ParentOrder.StopLoss == null)
                    {
                        this.RevertAction = new Action(context.RestoreNewStopLoss);
                        if (!this.IsPriceValid(context.draggedPrice))
                        {
                            this.RevertAction();
                            return;
                        }
                        // There is no existing stop loss whose measurement could be copied, so the
                        // order type's SLTPPriceMeasurement decides between an absolute price and
                        // a tick offset.
                        if (modifyOrderRequestParameter1.OrderType.SLTPPriceMeasurement == PriceMeasurement.Absolute)
                        {
                            modifyOrderRequestParameter1.StopLoss = SlTpHolder.CreateSL(this.CurrentDraggedPrice, PriceMeasurement.Absolute, false, double.NaN, double.NaN, true);
                        }
                        else
                        {
                            double parentOrderPrice = this.ParentOrderPrice;
                            // The argument order flips with side, so a stop on the losing side
                            // gives a positive offset. For a Buy parent at 100 with the marker
                            // dropped 4 ticks lower, the offset is 4. ValidPrice turns that back
                            // into the parent price minus 4 ticks.
                            double validPrice = this.ParentOrder.Side == Side.Buy ? this.ParentOrder.Symbol.CalculateTicks(this.CurrentDraggedPrice, parentOrderPrice) : this.ParentOrder.Symbol.CalculateTicks(parentOrderPrice, this.CurrentDraggedPrice);
                            // A newly created offset stop is always sent as non-trailing.
                            modifyOrderRequestParameter1.StopLoss = SlTpHolder.CreateSL(validPrice, PriceMeasurement.Offset, false, double.NaN, double.NaN, true);
                        }
                    }
                    else
                    {
                        // An existing stop loss keeps its own measurement. Its revert puts the
                        // marker back at ValidPrice, which still reads the unchanged order.
                        this.RevertAction = new Action(context.RestoreExistingStopLoss);
                        if (!this.IsPriceValid(context.draggedPrice))
                        {
                            this.RevertAction();
                            return;
                        }
                        if (this.ParentOrder.StopLoss.PriceMeasurement == PriceMeasurement.Absolute)
                        {
                            // An absolute stop is rebuilt as non-trailing, while the offset form
                            // below carries IsTrailingStop forward.
                            modifyOrderRequestParameter1.StopLoss = SlTpHolder.CreateSL(this.CurrentDraggedPrice, PriceMeasurement.Absolute, false, double.NaN, double.NaN, true);
                        }
                        else
                        {
                            double parentOrderPrice1 = this.ParentOrderPrice;
                            double validPrice1 = this.ParentOrder.Side == Side.Buy ? this.ParentOrder.Symbol.CalculateTicks(this.CurrentDraggedPrice, parentOrderPrice1) : this.ParentOrder.Symbol.CalculateTicks(parentOrderPrice1, this.CurrentDraggedPrice);
                            modifyOrderRequestParameter1.StopLoss = SlTpHolder.CreateSL(validPrice1, PriceMeasurement.Offset, this.IsTrailingStop, double.NaN, double.NaN, true);
                        }
                    }
                    // The request is kept on the tool because the confirmation callback OnConfirmation reads it
                    // later.
                    this.Request = modifyOrderRequestParameter1;
                    // Nothing is sent at this point; what happens next is decided by the
                    // confirmation callback.
                    Application.Instance.Notifications.ShowConfirmation(this.GetConfirmMessage(), new MessageBoxCallback(this.OnConfirmation), j.ll.건겤());
                }
                else if (this.SlTpOrder != null)
                {
                    // This branch is reached only when ParentOrder is null, so the marker is a
                    // stand-alone stop order.
                    this.RevertAction = new Action(context.RestoreStopOrder);
                    if (!this.IsPriceValid(context.draggedPrice))
                    {
                        this.RevertAction();
                        return;
                    }
                    ModifyOrderRequestParameters modifyOrderRequestParameter2 = new ModifyOrderRequestParameters(this.SlTpOrder)
                    {
                        SendingSource = this.Scalper.SourceTitle
                    };
                    ModifyOrderRequestParameters modifyOrderRequestParameter3 = modifyOrderRequestParameter2;
                    if (!this.IsTrailingStop)
                    {
                        // A fixed stop order moves by changing its trigger price to the dropped
                        // level.
                        modifyOrderRequestParameter3.TriggerPrice = context.draggedPrice;
                    }
                    else
                    {
                        // ParentOrder is null in this branch, so the base price always comes from
                        // ParentPosition.CurrentPrice.
                        double parentOrderPrice2 = this.ParentOrder?.Price ?? this.ParentPosition.CurrentPrice;
                        // The distance from the base price to the dropped level is turned into a
                        // tick count, and that count is rounded to the symbol's tick size before
                        // it becomes the trail offset.
                        decimal trailOffset = global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(this.SlTpOrder.Symbol, parentOrderPrice2, (decimal)(this.CurrentDraggedPrice - parentOrderPrice2), true, double.NaN);
                        modifyOrderRequestParameter3.TrailOffset = this.SlTpOrder.Symbol.RoundPriceToTickSize((double)trailOffset, double.NaN);
                    }
                    this.Request = modifyOrderRequestParameter3;
                    Application.Instance.Notifications.ShowConfirmation(this.GetConfirmMessage(), new MessageBoxCallback(this.OnConfirmation), j.ll.건겤());
                }
                else if (this.ParentPosition != null)
                {
                    // A position with no stop yet gets a new closing stop order. Its revert only
                    // takes the marker off the dropped level.
                    this.RevertAction = new Action(context.RestoreClosingOrder);
                    if (!this.IsPriceValid(context.draggedPrice))
                    {
                        this.RevertAction();
                        return;
                    }
                    // The order sits on the opposite side for the position's full quantity, is
                    // tied to the position through PositionId, and triggers at the dropped price.
                    PlaceOrderRequestParameters placeOrderRequestParameter = new PlaceOrderRequestParameters()
                    {
                        Account = this.ParentPosition.Account,
                        Symbol = this.ParentPosition.Symbol,
                        PositionId = this.ParentPosition.Id,
                        Quantity = this.ParentPosition.Quantity,
                        Side = (this.ParentPosition.Side == Side.Buy ? Side.Sell : Side.Buy),
                        OrderTypeId = j.ll.겵겐(),
                        TriggerPrice = context.draggedPrice,
                        SendingSource = this.Scalper.SourceTitle
                    };
                    PlaceOrderRequestParameters placeOrderRequestParameter1 = placeOrderRequestParameter;
                    this.Request = placeOrderRequestParameter1;
                    Application.Instance.Notifications.ShowConfirmation(this.GetConfirmMessage(), new MessageBoxCallback(this.OnConfirmation), j.ll.걝());
                }
            }
            catch (Exception exception)
            {
                // The failure is logged at System level before the marker is reverted.
                Core.Instance.Loggers.Log(exception, null, LoggingLevel.System, null);
                // RevertAction can be null only if the throw happened before a branch assigned it.
                this.RevertAction?.Invoke();
            }
        }

        public override void Close()
        {
            // The context carries the request into the confirmation callback, since Close returns
            // before the user answers.
            겱걲.RemoveContext context = new 겱걲.RemoveContext();
            context.tool = this;
            // When AllowClose is false, nothing happens.
            if (base.AllowClose)
            {
                // PendingModify is set only when a removal is asked for. It is
                // cleared when the modify succeeds or the user declines; a failed request leaves it set.
                if (this.ParentOrder != null)
                {
                    base.PendingModify = true;
                    // Removal is sent as a modify of the parent order with StopLoss set to null,
                    // not as a separate cancel.
                    context.request = new ModifyOrderRequestParameters(this.ParentOrder)
                    {
                        StopLoss = null
                    };
                    MessageBoxCallback messageBoxCallback = new MessageBoxCallback(context.OnConfirmation);
                    // The message comes from the order type's GetConfirmMessage, with quantities
                    // shown in lots according to the application setting.
                    Application.Instance.Notifications.ShowConfirmation(context.request.OrderType?.GetConfirmMessage(context.request, new TradingPlatform.BusinessLayer.Utils.FormatSettings()
                    {
                        DisplayQuantityInLots = (bool)Application.Instance.Settings.GetSettingValue(j.ll.건겏())
                    }), messageBoxCallback, j.ll.건겤());
                    return;
                }
                // A stand-alone stop order is handed to base.Close. A marker backed only by a
                // position matches neither branch and is left unchanged.
                if (this.SlTpOrder != null)
                {
                    base.Close();
                }
            }
        }

        /// <summary>
        /// Click on the trailing toggle area (TrailingToggleArea). It flips the marker between fixed and trailing.
        /// It returns null, doing nothing, when mouse trading is off, trailing is not allowed, or
        /// the click falls outside the area.
        /// </summary>
        public override ScalperTools.ScalperTool HitTest(Point location, int button)
        {
            if (!this.Scalper.IsMouseTraidingOn)
            {
                return null;
            }
            if (!this.AllowTrailingStop)
            {
                return null;
            }
            if (!this.TrailingToggleArea.Contains(location))
            {
                return null;
            }
            // A toggle never moves the marker, so its revert only clears PendingModify.
            this.RevertAction = new Action(this.ResetPendingModify);
            this.PendingModify = true;
            // The symbol is read from ParentOrderPositionBase and used below to turn a tick offset
            // back into an absolute price.
            Symbol parentOrderPositionBase = base.ParentOrderPositionBase.Symbol;
            ModifyOrderRequestParameters modifyOrderRequestParameter = null;
            if (this.ParentOrder != null)
            {
                modifyOrderRequestParameter = new ModifyOrderRequestParameters(this.ParentOrder);
                if (!this.IsTrailingStop)
                {
                    // Going from fixed to trailing, an offset stop keeps its offset. An absolute
                    // stop is first converted to ticks, using the same side rule as FinishDrag.
                    if (modifyOrderRequestParameter.StopLoss.PriceMeasurement == PriceMeasurement.Offset)
                    {
                        modifyOrderRequestParameter.StopLoss = SlTpHolder.CreateSL(modifyOrderRequestParameter.StopLoss.Price, PriceMeasurement.Offset, true, double.NaN, double.NaN, true);
                    }
                    else
                    {
                        double parentOrderPrice = this.ParentOrderPrice;
                        ITradingObject parentOrder = this.ParentOrder;
                        double validPrice = parentOrder.Side == Side.Buy ? parentOrder.Symbol.CalculateTicks(modifyOrderRequestParameter.StopLoss.Price, parentOrderPrice) : parentOrder.Symbol.CalculateTicks(parentOrderPrice, modifyOrderRequestParameter.StopLoss.Price);
                        modifyOrderRequestParameter.StopLoss = SlTpHolder.CreateSL(validPrice, PriceMeasurement.Offset, true, double.NaN, double.NaN, true);
                    }
                }
                else if (Core.Instance.GetOrderType(this.ParentOrder.OrderTypeId, this.ParentOrder.ConnectionId).SLTPPriceMeasurement == PriceMeasurement.Offset)
                {
                    modifyOrderRequestParameter.StopLoss = SlTpHolder.CreateSL(modifyOrderRequestParameter.StopLoss.Price, PriceMeasurement.Offset, false, double.NaN, double.NaN, true);
                }
                else
                {
                    double parentOrderPrice1 = this.ParentOrderPrice;
                    ITradingObject parentOrder1 = this.ParentOrder;
                    // The stored offset is applied below the parent price for Buy and above it for
                    // Sell. For example, a Buy at 100 with an offset of 4 gives
                    // CalculatePrice(100, -4), a level 4 ticks below.
                    double price = parentOrderPositionBase.CalculatePrice(parentOrderPrice1, (parentOrder1.Side == Side.Buy ? -1 : 1) * modifyOrderRequestParameter.StopLoss.Price);
                    modifyOrderRequestParameter.StopLoss = SlTpHolder.CreateSL(price, PriceMeasurement.Absolute, false, double.NaN, double.NaN, true);
                }
            }
            else
            {
                // With no parent order, the marker is taken to be a stand-alone stop order.
                modifyOrderRequestParameter = new ModifyOrderRequestParameters(this.SlTpOrder);
                if (this.IsTrailingStop)
                {
                    // Trailing to fixed keeps the current trigger and switches the order to type
                    // j.ll.겵겐, the same type FinishDrag uses for a new closing stop.
                    modifyOrderRequestParameter.TriggerPrice = this.SlTpOrder.TriggerPrice;
                    modifyOrderRequestParameter.OrderTypeId = j.ll.겵겐();
                }
                else
                {
                    // Fixed to trailing measures the trigger's distance in ticks from Bid for a
                    // long position, or from Ask for a short one. It switches the order to the
                    // type that IsTrailingStopLossType also looks for.
                    double trailOffset = this.ParentPosition.Side == Side.Buy ? this.ParentPosition.Symbol.CalculateTicks(this.SlTpOrder.TriggerPrice, this.ParentPosition.Symbol.Bid) : this.ParentPosition.Symbol.CalculateTicks(this.ParentPosition.Symbol.Ask, this.SlTpOrder.TriggerPrice);
                    modifyOrderRequestParameter.TrailOffset = trailOffset;
                    modifyOrderRequestParameter.OrderTypeId = j.ll.겨걮();
                }
            }
            this.Request = modifyOrderRequestParameter;
            Application.Instance.Notifications.ShowConfirmation(this.GetConfirmMessage(), new MessageBoxCallback(this.OnConfirmation), j.ll.건겤());
            // Returning the tool tells the caller the click was taken by this marker.
            return this;
        }

        /// <summary>
        /// Accepts a price only if, after rounding to tick size, it lies strictly on the losing
        /// side of a reference price. With a Buy side and a reference of 100.00, a rounded 99.75 is
        /// accepted and 100.00 is rejected.
        /// </summary>
        public override bool IsPriceValid(double price)
        {
            if (double.IsNaN(price))
            {
                return false;
            }
            ITradingObject validPrice = base.ParentOrderPositionBase;
            price = validPrice.Symbol.RoundPriceToTickSize(price, double.NaN);
            double bid = 0;
            // The reference depends on the backing object: a stop order uses Bid when it sells and
            // Ask when it buys; a position uses Bid when long and Ask when short; a parent order
            // uses its price. If none of these is set, the reference stays at 0.
            if (this.SlTpOrder != null)
            {
                bid = (this.SlTpOrder.Side != Side.Buy ? this.SlTpOrder.Symbol.Bid : this.SlTpOrder.Symbol.Ask);
            }
            else if (this.ParentPosition != null)
            {
                bid = (this.ParentPosition.Side == Side.Buy ? this.ParentPosition.Symbol.Bid : this.ParentPosition.Symbol.Ask);
            }
            else if (this.ParentOrder != null)
            {
                bid = this.ParentOrderPrice;
            }
            // The direction of the check comes from ParentOrderPositionBase's side: Buy needs a
            // price below the reference, and Sell needs one above it.
            if (validPrice.Side == Side.Buy)
            {
                return price < bid;
            }
            return price > bid;
        }

        /// <summary>
        /// Used as the FirstOrDefault predicate in AllowDrag. It matches only order types on the
        /// parent order's connection with id j.ll.겨걮 that are flagged for SLTP use.
        /// </summary>
        private bool IsTrailingStopLossType(OrderType orderType)
        {
            if (orderType.ConnectionId != this.ParentOrder.ConnectionId || orderType.Id != j.ll.겨걮())
            {
                return false;
            }
            return orderType.Usage.HasFlag(OrderTypeUsage.SLTP);
        }

        private void ResetPendingModify()
        {
            this.PendingModify = false;
        }

        public override double OrderQty
        {
            get
            {
                // A stop order takes precedence over the parent order. A marker backed only by a
                // position gets 0.
                IOrder order = this.SlTpOrder ?? this.ParentOrder;
                // Per-item quantity is used only when there is more than one stop-loss item and
                // the holder index is in range. A single item, or an index out of range, falls
                // back to RemainingQuantity.
                if (order != null && order.StopLossItems.Length > 1 && SLTPHolderIndex < order.StopLossItems.Length)
                {
                    return order.StopLossItems[SLTPHolderIndex].Quantity;
                }
                if (order == null)
                {
                    return 0;
                }
                return order.RemainingQuantity;
            }
        }

        public override bool AllowDrag
        {
            get
            {
                bool allowDrag = base.AllowDrag;
                // Only a trailing stop on a parent order needs an extra rules check. A trailing
                // stop order uses base.AllowDrag unchanged.
                if (allowDrag && this.IsTrailingStop)
                {
                    if (this.ParentOrder != null)
                    {
                        OrderType orderType = Enumerable.FirstOrDefault(Core.Instance.OrderTypes, this.IsTrailingStopLossType);
                        // If no matching trailing order type exists, the base answer stands.
                        if (orderType != null)
                        {
                            return Core.Instance.RulesManager.IsAllowed(j.ll.건겎(), this.ParentOrder.Account, this.ParentOrder.Symbol, orderType).Status == TradingOperationStatus.Allowed;
                        }
                    }
                }
                return allowDrag;
            }
        }

        protected override IEnumerable<TextComponent> ToolInfoText
        {
            get
            {
                // The caption always fills position 0.
                List<TextComponent> textComponents = new List<TextComponent>()
                {
                    new TextComponent()
                    {
                        Text = this.Caption,
                        PositionIndex = (uint)0,
                        ShowPriority = (uint)2
                    }
                };
                // Without a backing order or position, a single fixed text fills position 1 and no
                // offset is computed.
                if (base.ParentOrderPositionBase == null)
                {
                    textComponents.Add(new TextComponent()
                    {
                        Text = j.ll.걭겸(),
                        PositionIndex = (uint)1,
                        ShowPriority = (uint)0
                    });
                    return textComponents;
                }
                double price = double.NaN;
                // The base price falls back in turn from the parent's dragged price to the parent
                // order price and then to the position's current price. It is then rounded to tick
                // size.
                double parentDraggedPrice = base.ParentDraggedPrice;
                if (double.IsNaN(parentDraggedPrice))
                {
                    parentDraggedPrice = this.ParentOrderPrice;
                }
                if (double.IsNaN(parentDraggedPrice))
                {
                    parentDraggedPrice = this.ParentPosition.CurrentPrice;
                }
                parentDraggedPrice = base.ParentOrderPositionBase.Symbol.RoundPriceToTickSize(parentDraggedPrice, double.NaN);
                // The tick distance shown is taken from the first available source: the live drag,
                // then the parent's stop loss, then ValidPrice, and finally 0.
                if (double.IsNaN(price) && !double.IsNaN(this.CurrentDraggedPrice))
                {
                    price = (double)global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(base.ParentOrderPositionBase.Symbol, parentDraggedPrice, (decimal)(this.CurrentDraggedPrice - parentDraggedPrice), true, double.NaN);
                }
                if (double.IsNaN(price) && this.ParentOrder != null && this.ParentOrder.StopLoss != null)
                {
                    SlTpHolder stopLoss = this.ParentOrder.StopLoss;
                    // Holder index 0 reads StopLoss itself. Higher in-range indexes read the
                    // matching StopLossItems entry.
                    if (this.SLTPHolderIndex != 0 && this.SLTPHolderIndex < this.ParentOrder.StopLossItems.Length)
                    {
                        stopLoss = this.ParentOrder.StopLossItems[this.SLTPHolderIndex];
                    }
                    // An offset stop already holds its distance. An absolute stop is converted
                    // from the parent price minus the stop price.
                    if (stopLoss.PriceMeasurement == PriceMeasurement.Offset)
                    {
                        price = stopLoss.Price;
                    }
                    else
                    {
                        price = (double)global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(base.ParentOrderPositionBase.Symbol, parentDraggedPrice, (decimal)(parentDraggedPrice - stopLoss.Price), true, double.NaN);
                    }
                }
                // ValidPrice returns 0 when nothing backs it, so 0 is treated here as having no
                // price.
                if (double.IsNaN(price) && this.ValidPrice != 0)
                {
                    price = (double)global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(base.ParentOrderPositionBase.Symbol, parentDraggedPrice, (decimal)(this.ValidPrice - parentDraggedPrice), true, double.NaN);
                }
                if (double.IsNaN(price))
                {
                    price = 0;
                }
                textComponents.Add(new TextComponent()
                {
                    Text = price.ToString(j.ll.겵갽()),
                    PositionIndex = (uint)1,
                    ShowPriority = (uint)1
                });
                // The unit label depends on whether offset labels are shown in points.
                textComponents.Add(new TextComponent()
                {
                    Text = (global::TradingPlatform.PresentationLayer.Renderers.Scalper.Helpers.ScalperFormatting.OffsetLabelsMode == OffsetModeView.Points ? j.ll.걭겴() : j.ll.걺걓()),
                    PositionIndex = (uint)2,
                    ShowPriority = (uint)0
                });
                return textComponents;
            }
        }

        protected override bool IsTrailingStop
        {
            get
            {
                // A stop order is trailing when its order type behaves as TrailingStop. Otherwise
                // the parent's stop-loss flag decides, and a marker backed only by a position is
                // never trailing.
                if (this.SlTpOrder != null)
                {
                    return this.SlTpOrder.OrderType.Behavior == OrderTypeBehavior.TrailingStop;
                }
                if (this.ParentOrder != null && this.ParentOrder.StopLoss != null)
                {
                    return this.ParentOrder.StopLoss.IsTrailing;
                }
                return false;
            }
        }

        /// <summary>
        /// Gives the marker's ladder price: a stop order's trigger, or the parent's selected stop
        /// loss. FinishDrag reverts and ToolInfoText both read it.
        /// </summary>
        public override double ValidPrice
        {
            get
            {
                SlTpHolder stopLoss;
                if (this.SlTpOrder != null)
                {
                    return this.SlTpOrder.TriggerPrice;
                }
                if (this.ParentOrder != null && this.ParentOrder.StopLoss != null)
                {
                    stopLoss = this.ParentOrder.StopLoss;
                    if (this.SLTPHolderIndex != 0 && this.SLTPHolderIndex < this.ParentOrder.StopLossItems.Length)
                    {
                        stopLoss = this.ParentOrder.StopLossItems[this.SLTPHolderIndex];
                    }
                    // This check also covers a null entry picked from StopLossItems.
                    if (stopLoss != null)
                    {
                        if (stopLoss.PriceMeasurement == PriceMeasurement.Absolute)
                        {
                            return stopLoss.Price;
                        }
                        ITradingObject parentOrder = this.ParentOrder;
                        Symbol symbol = parentOrder.Symbol;
                        // An offset stop is placed below the parent price for Buy and above it for
                        // Sell, mirroring the tick count built in FinishDrag.
                        return symbol.CalculatePrice(this.ParentOrderPrice, (parentOrder.Side == Side.Buy ? -1 : 1) * stopLoss.Price);
                    }
                }
                // 0 stands for no price, and ToolInfoText checks for exactly this value.
                return 0;
            }
        }

        protected override bool AllowTrailingStop
        {
            get
            {
                // Fake markers never offer the trailing toggle. Otherwise TradingOperations
                // decides, given both the parent order and the position.
                if (base.Fake)
                {
                    return false;
                }
                TradingOperationParameters validPrice = new TradingOperationParameters()
                {
                    Order = this.ParentOrder,
                    Position = this.ParentPosition
                };
                return TradingOperations.IsOrderSLTrailAllowed(validPrice).Status == TradingOperationStatus.Allowed;
            }
        }

        /// <summary>
        /// Holds the tool and the dropped price for one drag. Each Restore method is the
        /// RevertAction of the matching FinishDrag branch.
        /// </summary>
        private sealed class DragContext
        {
            public double draggedPrice;

            public 겱걲 tool;

            public DragContext()
            {
            }

            /// <summary>
            /// There was no stop loss before the drag, so undoing it only takes the marker off the
            /// dropped level.
            /// </summary>
            internal void RestoreNewStopLoss()
            {
                if (!double.IsNaN(this.draggedPrice))
                {
                    this.tool.Scalper.RemoveTool(this.draggedPrice, this.tool);
                }
            }

            internal void RestoreExistingStopLoss()
            {
                // If removing the marker from the dropped level fails, the revert stops there.
                // Otherwise, including when the price is NaN, the marker returns to ValidPrice and
                // PendingModify is cleared.
                if (!double.IsNaN(this.draggedPrice) && !this.tool.Scalper.RemoveTool(this.draggedPrice, this.tool))
                {
                    return;
                }
                this.tool.Scalper.PlaceTool(this.tool.ValidPrice, this.tool);
                this.tool.PendingModify = false;
            }

            internal void RestoreStopOrder()
            {
                // This follows the same steps as RestoreExistingStopLoss, with ValidPrice here
                // being the stop order's unchanged trigger.
                if (!double.IsNaN(this.draggedPrice) && !this.tool.Scalper.RemoveTool(this.draggedPrice, this.tool))
                {
                    return;
                }
                this.tool.Scalper.PlaceTool(this.tool.ValidPrice, this.tool);
                this.tool.PendingModify = false;
            }

            internal void RestoreClosingOrder()
            {
                // The closing order was never placed, so only the marker is taken off the dropped
                // level.
                if (!double.IsNaN(this.draggedPrice))
                {
                    this.tool.Scalper.RemoveTool(this.draggedPrice, this.tool);
                }
            }
        }

        /// <summary>
        /// Carries the removal request from Close to the confirmation answer.
        /// </summary>
        private sealed class RemoveContext
        {
            public 겱걲 tool;

            public ModifyOrderRequestParameters request;

            /// <summary>
            /// Built lazily on the first Yes and reused after that.
            /// </summary>
            public Action modifyAction;

            public RemoveContext()
            {
            }

            internal void OnConfirmation(MessageBoxResult result)
            {
                // Any answer other than Yes clears PendingModify without sending anything.
                if (result != MessageBoxResult.Yes)
                {
                    this.tool.PendingModify = false;
                    return;
                }
                // The modify runs on the thread pool, so the confirmation callback returns without
                // waiting for the server.
                Task.Run(this.modifyAction ?? (this.modifyAction = new Action(this.SendModification)));
            }

            internal void SendModification()
            {
                // Only a Success status clears PendingModify. Any other status leaves it set.
                if (Core.Instance.ModifyOrder(this.request).Status == TradingOperationResultStatus.Success)
                {
                    this.tool.PendingModify = false;
                }
            }
        }
    }
}
