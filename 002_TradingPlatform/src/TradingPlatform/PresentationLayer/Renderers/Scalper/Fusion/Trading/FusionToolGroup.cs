/*
 * Holds several fusion ladder markers that share one place and draws them stacked from the top,
 * one item height each. Adding a group takes in its members instead of nesting the group.
 * Detaching down to one item or none dissolves the group and hands back what is left.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Rendering;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Tools;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Trading
{
    /// <summary>
    /// Markers of different kinds at one place of the fusion ladder, drawn one under the other.
    /// </summary>
    internal class FusionToolGroup : FusionLabelControl
    {
        private readonly List<FusionTool> items = new List<FusionTool>();

        public FusionToolGroup(FusionSettings settings)
            : base(settings)
        {
        }

        public override int Count => this.items.Count;

        internal override Side? ToolSide
        {
            get
            {
                // The group reports a side only when every item has that same side. Mixed sides,
                // or no items at all, give null.
                var sides = this.items.Select(i => i.ToolSide).Distinct().ToList();
                return sides.Count == 1 ? sides[0] : null;
            }
        }

        public void Add(FusionTool tool)
        {
            // A group being added is flattened into its members, so groups never nest.
            if (tool is FusionToolGroup group)
            {
                foreach (var item in group.items)
                    this.Add(item);
            }
            else if (tool != null && !this.items.Contains(tool) && (string.IsNullOrEmpty(tool.Id) || this.items.All(i => i.Id != tool.Id)))
            {
                this.items.Add(tool);
            }
        }

        /// <summary>
        /// This always returns the group itself, so the caller keeps the group in the merged tool's
        /// place.
        /// </summary>
        public override FusionTool Merge(FusionTool tool)
        {
            this.Add(tool);
            return this;
        }

        public override FusionTool Detach(FusionTool tool)
        {
            this.items.Remove(tool);
            // With two or more items left the group stays. Otherwise GroupDissolved fires and the
            // one remaining tool is returned to take the group's place, or null when none is left.
            if (this.items.Count > 1)
                return this;
            this.GroupDissolved?.Invoke();
            return this.items.FirstOrDefault();
        }

        public override FusionTool GetItem(int index) => this.items[index];

        public override void DrawItems(Graphics graphics, Rectangle bounds, int itemHeight, FusionDrawContext context, Font font)
        {
            // Each item gets the shared font and a row of itemHeight, starting at the top of
            // bounds and going down in the order the items were added.
            int top = bounds.Top;
            foreach (var item in this.items)
            {
                item.TextFont = font;
                item.Draw(graphics, new Rectangle(bounds.Left, top, bounds.Width, itemHeight), context);
                top += itemHeight;
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            if (this.items == null)
                return;
            foreach (var item in this.items)
                item.OnThemeChanged();
        }
    }
}
