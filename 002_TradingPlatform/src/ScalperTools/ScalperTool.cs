using System.Drawing;

namespace ScalperTools
{
    /// <summary>
    /// A marker in a cell of the ladder (an order, a position, their stop loss or take profit, or a
    /// group of them). Markers at one price are attached to one another; the cell asks them to
    /// paint themselves and to tell which of them is under the mouse.
    /// </summary>
    internal abstract class ScalperTool
    {
        protected ScalperTool(ScalperView context)
        {
            this.Context = context;
        }

        /// <summary>
        /// The ladder the marker is shown on.
        /// </summary>
        protected ScalperView Context { get; }

        public virtual bool IsHover { get; set; }

        public virtual bool AllowDrag => false;

        /// <summary>
        /// Paints the marker into the cell; the base paints nothing.
        /// </summary>
        public virtual void Paint(Graphics gr, Rectangle r, ToolDrawParams parameters)
        {
        }

        /// <summary>
        /// Joins another marker shown at the same price; returns the marker that stands for both.
        /// </summary>
        public virtual ScalperTool Attach(ScalperTool tool) => tool == null || tool == this ? this : tool;

        /// <summary>
        /// Takes a marker away; returns what remains, null when nothing does.
        /// </summary>
        public virtual ScalperTool Detach(ScalperTool tool) => tool == this ? null : this;

        /// <summary>
        /// Marker under the point of a cell of the width, or null.
        /// </summary>
        public virtual ScalperTool HitTest(Point point, int width) => this;

        /// <summary>
        /// Takes the mouse position; true when the marker wants to be redrawn.
        /// </summary>
        public virtual bool ProcessPoint(Point point) => false;

        public virtual ScalperTool GetToolAt(Point coords, Rectangle rect) => this;
    }
}
