/*
 * Shows several markers of one type T as a single tool. Its Id joins the members' Ids and its
 * price is the first member's; dragging, closing and hover depend on or pass to every member.
 * Combine takes in another group's members or a single T, and hands other kinds of tool to the
 * base class. Detach shrinks the group and can hand back its last member.
 */
using System.Collections.Generic;
using System.Linq;
using ScalperTools;
using TradingPlatform.BusinessLayer;

namespace ScalperToolGroups
{
    /// <summary>
    /// Several markers of one kind standing at one price, shown as one marker; dragging it drags
    /// them all.
    /// </summary>
    internal abstract class GroupToolBase<T> : ScalperCore.ScalperTool where T : ScalperCore.ScalperTool
    {
        protected GroupToolBase(ScalperView scalper)
            : base(scalper)
        {
            this.Items = new List<T>();
        }

        public List<T> Items { get; }

        /// <summary>
        /// Members with Ids a and b give the Id a,b.
        /// </summary>
        public override string Id => string.Join(",", this.Items.Select(i => i.Id));

        public override double ValidPrice => this.Items.FirstOrDefault()?.ValidPrice ?? double.NaN;

        internal override Side? ToolSide
        {
            get
            {
                var sides = this.Items.Select(i => i.ToolSide).Distinct().ToList();
                // Null when the members differ in side or there are none.
                return sides.Count == 1 ? sides[0] : null;
            }
        }

        public override bool AllowDrag => this.Items.Count > 0 && this.Items.All(i => i.AllowDrag);

        public override bool AllowClose => this.Items.Count > 0 && this.Items.All(i => i.AllowClose);

        public override ScalperCore.ScalperTool Combine(ScalperCore.ScalperTool other)
        {
            if (other is GroupToolBase<T> group)
            {
                foreach (var groupItem in group.Items)
                    this.Combine(groupItem);
                return this;
            }

            // A T already present by Id is dropped silently, while a tool of another kind goes to
            // the base class's Combine.
            if (other is T item && this.Items.All(i => i.Id != item.Id || i.Id == string.Empty))
                this.Items.Add(item);
            else if (!(other is T))
                return base.Combine(other);

            return this;
        }

        public override bool Contains(ScalperCore.ScalperTool tool) => base.Contains(tool) || this.Items.Contains(tool as T);

        public override ScalperTools.ScalperTool Detach(ScalperTools.ScalperTool tool)
        {
            if (tool is T item && this.Items.Remove(item))
                return this.Items.Count == 0 ? null : this.Items.Count == 1 && this.AttachedTools.Count == 0 ? this.Items[0] : this;

            return base.Detach(tool);
        }

        public override bool IsHover
        {
            get => base.IsHover;
            set
            {
                base.IsHover = value;
                foreach (var item in this.Items)
                    item.IsHover = value;
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            foreach (var item in this.Items)
                item.OnThemeChanged();
        }
    }
}
