/*
 * Provides a take-profit tool for the scalper's right column that shows, drags and removes the
 * take-profit tied to a parent order, an existing SL/TP order, or an open position. ValidPrice
 * resolves where the tool currently sits, and OrderQty and ToolInfoText derive its displayed
 * quantity and tick distance from that. FinishDrag turns a drop into a request: a modify of the
 * parent order or SL/TP order, or a new opposite-side order for a position. Each drop is checked
 * by IsPriceValid and asked for confirmation, and a RevertAction is kept to undo the optimistic
 * placement. Close removes the parent's take-profit, or defers to the base class for an SL/TP
 * order.
 */
namespace 겱
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using TradingPlatform.BusinessLayer;
	using TradingPlatform.BusinessLayer.Utils;
	using TradingPlatform.PresentationLayer.Plugins;
	using TradingPlatform.PresentationLayer.Renderers;
	using TradingPlatform.PresentationLayer.Renderers.LadderView;
	using TradingPlatform.PresentationLayer.Renderers.Scalper;

	internal class 겱걀 : ScalperTools.RightColumnTool
	{
		public 겱걀(
			IOrder order,
			ITradingObject tObj,
			ScalperTools.ScalperView pModel,
			int sltpHolderIndex = 0)
			: base(order, tObj, pModel, sltpHolderIndex)
		{
			this.Caption = j.ll.걤걻();
			// Applies the current theme immediately so the tool is drawn correctly before any
			// theme-change event arrives.
			this.OnThemeChanged();
		}

		/// <summary>
		/// Resolves in order: the SL/TP order's own price, then the parent's take-profit holder,
		/// else 0; callers treat 0 as no valid price.
		/// </summary>
		public override double ValidPrice
		{
			get
			{
				if (this.SlTpOrder != null)
				{
					return this.SlTpOrder.Price;
				}
				if (this.ParentOrder != null)
				{
					SlTpHolder sltpHolder = this.ParentOrder.TakeProfit;
						// Index 0 and any out-of-range index fall back to the main TakeProfit
						// holder instead of indexing TakeProfitItems.
						if (this.SLTPHolderIndex != 0 && this.SLTPHolderIndex < this.ParentOrder.TakeProfitItems.Length)
					{
						sltpHolder = this.ParentOrder.TakeProfitItems[this.SLTPHolderIndex];
					}
					if (sltpHolder != null)
					{
						if (sltpHolder.PriceMeasurement == PriceMeasurement.Absolute)
						{
							return sltpHolder.Price;
						}
						var symb = this.ParentOrder.Symbol;
						// An offset holder stores a distance from the parent's price, negated for
						// sells; for example, offset 5 on a buy at 100 becomes CalculatePrice(100,
						// 5), and on a sell CalculatePrice(100, -5).
						var mult = this.ParentOrder.Side == Side.Buy ? 1 : -1;
						return symb.CalculatePrice(this.ParentOrderPrice, mult * sltpHolder.Price);
					}
				}
				return 0D;
			}
		}

		public override double OrderQty
		{
			get
			{
				IOrder order = this.SlTpOrder ?? this.ParentOrder;
				// A per-item quantity is used only when there are several take-profit items and
				// the index is in range; a single item falls through to the whole remaining
				// quantity.
				if (order != null && order.TakeProfitItems.Length > 1 && this.SLTPHolderIndex < order.TakeProfitItems.Length)
				{
					return order.TakeProfitItems[this.SLTPHolderIndex].Quantity;
				}
				if (order == null)
				{
					return 0D;
				}

				return order.RemainingQuantity;
			}
		}

		protected override IEnumerable<TextComponent> ToolInfoText
		{
			get
			{
				var temp = new List<TextComponent>();
				temp.Add(new TextComponent { Text = this.Caption, PositionIndex = 0, ShowPriority = 2 });
				// Without a parent order or position there is nothing to measure from, so only the
				// caption and one fixed label are shown.
				if (this.ParentOrderPositionBase == null)
				{
					temp.Add(new TextComponent { Text = j.ll.걭겸(), PositionIndex = 1, ShowPriority = 0 });
					return temp;
				}

				// NaN marks that no distance has been found yet; each later source is tried only
				// while it stays NaN.
				double distance = double.NaN;
				// The reference price prefers the parent's price while it is being dragged, then
				// the parent order price, then the position's current price, rounded to the
				// symbol's tick size.
				var tmpPrice = this.ParentDraggedPrice;
				if (double.IsNaN(tmpPrice))
				{
					tmpPrice = this.ParentOrderPrice;
				}
				if (double.IsNaN(tmpPrice))
				{
					tmpPrice = this.ParentPosition.CurrentPrice;
				}
				tmpPrice = this.ParentOrderPositionBase.Symbol.RoundPriceToTickSize(tmpPrice);
				if (double.IsNaN(distance) && !double.IsNaN(this.CurrentDraggedPrice))
				{
					distance = (double)global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(this.ParentOrderPositionBase.Symbol, tmpPrice, (decimal)(this.CurrentDraggedPrice - tmpPrice));
				}

				// With no drag in progress, an offset take-profit already holds its distance,
				// while an absolute one is converted to ticks from the reference price.
				if (double.IsNaN(distance) && this.ParentOrder != null && this.ParentOrder.TakeProfit != null)
				{
					SlTpHolder sltpHolder = this.ParentOrder.TakeProfit;
					if (this.SLTPHolderIndex != 0 && this.SLTPHolderIndex < this.ParentOrder.TakeProfitItems.Length)
					{
						sltpHolder = this.ParentOrder.TakeProfitItems[this.SLTPHolderIndex];
					}
					if (sltpHolder.PriceMeasurement == PriceMeasurement.Offset)
					{
						distance = sltpHolder.Price;
					}
					else
					{
						distance = (double)global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(this.ParentOrderPositionBase.Symbol, tmpPrice, (decimal)(sltpHolder.Price - tmpPrice));
					}
				}

				if (double.IsNaN(distance) && this.ValidPrice != 0D)
				{
					distance = (double)global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(this.ParentOrderPositionBase.Symbol, tmpPrice, (decimal)(this.ValidPrice - tmpPrice));
				}

				// Falls back to showing 0 when no source yields a distance.
				if (double.IsNaN(distance))
				{
					distance = 0D;
				}
				temp.Add(new TextComponent
				{
					Text = distance.ToString(j.ll.겵갽()),
					PositionIndex = 1,
					ShowPriority = 1
				});
				// The unit label follows the global offset display mode, so the shown number and
				// its unit stay consistent.
				temp.Add(new TextComponent
				{
					Text = global::TradingPlatform.PresentationLayer.Renderers.Scalper.Helpers.ScalperFormatting.OffsetLabelsMode == OffsetModeView.Points ? j.ll.걭겴() : j.ll.걺걓(),
					PositionIndex = 2,
					ShowPriority = 0
				});
				return temp;
			}
		}

		/// <summary>
		/// This tool never offers or reports a trailing stop.
		/// </summary>
		protected override bool AllowTrailingStop
		{
			get { return false; }
		}

		protected override bool IsTrailingStop
		{
			get { return false; }
		}

		public override void FinishDrag()
		{
			if (this.Fake)
			{
				return;
			}

			// Captured once so the revert actions and the request all use the same drop price,
			// even if CurrentDraggedPrice changes later.
			var price = this.CurrentDraggedPrice;
			try
			{
				this.PendingModify = true;
				if (!double.IsNaN(price))
				{
					// Optimistically moves the tool to the drop price before confirmation;
					// RevertAction undoes this on an invalid price or an error.
					this.Scalper.PlaceTool(price, this);
				}
				if (this.ParentOrder != null)
				{
					var modParams = new ModifyOrderRequestParameters(this.ParentOrder)
					{
						SendingSource = this.Scalper.SourceTitle
					};
					// No take-profit yet: reverting only removes the placed tool, and its
					// measurement comes from the order type's SL/TP setting.
					if (this.ParentOrder.TakeProfit == null)
					{
						this.RevertAction =
							() =>
							{
								if (!double.IsNaN(price))
								{
									this.Scalper.RemoveTool(price, this);
								}
							};
						if (!this.IsPriceValid(price))
						{
							this.RevertAction();
							return;
						}
						if (modParams.OrderType.SLTPPriceMeasurement == PriceMeasurement.Absolute)
						{
							modParams.TakeProfit = SlTpHolder.CreateTP(
								this.CurrentDraggedPrice, PriceMeasurement.Absolute, double.NaN, double.NaN, true);
						}
						else
						{
							// Arguments are swapped for sells, so a sell at 100 dragged to 98 is
							// measured from 98 to 100, mirroring a buy at 100 dragged to 102.
							var first = this.ParentOrderPrice;
							var ticks =
								this.ParentOrder.Side == Side.Buy
									? this.ParentOrder.Symbol.CalculateTicks(first, this.CurrentDraggedPrice)
									: this.ParentOrder.Symbol.CalculateTicks(this.CurrentDraggedPrice, first);
							modParams.TakeProfit = SlTpHolder.CreateTP(ticks, PriceMeasurement.Offset, double.NaN, double.NaN, true);
						}
					}
					else
					{
						// An existing take-profit is moved: reverting removes the dropped tool,
						// puts it back at the old ValidPrice and clears PendingModify. The holder
						// keeps its own absolute or offset measurement.
						this.RevertAction =
							() =>
							{
								if (double.IsNaN(price) || this.Scalper.RemoveTool(price, this))
								{
									this.Scalper.PlaceTool(this.ValidPrice, this);
									this.PendingModify = false;
								}
							};
						if (!this.IsPriceValid(price))
						{
							this.RevertAction();
							return;
						}
						if (this.ParentOrder.TakeProfit.PriceMeasurement == PriceMeasurement.Absolute)
						{
							modParams.TakeProfit = SlTpHolder.CreateTP(
								this.CurrentDraggedPrice, PriceMeasurement.Absolute, double.NaN, double.NaN, true);
						}
						else
						{
							var first = this.ParentOrderPrice;
							var ticks =
								this.ParentOrder.Side == Side.Buy
									? this.ParentOrder.Symbol.CalculateTicks(first, this.CurrentDraggedPrice)
									: this.ParentOrder.Symbol.CalculateTicks(this.CurrentDraggedPrice, first);
							modParams.TakeProfit = SlTpHolder.CreateTP(ticks, PriceMeasurement.Offset, double.NaN, double.NaN, true);
						}
					}
					// The request is stored before asking, so OnConfirmation can act on it if the
					// user accepts.
					this.Request = modParams;
					Application.Instance.Notifications.ShowConfirmation(
						this.GetConfirmMessage(),
						this.OnConfirmation,
						j.ll.건겤());
				}
				else if (this.SlTpOrder != null)
				{
					this.RevertAction =
						() =>
						{
							if (double.IsNaN(price) || this.Scalper.RemoveTool(price, this))
							{
								this.Scalper.PlaceTool(this.ValidPrice, this);
								this.PendingModify = false;
							}
						};
					if (!this.IsPriceValid(price))
					{
						this.RevertAction();
						return;
					}
					var modParams = new ModifyOrderRequestParameters(this.SlTpOrder) { Price = price, SendingSource = this.Scalper.SourceTitle };
					this.Request = modParams;
					Application.Instance.Notifications.ShowConfirmation(
						this.GetConfirmMessage(),
						this.OnConfirmation,
						j.ll.건겤());
				}
				else if (this.ParentPosition != null)
				{
					this.RevertAction =
						() =>
						{
							if (!double.IsNaN(price))
							{
								this.Scalper.RemoveTool(price, this);
							}
						};
					if (!this.IsPriceValid(price))
					{
						this.RevertAction();
						return;
					}
					// A position has no order to modify, so a new order on the opposite side for
					// the full position quantity is placed at the dropped price.
					this.Request = new PlaceOrderRequestParameters
					{
						Account = this.ParentPosition.Account,
						Symbol = this.ParentPosition.Symbol,
						PositionId = this.ParentPosition.Id,
						Quantity = this.ParentPosition.Quantity,
						Side = this.ParentPosition.Side == Side.Buy ? Side.Sell : Side.Buy,
						OrderTypeId = j.ll.겵겯(),
						Price = price,
						SendingSource = this.Scalper.SourceTitle
					};
					Application.Instance.Notifications.ShowConfirmation(
						this.GetConfirmMessage(),
						this.OnConfirmation,
						j.ll.걝());
				}
			}
			catch (Exception exception)
			{
				// Any failure while building the request is logged and the optimistic placement is
				// undone.
				Core.Instance.Loggers.Log(exception);
				this.RevertAction?.Invoke();
			}
		}

		public override void Close()
		{
			if (!this.AllowClose)
			{
				return;
			}

			// PendingModify is set only when a removal is asked for; declining the
			// confirmation or a failed request clears it.
			if (this.ParentOrder != null)
			{
				this.PendingModify = true;
				var modParams = new ModifyOrderRequestParameters(this.ParentOrder)
				{
					TakeProfit = null
				};
				// The confirmation text reads the lots-display setting so quantities are formatted
				// the way the user chose.
				Application.Instance.Notifications.ShowConfirmation(
					modParams.OrderType?.GetConfirmMessage(modParams, new FormatSettings { DisplayQuantityInLots = (bool)Application.Instance.Settings.GetSettingValue(j.ll.건겏()) }),
					t =>
					{
						if (t != MessageBoxResult.Yes)
						{
							this.PendingModify = false;
							return;
						}
						// The modify runs off the UI thread; a success leaves PendingModify set
						// until the order update arrives.
						Task.Run(
							() =>
							{
								var result = Core.Instance.ModifyOrder(modParams);
								if (result.Status == TradingOperationResultStatus.Failure)
								{
									this.PendingModify = false;
								}
							});
					},
					j.ll.건겤());
			}
			else if (this.SlTpOrder != null)
			{
				// A take-profit that is its own order is closed by the base class logic.
				base.Close();
			}
		}

		public override bool IsPriceValid(double pPrice)
		{
			if (double.IsNaN(pPrice))
			{
				return false;
			}

			// For an SL/TP order the comparison uses Ask when it buys and Bid when it sells; for a
			// position, Bid when long and Ask when short; otherwise the parent order price.
			double oppositePrice;
			if (this.SlTpOrder != null)
			{
				oppositePrice = this.SlTpOrder.Side == Side.Buy ? this.SlTpOrder.Symbol.Ask : this.SlTpOrder.Symbol.Bid;
			}
			else if (this.ParentPosition != null)
			{
				oppositePrice = this.ParentPosition.Side == Side.Buy ? this.ParentPosition.Symbol.Bid : this.ParentPosition.Symbol.Ask;
			}
			else
			{
				oppositePrice = this.ParentOrderPrice;
			}

			// The price must lie strictly on the profit side of the parent's side; for example, a
			// long position with bid 100 accepts 100.25 but rejects 100.
			if (this.ParentOrderPositionBase.Side == Side.Buy)
			{
				if (pPrice <= oppositePrice)
				{
					return false;
				}
			}
			else
			{
				if (pPrice >= oppositePrice)
				{
					return false;
				}
			}

			return true;
		}
	}
}
