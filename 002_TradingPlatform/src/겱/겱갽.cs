/*
 * Adds two entries to the column's popup menu on top of the 겱겳 column, and switches on last-trade
 * highlighting and the 걎겏 coloring mode at construction. Each menu entry raises an event and draws
 * nothing itself: one passes this column's LevelType, the other passes Ask and Bid combined, and
 * subscribers decide what to highlight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using ll = j.ll;

namespace 겱
{
	internal abstract class 겱갽 : 겱겳
	{
		public event Action<RecentCumulativeLevelType> OnLevelTypeHighlightRequested;

		public event Action<RecentCumulativeLevelType> OnAllLevelsHighlightRequested;

		public 겱갽(ScalperGeneralSettings settings, Level2ModelBase model, bool displayAllLevels, IModifierKeys modKeys)
			: base(settings, model, displayAllLevels, modKeys)
		{
			HighlightLastTrade = true;
			ColoringMode = global::겅.걙.걎겏;
		}

		public override IEnumerable<NativeMenuItem> GetColumnPopupMenu()
		{
			IEnumerable<NativeMenuItem> enumerable = base.GetColumnPopupMenu();
			// The base menu may be null, so the code falls back to an empty list; the items are
			// copied into a new list so entries can be appended without touching the base
			// enumerable.
			List<NativeMenuItem> list = ((enumerable != null) ? enumerable.ToList() : null) ?? new List<NativeMenuItem>();
			list.AddRange(new List<NativeMenuItem>
			{
				new NativeMenuItem
				{
					Text = loc._(ll.걭걫(), null, ll.걹겂()),
					Action = OnHighlightLevelTypeClick
				},
				new NativeMenuItem
				{
					Text = loc._(ll.걹게(), null, ll.걹겂()),
					Action = OnHighlightAllLevelsClick
				}
			});
			return list;
		}

		private void OnHighlightLevelTypeClick(NativeMenuItem item)
		{
			// The null-conditional invoke makes a click with no subscribers do nothing.
			this.OnLevelTypeHighlightRequested?.Invoke(LevelType);
		}

		private void OnHighlightAllLevelsClick(NativeMenuItem item)
		{
			// Both flags are combined so that listeners get both sides in one value, whatever this
			// column's own LevelType is.
			this.OnAllLevelsHighlightRequested?.Invoke(RecentCumulativeLevelType.Ask | RecentCumulativeLevelType.Bid);
		}
	}
}
