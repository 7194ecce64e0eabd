/*
 * Merges several position tools into one group tool that shows their combined profit and closes
 * them together. Closing a group of one defers to that position's own Close. Closing several asks
 * for confirmation first. On Yes, it sends full-quantity close requests one after another on a
 * background task, in the order given by the scalper's position comparer.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using ScalperTools;
using Application = TradingPlatform.PresentationLayer.Plugins.Application;
using TextComponent = TradingPlatform.PresentationLayer.Renderers.Scalper.TextComponent;

namespace ScalperGroups;

internal class PositionGroupTool : ScalperTrading.GroupToolBase<PositionTool>
{
	public override bool AllowClose
	{
		get
		{
			// True only when every grouped position may be closed; an empty group yields true.
			bool flag = true;
			foreach (PositionTool item in Items)
			{
				flag &= item.AllowClose;
			}
			return flag;
		}
	}

	protected override IEnumerable<TextComponent> ToolInfoText
	{
		get
		{
			List<TextComponent> list = new List<TextComponent>();
			// Positions with neither net nor gross PnL are left out of the total.
			List<PnLItem> list2 = Items.Where((PositionTool tool) => tool.SettlementProfit != null).Select((PositionTool tool) => tool.SettlementProfit).ToList();
			if (list2.Count == 0)
			{
				list.Add(new TextComponent
				{
					Text = Strings.Texts.NoProfitText(),
					PositionIndex = 0u,
					ShowPriority = 0u
				});
				return list;
			}
			// Values are summed as plain numbers and formatted with the first PnL item's asset, so
			// positions at +12.5 and -2.5 show 10 in that asset.
			double num = 0.0;
			foreach (PnLItem item in list2)
			{
				num += item.Value;
			}
			Asset asset = list2.First().Asset;
			list.Add(new TextComponent
			{
				Text = asset.FormatPriceWithCurrency(num),
				PositionIndex = 0u,
				ShowPriority = 0u
			});
			return list;
		}
	}

	public PositionGroupTool(ScalperView scalper)
		: base(scalper)
	{
	}

	public override void Close()
	{
		// A single position uses its own close path and skips the group confirmation.
		if (Items.Count == 1)
		{
			Items[0].Close();
		}
		else
		{
			this.CloseAll();
		}
	}

	private void CloseAll()
	{
		if (AllowClose)
		{
			MessageBoxCallback messageBoxCallback = this.OnCloseAllConfirmation;
			Application.Instance.Notifications.ShowConfirmation(Strings.Texts.CloseAllPositionsMessage(), messageBoxCallback, Strings.Texts.CloseAllPositionsTitle());
		}
	}

	private void OnCloseAllConfirmation(MessageBoxResult result)
	{
		if (result != MessageBoxResult.Yes)
		{
			return;
		}
		// Positions are copied into a list before the task starts, so the task never reads Items.
		List<Position> positions = Items.Select((PositionTool tool) => tool.Position).ToList();
		positions.Sort(Scalper.GetPositionComparer());
		// Requests go out one by one on a single pool thread, each closing the position's whole
		// quantity.
		Task.Run(delegate
		{
			foreach (Position item in positions)
			{
				Core instance = Core.Instance;
				ClosePositionRequestParameters request = new ClosePositionRequestParameters
				{
					Position = item,
					CloseQuantity = item.Quantity
				};
				request.SendingSource = Strings.Texts.ClosePositionSendingSource();
				instance.ClosePosition(request);
			}
		});
	}
}
