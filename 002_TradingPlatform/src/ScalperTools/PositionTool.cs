/*
 * Represents one open position on the scalper: shows its net profit, or gross when net is missing,
 * and decides whether it may be closed or given a take-profit or stop-loss. It also merges with
 * other tools into group tools. Closing opens the close-position plugin for the position instead
 * of sending a request directly. New brackets are always built as a linked pair spanning this
 * scalper and its linked scalper.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using Application = TradingPlatform.PresentationLayer.Plugins.Application;
using ApplicationCommandOpenPlugin = TradingPlatform.PresentationLayer.Plugins.ApplicationCommandOpenPlugin;
using PluginParameters = TradingPlatform.PresentationLayer.Plugins.PluginParameters;
using TextComponent = TradingPlatform.PresentationLayer.Renderers.Scalper.TextComponent;

namespace ScalperTools;

internal class PositionTool : ScalperTrading.TradingToolBase
{
	public Position Position;

	public override string Id => Position.Id;

	internal override Side? ToolSide => Position.Side;

	protected override IEnumerable<TextComponent> ToolInfoText
	{
		get
		{
			List<TextComponent> list = new List<TextComponent>();
			if (Position == null)
			{
				return list;
			}
			// Nothing is shown when the position has neither net nor gross PnL.
			PnLItem settlementProfit = SettlementProfit;
			if (settlementProfit == null)
			{
				return list;
			}
			list.Add(new TextComponent
			{
				Text = settlementProfit.Format()
			});
			return list;
		}
	}

	public PnLItem SettlementProfit
	{
		get
		{
			// Net PnL is preferred and gross is the fallback; both may be null.
			if (Position.NetPnL != null)
			{
				return Position.NetPnL;
			}
			return Position.GrossPnL;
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
			return TradingOperations.IsAllowed(TradingOperation.ClosePosition, new TradingOperationParameters
			{
				Position = Position
			}).Status == TradingOperationStatus.Success;
		}
	}

	protected override bool AllowTP
	{
		get
		{
			if (!Scalper.IsMouseTraidingOn)
			{
				return false;
			}
			// Positions on symbols or accounts with multiple-position netting cannot get a TP from
			// here; AllowSL applies the same rule.
			if (Position.Symbol.NettingType == NettingType.MultiplePosition || Position.Account.NettingType == NettingType.MultiplePosition)
			{
				return false;
			}
			return TradingOperations.IsOrderTpAllowed(new TradingOperationParameters
			{
				Position = Position
			}).Status == TradingOperationStatus.Success;
		}
	}

	protected override bool AllowSL
	{
		get
		{
			if (!Scalper.IsMouseTraidingOn)
			{
				return false;
			}
			if (Position.Symbol.NettingType == NettingType.MultiplePosition || Position.Account.NettingType == NettingType.MultiplePosition)
			{
				return false;
			}
			return TradingOperations.IsOrderSlAllowed(new TradingOperationParameters
			{
				Position = Position
			}).Status == TradingOperationStatus.Success;
		}
	}

	/// <summary>
	/// Null-safe, so a tool without a position reports no TP or SL.
	/// </summary>
	protected override bool AlreadyHasTp => Position?.TakeProfit != null;

	protected override bool AlreadyHasSl => Position?.StopLoss != null;

	public PositionTool(Position position, ScalperView scalper)
		: base(scalper)
	{
		Position = position;
	}

	public override ScalperCore.ScalperTool Combine(ScalperCore.ScalperTool other)
	{
		// The mixed group receives other first, then this, as OrderTool.Combine does.
		if (other is OrderTool)
		{
			ScalperCore.MixedGroupTool mixedGroupTool = new ScalperCore.MixedGroupTool(Scalper);
			mixedGroupTool.Combine(other);
			mixedGroupTool.Combine(this);
			return mixedGroupTool;
		}
		if (other is PositionTool positionTool)
		{
			// A tool for the same position id is replaced by the incoming one rather than grouped.
			if (Position.Id == positionTool.Position.Id)
			{
				return other;
			}
			ScalperGroups.PositionGroupTool positionGroupTool = new ScalperGroups.PositionGroupTool(Scalper);
			positionGroupTool.Combine(other);
			positionGroupTool.Combine(this);
			return positionGroupTool;
		}
		return base.Combine(other);
	}

	public override void Close()
	{
		// Opens a close dialog plugin for this position, marked by a prefix plus its id, instead
		// of closing directly; a one-item PositionGroupTool ends up here.
		if (AllowClose)
		{
			Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
			{
				Name = Strings.Texts.ClosePositionPluginName(),
				Parameters = new PluginParameters(Strings.Texts.PluginParameterName(), Position),
				Marker = Strings.Texts.ClosePositionMarkerPrefix() + Position.Id
			});
		}
	}

	protected override ScalperCore.ScalperTool CreateTakeProfitTool()
	{
		// There is no single-tool case here. The real tool is created on Scalper.LinkedScalper
		// with this as parent. The Fake copy on this scalper is returned, with the real tool as
		// both its parent and its linked tool.
		겱.겱걀 takeProfitTool = new 겱.겱걀(null, Position, Scalper.LinkedScalper);
		겱.겱걀 takeProfitTool2 = new 겱.겱걀(null, Position, Scalper)
		{
			Fake = true
		};
		takeProfitTool2.ParentTools.Add(takeProfitTool);
		takeProfitTool2.LinkedTools.Add(takeProfitTool);
		takeProfitTool.ParentTools.Add(this);
		return takeProfitTool2;
	}

	protected override ScalperCore.ScalperTool CreateStopLossTool()
	{
		// Built with the same linked-pair wiring as CreateTakeProfitTool.
		겱.겱걀 takeProfitTool = new 겱.겱걀(null, Position, Scalper.LinkedScalper);
		겱.겱걲 stopLossTool2 = new 겱.겱걲(null, Position, Scalper)
		{
			Fake = true
		};
		stopLossTool2.ParentTools.Add(takeProfitTool);
		stopLossTool2.LinkedTools.Add(takeProfitTool);
		takeProfitTool.ParentTools.Add(this);
		return stopLossTool2;
	}
}
