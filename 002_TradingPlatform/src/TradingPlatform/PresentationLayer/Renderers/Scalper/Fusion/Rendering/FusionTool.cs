using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Rendering
{
    /// <summary>
    /// A marker of the fusion ladder (an order, a position, a stop loss or take profit, or a group
    /// of them) drawn in the bounds it is given. Markers at one place are merged into a group and
    /// detached from it again; the ladder asks them which marker is under the mouse.
    /// </summary>
    internal abstract class FusionTool
    {
        protected FusionTool(FusionSettings settings)
        {
            this.Settings = settings ?? new FusionSettings();
            this.CurrentDraggedPrice = double.NaN;
            this.TextFormat = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
            this.TextFont = SystemFonts.DefaultFont;
            this.SymbolFont = SystemFonts.DefaultFont;
        }

        protected FusionSettings Settings { get; }

        public virtual string Id => string.Empty;

        internal virtual Side? ToolSide => null;

        public bool IsHover { get; set; }

        /// <summary>
        /// A change was sent and its answer is awaited.
        /// </summary>
        public bool PendingModify { get; set; }

        public double CurrentDraggedPrice { get; set; }

        /// <summary>
        /// Mouse position over the marker; empty when the mouse is elsewhere.
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Bounds the marker was last drawn in.
        /// </summary>
        public Rectangle Bounds { get; private set; }

        public Font TextFont { get; set; }

        /// <summary>
        /// Font of the marker's symbols (such as the close cross).
        /// </summary>
        protected Font SymbolFont { get; set; }

        protected StringFormat TextFormat { get; set; }

        protected Brush ForeBrush { get; set; }

        protected Brush FillBrush { get; set; }

        protected Brush HoverBrush { get; set; }

        protected virtual void UpdateBounds(Rectangle bounds) => this.Bounds = bounds;

        public virtual void Draw(Graphics graphics, Rectangle bounds, FusionDrawContext context) => this.UpdateBounds(bounds);

        /// <summary>
        /// Marker under the point of the bounds, or null.
        /// </summary>
        public virtual FusionTool HitTest(Point point, Rectangle bounds) => this.IsHit(point, bounds) ? this : null;

        public virtual bool IsHit(Point point, Rectangle bounds) => bounds.Contains(point);

        /// <summary>
        /// Marker of a group's header under the point, or null.
        /// </summary>
        public virtual FusionTool HitTestHeader(Point point, int height) => null;

        /// <summary>
        /// Joins a marker drawn at the same place; returns the marker that stands for both.
        /// </summary>
        public virtual FusionTool Merge(FusionTool tool)
        {
            if (tool == null || tool == this || (!string.IsNullOrEmpty(this.Id) && tool.Id == this.Id))
                return this;

            var group = new Trading.FusionToolGroup(this.Settings);
            group.Add(this);
            group.Add(tool);
            return group;
        }

        /// <summary>
        /// Takes a marker away; returns what remains, null when nothing does.
        /// </summary>
        public virtual FusionTool Detach(FusionTool tool) => tool == this ? null : this;

        public virtual void OnThemeChanged()
        {
            var theme = ThemeManager.Instance.CurrentTheme;
            var colors = this.ToolSide == Side.Buy ? this.Settings.BuyColors : this.ToolSide == Side.Sell ? this.Settings.SellColors : this.Settings.DefaultColors;
            this.ForeBrush = new SolidBrush(colors != null && !colors.ForeColor.IsEmpty ? colors.ForeColor : theme.ActiveTextColor);
            this.FillBrush = new SolidBrush(colors?.BackColor ?? theme.SecondaryBackColor);
            this.HoverBrush = new SolidBrush(theme.AccentHoverColor);
        }
    }
}
