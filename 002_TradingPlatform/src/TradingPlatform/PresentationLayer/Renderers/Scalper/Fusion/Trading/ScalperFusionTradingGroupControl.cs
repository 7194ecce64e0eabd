/*
 * Combines several labels of one control type into a single label with a close glyph at its right
 * edge, and can draw its members as stacked rows. Its side is Buy or Sell only when members exist
 * on that side and none on the other; mixed or empty groups report no side. Merge adds a matching
 * tool, or for any other tool type moves everything into a new FusionToolGroup. Detach removes a
 * member and collapses the group once one member or none remains.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Tools;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Rendering;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Trading {
	internal abstract class ScalperFusionTradingGroupControl<TControl> : FusionLabelControl where TControl : FusionLabelControl {
		protected readonly   List<TControl> Items;

		internal override  Side? ToolSide => this.Items.Any(e => e.ToolSide == Side.Buy) && this.Items.Any(e => e.ToolSide == Side.Sell) ? null : this.Items.Any(e => e.ToolSide == Side.Buy) ? Side.Buy : (this.Items.Any(e => e.ToolSide == Side.Sell) ? Side.Sell : null);

		public override int Count => this.Items.Count;

		public ScalperFusionTradingGroupControl(FusionSettings settings) : base(settings) {
			this.Items = new();
			// Items is assigned before this call because the override iterates it. The call makes
			// brushes available straight away.
			this.OnThemeChanged();
		}

		/// <summary>
		/// Each member is given the shared font and drawn in its own itemHeight-tall row, stacked
		/// downward from the top.
		/// </summary>
		public override void DrawItems(Graphics graphics, Rectangle bounds, int itemHeight, FusionDrawContext context, Font font) {
			int top = bounds.Top;
			foreach (TControl item in this.Items) {
				Rectangle itemBounds = new (
					bounds.Left,
					top,
					bounds.Width,
					itemHeight);

				item.TextFont = font;
				item.Draw(graphics, itemBounds, context);
				top += itemHeight;
			}
		}

		protected override void UpdateBounds(Rectangle bounds) {
			Rectangle body = new (
				bounds.X,
				bounds.Y,
				bounds.Width,
				bounds.Height);

			this.BodyRect = body;

			int textWidth = body.Width;
			int textLeft = body.Left + 1;
			// The close area is 12 px wide at the right and is taken off the text width. For
			// example, a 100 px body leaves 88 px for text.
			this.CloseButtonRect = new(body.Right - 12, body.Y, 12, body.Height);

			textWidth -= this.CloseButtonRect.Width;
			this.TextRect = new(
				textLeft, body.Y,


				Math.Max(val1: 0, textWidth), body.Height);

			this.UpdateHoveredButton(this.MousePosition);
		}

		public override FusionTool Merge(FusionTool tool) {
			if (tool is not TControl control) {
				FusionToolGroup group = new(this.Settings);
				group.Add(tool);
				foreach (TControl item in this.Items) {
					group.Add(item);
				}

				return group;
			}

			// A duplicate instance or a tool with a duplicate Id leaves the group unchanged.
			if (control is not TControl || this.Items.Contains(control) || this.Items.Any(e => e.Id == tool.Id)) {
				return this;
			}

			this.Items.Add(tool as TControl);
			return this;
		}

		public override FusionTool Detach(FusionTool tool) {
			if (tool is TControl control) {
				this.Items.Remove(control);
			}

			// With one member left, that member is returned so it can replace the group. With none
			// left, null is returned.
			if (this.Items.Count > 1) {
				return this;
			}

			if (this.Items.Count == 1) {
				this.GroupDissolved?.Invoke();
				return this.Items.First();
			}

			this.GroupDissolved?.Invoke();
			return null;
		}

		public override FusionTool HitTestHeader(Point point, int height) {
			// Only the close rectangle counts as the header; height is unused.
			return !this.CloseButtonRect.Contains(point) ? null : this;
		}

		public override FusionTool GetItem(int index) {
			// An out-of-range index throws from the List indexer.
			return this.Items[index];
		}

		public override void OnThemeChanged() {
			base.OnThemeChanged();
			// An exception from one member is logged and stops theme updates for the members after
			// it.
			try {
				foreach (TControl item in this.Items) {
					item.OnThemeChanged();
				}
			}
			catch (Exception ex) {
				Core.Instance.Loggers.Log(ex, null, LoggingLevel.System, null);
			}
		}
	}
}
