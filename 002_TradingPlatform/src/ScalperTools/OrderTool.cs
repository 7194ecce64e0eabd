/*
 * Represents one working order on the scalper: shows its type and remaining quantity, and decides
 * whether it may be dragged, cancelled or given a take-profit or stop-loss. A finished drag
 * becomes a confirmed modify request. The drag first places the tool at the new price. A
 * confirmation dialog then either sends the modification on a background task or runs a revert
 * that puts the tool back at the order's current price. PendingModify stays raised while a modify
 * or cancel awaits an answer, and it blocks further drags and bracket creation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading.Tasks;
using Font = System.Drawing.Font;
using Brush = System.Drawing.Brush;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using Application = TradingPlatform.PresentationLayer.Plugins.Application;
using ApplicationCommandOpenPlugin = TradingPlatform.PresentationLayer.Plugins.ApplicationCommandOpenPlugin;
using PluginParameters = TradingPlatform.PresentationLayer.Plugins.PluginParameters;
using TextComponent = TradingPlatform.PresentationLayer.Renderers.Scalper.TextComponent;

namespace ScalperTools;

internal class OrderTool : ScalperTrading.TradingToolBase
{
	public IOrder Order;

	/// <summary>
	/// Set once in the constructor from the order type behavior; empty when no order was given.
	/// </summary>
	protected string orderTypeText;

	/// <summary>
	/// Holds the last request built by FinishDrag; GetConfirmMessage and the revert action read
	/// this field, not a local copy.
	/// </summary>
	protected OrderRequestParameters modifyRequest;

	/// <summary>
	/// Computed once at construction from the modify-order and drag-order rules; later rule changes
	/// do not update it.
	/// </summary>
	private readonly bool rulesAllowModify;

	public override string Id => Order.Id;

	public virtual double OrderQty => Order.RemainingQuantity;

	public override double ValidPrice
	{
		get
		{
			// Stop and trailing-stop orders sit at their trigger price; every other type,
			// stop-limit included, sits at its price.
			return Order.OrderType.Behavior switch
			{
				OrderTypeBehavior.TrailingStop => Order.TriggerPrice, 
				OrderTypeBehavior.Stop => Order.TriggerPrice, 
				_ => Order.Price, 
			};
		}
	}

	internal override Side? ToolSide => Order.Side;

	protected override IEnumerable<TextComponent> ToolInfoText
	{
		get
		{
			// The type label always comes first; the quantity is added only when an order exists,
			// at PositionIndex 1 with ShowPriority 2.
			List<TextComponent> textComponentList = new List<TextComponent>
			{
				new TextComponent
				{
					Text = orderTypeText,
					PositionIndex = 0u,
					ShowPriority = 1u
				}
			};
			if (Order == null)
			{
				return textComponentList;
			}
			textComponentList.Add(new TextComponent
			{
				Text = Order.Symbol.FormatQuantity(OrderQty, ScalperRendererBase.DisplayQuantityInLots, false),
				PositionIndex = 1u,
				ShowPriority = 2u
			});
			return textComponentList;
		}
	}

	public override bool AllowDrag
	{
		get
		{
			// Checks run from cheapest to dearest: pending answer, mouse trading switch, cached
			// rules, then the live trading-operation check.
			if (PendingModify)
			{
				return false;
			}
			if (!Scalper.IsMouseTraidingOn)
			{
				return false;
			}
			if (!rulesAllowModify)
			{
				return false;
			}
			return TradingOperations.IsAllowed(TradingOperation.ModifyOrder, new TradingOperationParameters
			{
				Order = Order
			}).Status == TradingOperationStatus.Success;
		}
	}

	public override bool AllowClose
	{
		get
		{
			if (!Scalper.IsMouseTraidingOn)
			{
				return false;
			}
			return TradingOperations.IsAllowed(TradingOperation.CancelOrder, new TradingOperationParameters
			{
				Order = Order
			}).Status == TradingOperationStatus.Success;
		}
	}

	protected override bool AllowTP
	{
		get
		{
			// A bracket can be added only when no modify is pending, mouse trading and new SL/TP
			// are both enabled, and the platform allows a TP for this order; AllowSL uses the same
			// gates with the SL check.
			if (PendingModify)
			{
				return false;
			}
			if (!Scalper.IsMouseTraidingOn)
			{
				return false;
			}
			if (!Scalper.AllowNewSLTP)
			{
				return false;
			}
			return TradingOperations.IsOrderTpAllowed(new TradingOperationParameters
			{
				Order = Order
			}).Status == TradingOperationStatus.Success;
		}
	}

	protected override bool AllowSL
	{
		get
		{
			if (PendingModify)
			{
				return false;
			}
			if (!Scalper.IsMouseTraidingOn)
			{
				return false;
			}
			if (!Scalper.AllowNewSLTP)
			{
				return false;
			}
			return TradingOperations.IsOrderSlAllowed(new TradingOperationParameters
			{
				Order = Order
			}).Status == TradingOperationStatus.Success;
		}
	}

	protected override bool AlreadyHasTp => Order.TakeProfit != null;

	protected override bool AlreadyHasSl => Order.StopLoss != null;

	public OrderTool(IOrder order, ScalperView scalper)
		: base(scalper)
	{
		Order = order;
		if (Order != null)
		{
			orderTypeText = GetOrderTypeText(Order.OrderType.Behavior);
		}
		else
		{
			orderTypeText = string.Empty;
		}
		OnThemeChanged();
		// Both rule checks must succeed; a null order short-circuits to false before any rule
		// lookup.
		rulesAllowModify = Order != null && Core.Instance.RulesManager.IsAllowed(Texts.ModifyOrderRuleName(), Order.Account, Order.Symbol, Order.OrderType).Status == TradingOperationStatus.Success && Core.Instance.RulesManager.IsAllowed(Texts.DragOrderRuleName(), Order.Account, Order.Symbol, Order.OrderType).Status == TradingOperationStatus.Success;
	}

	public static string GetOrderTypeText(OrderTypeBehavior behavior)
	{
		// Behaviors not listed get the default label.
		return behavior switch
		{
			OrderTypeBehavior.Limit => Texts.LimitOrderText(), 
			OrderTypeBehavior.Stop => Texts.StopOrderText(), 
			OrderTypeBehavior.TrailingStop => Texts.TrailingStopOrderText(), 
			OrderTypeBehavior.StopLimit => Texts.StopLimitOrderText(), 
			_ => Texts.DefaultOrderText(), 
		};
	}

	public override ScalperCore.ScalperTool Combine(ScalperCore.ScalperTool other)
	{
		// Two tools for the same order id resolve to the incoming one; distinct orders form an
		// order group, with other added before this.
		if (other is OrderTool)
		{
			if (Id == other.Id)
			{
				return other;
			}
			ScalperToolGroups.OrderGroupTool orderGroupTool = new ScalperToolGroups.OrderGroupTool(Scalper);
			orderGroupTool.Combine(other);
			orderGroupTool.Combine(this);
			orderGroupTool.OnThemeChanged();
			return orderGroupTool;
		}
		// An order meeting a position forms a mixed group, again adding other first.
		if (other is PositionTool)
		{
			ScalperCore.MixedGroupTool mixedGroupTool = new ScalperCore.MixedGroupTool(Scalper);
			mixedGroupTool.Combine(other);
			mixedGroupTool.Combine(this);
			return mixedGroupTool;
		}
		return base.Combine(other);
	}

	public override void FinishDrag()
	{
		// Fake tools return here without placing anything or sending any request.
		if (Fake)
		{
			return;
		}
		double draggedPrice = CurrentDraggedPrice;
		// NaN means the drag ended with no target price: the tool goes back to its valid price,
		// and linked children finish their own drag with NaN too.
		if (double.IsNaN(draggedPrice))
		{
			Scalper.PlaceTool(ValidPrice, this);
			foreach (ScalperCore.ScalperTool childTool in LinkedTools)
			{
				childTool.CurrentDraggedPrice = double.NaN;
				((ScalperCore.IDraggableTool)(object)childTool).FinishDrag();
			}
			return;
		}
		// The tool is placed at the new price before the server answers, and PendingModify keeps
		// it from being dragged again in the meantime.
		PendingModify = true;
		Scalper.PlaceTool(draggedPrice, this);
		foreach (ScalperCore.ScalperTool childTool2 in LinkedTools)
		{
			(Scalper.LinkedScalper ?? Scalper).PlaceTool(childTool2.CurrentDraggedPrice, childTool2);
		}
		// Undoes the early placement. The tool moves back only if it was still found at the
		// dragged price, and only then is PendingModify cleared. Children are always removed from
		// their dragged prices and reset.
		Action revertDrag = () =>
		{
			if (modifyRequest.OrderType == null)
			{
				return;
			}
			if (double.IsNaN(draggedPrice) || Scalper.RemoveTool(draggedPrice, this))
			{
				Scalper.PlaceTool(ValidPrice, this);
				PendingModify = false;
			}
			CurrentDraggedPrice = double.NaN;
			foreach (ScalperCore.ScalperTool childTool3 in LinkedTools)
			{
				(Scalper.LinkedScalper ?? Scalper).RemoveTool(childTool3.CurrentDraggedPrice, childTool3);
				childTool3.CurrentDraggedPrice = double.NaN;
				childTool3.ParentDraggedPrice = double.NaN;
				((ScalperCore.IDraggableTool)(object)childTool3).FinishDrag();
			}
		};
		Symbol symbol = Order.Symbol;
		ModifyOrderRequestParameters modifyOrderRequestParameters = new ModifyOrderRequestParameters(Order)
		{
			SendingSource = Scalper.SourceTitle
		};
		// Holds the order's current trigger or limit price, which the bracket shift below starts
		// from.
		double ticks;
		switch (Order.OrderType.Behavior)
		{
		case OrderTypeBehavior.Stop:
			modifyOrderRequestParameters.TriggerPrice = draggedPrice;
			ticks = Order.TriggerPrice;
			break;
		case OrderTypeBehavior.TrailingStop:
			modifyOrderRequestParameters.TriggerPrice = draggedPrice;
			// For a buy the offset is counted in ticks from the ask to the new trigger; for a sell
			// it is counted from the new trigger to the bid.
			modifyOrderRequestParameters.TrailOffset = ((Order.Side == Side.Buy) ? symbol.CalculateTicks(symbol.Ask, draggedPrice) : symbol.CalculateTicks(draggedPrice, symbol.Bid));
			ticks = Order.TriggerPrice;
			break;
		default:
		{
			modifyOrderRequestParameters.Price = draggedPrice;
			ticks = Order.Price;
			break;
		}
		}
		// Only absolute TP/SL prices are set in the request. For example, a limit dragged from
		// 100.00 to 100.50 with a 0.25 tick gives two ticks, which CalculatePrice applies to the
		// existing TP price.
		if (Order.TakeProfit != null && Order.TakeProfit.PriceMeasurement == PriceMeasurement.Absolute)
		{
			double ticks2 = symbol.CalculateTicks(ticks, draggedPrice);
			double price = symbol.CalculatePrice(Order.TakeProfit.Price, ticks2);
			modifyOrderRequestParameters.TakeProfit = SlTpHolder.CreateTP(price, PriceMeasurement.Absolute, double.NaN, double.NaN, true);
		}
		if (Order.StopLoss != null && Order.StopLoss.PriceMeasurement == PriceMeasurement.Absolute)
		{
			double ticks3 = symbol.CalculateTicks(ticks, draggedPrice);
			double price2 = symbol.CalculatePrice(Order.StopLoss.Price, ticks3);
			modifyOrderRequestParameters.StopLoss = SlTpHolder.CreateSL(price2, PriceMeasurement.Absolute, false, double.NaN, double.NaN, true);
		}
		// Stored before the dialog so GetConfirmMessage can describe this request.
		modifyRequest = modifyOrderRequestParameters;
		Application.Instance.Notifications.ShowConfirmation(GetConfirmMessage(), new MessageBoxCallback(result =>
		{
			if (result == MessageBoxResult.Yes)
			{
				// The request runs off the UI thread; only a Failure status triggers the revert,
				// which then runs on that worker thread.
				Task.Factory.StartNew(() =>
				{
					if (Core.Instance.ModifyOrder(modifyRequest as ModifyOrderRequestParameters).Status == TradingOperationResultStatus.Failure)
					{
						revertDrag();
					}
				});
				return;
			}
			// Any answer other than Yes reverts the drag.
			revertDrag();
		}), Strings.Texts.ModifyOrderTitle());
	}

	protected string GetConfirmMessage()
	{
		// Returns null when the request has no order type; the lots setting is read fresh on each
		// call.
		return modifyRequest.OrderType?.GetConfirmMessage(modifyRequest, new FormatSettings
		{
			DisplayQuantityInLots = (bool)Application.Instance.Settings.GetSettingValue(Strings.Texts.DisplayQuantityInLotsSettingName())
		});
	}

	public override void Close()
	{
		if (AllowClose)
		{
			// Raised before the dialog; OnCancelConfirmation clears it on any answer but Yes,
			// while Yes leaves it set during the cancel.
			PendingModify = true;
			string cancelConfirmMessage = Order.OrderType.GetCancelConfirmMessage(new CancelOrderRequestParameters
			{
				Order = Order
			}, new FormatSettings
			{
				DisplayQuantityInLots = (bool)Application.Instance.Settings.GetSettingValue(Strings.Texts.DisplayQuantityInLotsSettingName())
			});
			Application.Instance.Notifications.ShowConfirmation(cancelConfirmMessage, new MessageBoxCallback(this.OnCancelConfirmation), Strings.Texts.CancelOrderTitle());
		}
	}

	public override void ShowDetails()
	{
		// The marker joins a prefix with the order id, giving each order its own marker.
		Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
		{
			Name = Strings.Texts.OrderPluginName(),
			Parameters = new PluginParameters(Strings.Texts.PluginParameterName(), Order),
			Marker = Strings.Texts.OrderMarkerPrefix() + Order.Id
		});
	}

	protected override ScalperCore.ScalperTool CreateTakeProfitTool()
	{
		// Without a linked scalper, one tool is made with this as its parent. With one, the real
		// tool lives on the linked scalper with this as parent. A Fake copy on this scalper is
		// returned, with the real tool as both its parent and its linked tool.
		if (Scalper.LinkedScalper == null)
		{
			return new 겱.겱걀(null, Order, Scalper)
			{
				ParentTools = { this }
			};
		}
		겱.겱걀 takeProfitTool = new 겱.겱걀(null, Order, Scalper.LinkedScalper);
		겱.겱걀 takeProfitTool2 = new 겱.겱걀(null, Order, Scalper)
		{
			Fake = true
		};
		takeProfitTool2.ParentTools.Add(takeProfitTool);
		takeProfitTool2.LinkedTools.Add(takeProfitTool);
		takeProfitTool.ParentTools.Add(this);
		return takeProfitTool2;
	}

	/// <summary>
	/// Same wiring as CreateTakeProfitTool, with the stop-loss type.
	/// </summary>
	protected override ScalperCore.ScalperTool CreateStopLossTool()
	{
		if (Scalper.LinkedScalper == null)
		{
			return new 겱.겱걲(null, Order, Scalper)
			{
				ParentTools = { this }
			};
		}
		겱.겱걲 stopLossTool = new 겱.겱걲(null, Order, Scalper.LinkedScalper);
		겱.겱걲 stopLossTool2 = new 겱.겱걲(null, Order, Scalper)
		{
			Fake = true
		};
		stopLossTool2.ParentTools.Add(stopLossTool);
		stopLossTool2.LinkedTools.Add(stopLossTool);
		stopLossTool.ParentTools.Add(this);
		return stopLossTool2;
	}

	private void OnCancelConfirmation(MessageBoxResult result)
	{
		// Any answer but Yes unlocks the tool again.
		if (result != MessageBoxResult.Yes)
		{
			PendingModify = false;
		}
		else
		{
			// The cancel runs on a worker task, and its result is not inspected.
			Task.Factory.StartNew(CancelOrder);
		}
	}

	private TradingOperationResult CancelOrder()
	{
		Core instance = Core.Instance;
		CancelOrderRequestParameters request = new CancelOrderRequestParameters
		{
			Order = Order
		};
		request.SendingSource = Strings.Texts.CancelOrderSendingSource();
		return instance.CancelOrder(request);
	}
}
