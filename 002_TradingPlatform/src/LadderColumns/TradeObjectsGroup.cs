/*
 * Makes several trade objects standing at one price act as a single one. Reads such as prices and
 * Side come from the members, while the dragged price, hover, drag completion, closing and theme
 * changes are passed on to each member. Merge flattens groups and skips duplicate Ids; Exclude
 * hands back the last member or null so the caller can replace the group. GetObjectAt splits the
 * cell width evenly among the members.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace LadderColumns
{
    /// <summary>
    /// Several trade objects at one price, shown as one cell with their summed quantity; dragging
    /// the group drags all of them, closing it closes all of them.
    /// </summary>
    internal class TradeObjectsGroup : TradeObject, IDraggableTradeObject
    {
        private readonly List<TradeObject> items = new List<TradeObject>();

        public TradeObjectsGroup(ITradeObjectsOwner owner, params TradeObject[] items)
            : base(owner)
        {
            foreach (var item in items)
                this.Merge(item);
        }

        /// <summary>
        /// Returns a copy, so callers can't change the group's list through it.
        /// </summary>
        public IEnumerable<TradeObject> GetItems() => this.items.ToArray();

        /// <summary>
        /// The first member's price stands for all of them; an empty group gives NaN.
        /// </summary>
        public override double ValidPrice => this.items.FirstOrDefault()?.ValidPrice ?? double.NaN;

        public override double CurrentDraggedPrice
        {
            get => this.items.FirstOrDefault()?.CurrentDraggedPrice ?? double.NaN;
            set
            {
                if (this.items == null)
                    return;
                foreach (var item in this.items)
                    item.CurrentDraggedPrice = value;
            }
        }

        public override bool IsHover
        {
            get => base.IsHover;
            set
            {
                base.IsHover = value;
                foreach (var item in this.items)
                    item.IsHover = value;
            }
        }

        public override bool AllowDrag => this.items.Count > 0 && this.items.All(i => i.AllowDrag);

        internal override Side? Side
        {
            get
            {
                var sides = this.items.Select(i => i.Side).Distinct().ToList();
                // Null when the members are on different sides or there are none; two members on
                // the same side give that side.
                return sides.Count == 1 ? sides[0] : null;
            }
        }

        /// <summary>
        /// Shows the member count, not quantities: three members give "3 ×".
        /// </summary>
        protected override string Text => this.items.Count + " \u00d7";

        public override TradeObject Merge(TradeObject other)
        {
            if (other is TradeObjectsGroup group)
            {
                foreach (var item in group.items)
                    this.Merge(item);
            }
            else if (other != null && other != this && this.items.All(i => string.IsNullOrEmpty(i.Id) || i.Id != other.Id))
            {
                // Reached only if the object is not null, is not the group itself, and no member
                // already has the same non-empty Id.
                this.items.Add(other);
            }
            return this;
        }

        public override TradeObject Exclude(TradeObject other)
        {
            this.items.RemoveAll(i => i == other || (!string.IsNullOrEmpty(i.Id) && i.Id == other?.Id));
            // When one member is left, that member is returned so the caller can swap it in for
            // the group.
            return this.items.Count == 0 ? null : this.items.Count == 1 ? this.items[0] : this;
        }

        /// <summary>
        /// The item whose slice of the cell is under the location; items share the cell's width.
        /// </summary>
        public override TradeObject GetObjectAt(Point location, Rectangle rect) => this.GetObjectAt(new Point(location.X - rect.X, location.Y), rect.Width);

        public override TradeObject GetObjectAt(Point location, int width)
        {
            if (this.items.Count == 0 || width <= 0)
                return this;
            // Even slices: a width of 90 with three members and X of 50 gives 50 * 3 / 90 = 1, the
            // second member; an index outside the list gives the group.
            int index = location.X * this.items.Count / width;
            return index >= 0 && index < this.items.Count ? this.items[index] : this;
        }

        public void CompleteDrag()
        {
            foreach (var item in this.items.OfType<IDraggableTradeObject>().ToList())
                item.CompleteDrag();
        }

        public override void Close()
        {
            // Loops over a copy, so the loop survives the list changing while a member closes.
            foreach (var item in this.items.ToList())
                item.Close();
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
