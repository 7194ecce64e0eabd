using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Scalper;

namespace ScalperTools
{
    /// <summary>
    /// The trading markers of the ladder.
    /// </summary>
    internal static class ScalperCore
    {
        /// <summary>
        /// A marker that can be dragged to another price; the drop is handled in FinishDrag.
        /// </summary>
        internal interface IDraggableTool
        {
            void FinishDrag();
        }

        /// <summary>
        /// Marker of a trading object: it stands at its valid price, can be dragged (the price it
        /// is dragged over is CurrentDraggedPrice), closed, and combined with the other markers at
        /// its price. Its text is made of TextComponents.
        /// </summary>
        internal abstract class ScalperTool : ScalperTools.ScalperTool
        {
            private const int TextPadding = 2;

            private readonly ColorResource buyBackColor = new ColorResource();
            private readonly ColorResource sellBackColor = new ColorResource();
            private readonly ColorResource neutralBackColor = new ColorResource();
            private readonly ColorResource hoverBorderColor = new ColorResource();
            private readonly ColorResource textColor = new ColorResource();
            private readonly StringFormat format = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };

            protected ScalperTool(ScalperView scalper)
                : base(scalper)
            {
                this.CurrentDraggedPrice = double.NaN;
                this.ParentDraggedPrice = double.NaN;
                this.LinkedTools = new List<ScalperTool>();
                this.ParentTools = new List<ScalperTool>();
                this.AttachedTools = new List<ScalperTool>();
            }

            /// <summary>
            /// The ladder the marker is shown on.
            /// </summary>
            protected ScalperView Scalper => this.Context;

            public virtual string Id => string.Empty;

            /// <summary>
            /// Price the marker stands at while it is not dragged.
            /// </summary>
            public virtual double ValidPrice => double.NaN;

            public virtual double CurrentDraggedPrice { get; set; }

            /// <summary>
            /// Price the marker's parent is dragged over; the marker moves with it.
            /// </summary>
            public double ParentDraggedPrice { get; set; }

            /// <summary>
            /// A stand-in shown on this ladder for a marker that lives on the linked ladder.
            /// </summary>
            public bool Fake { get; set; }

            /// <summary>
            /// A change was sent and its answer is awaited; the marker can't be dragged meanwhile.
            /// </summary>
            public bool PendingModify { get; set; }

            /// <summary>
            /// Markers that move along when this one is dragged (its stop loss and take profit).
            /// </summary>
            public List<ScalperTool> LinkedTools { get; }

            /// <summary>
            /// Markers this one belongs to.
            /// </summary>
            public List<ScalperTool> ParentTools { get; }

            /// <summary>
            /// Markers attached to this one in its cell.
            /// </summary>
            public List<ScalperTool> AttachedTools { get; }

            public virtual bool AllowClose => false;

            internal virtual Side? ToolSide => null;

            protected virtual IEnumerable<TextComponent> ToolInfoText => Enumerable.Empty<TextComponent>();

            /// <summary>
            /// Joins the marker with another one at the same price.
            /// </summary>
            public virtual ScalperTool Combine(ScalperTool other)
            {
                if (other == null || other == this)
                    return this;

                if (!this.AttachedTools.Contains(other))
                    this.AttachedTools.Add(other);
                return this;
            }

            public virtual bool Contains(ScalperTool tool) => tool == this || this.AttachedTools.Contains(tool);

            public override ScalperTools.ScalperTool Attach(ScalperTools.ScalperTool tool) => tool is ScalperTool other ? this.Combine(other) : base.Attach(tool);

            public override ScalperTools.ScalperTool Detach(ScalperTools.ScalperTool tool)
            {
                if (tool == this)
                    return this.AttachedTools.FirstOrDefault();

                this.AttachedTools.Remove(tool as ScalperTool);
                return this;
            }

            public virtual void Close()
            {
            }

            public virtual void ShowDetails()
            {
            }

            /// <summary>
            /// Cancels what the marker stands for.
            /// </summary>
            public virtual void Cancel() => this.Close();

            /// <summary>
            /// Puts the marker back at its valid price after a drag was abandoned.
            /// </summary>
            public virtual void Restore()
            {
                this.CurrentDraggedPrice = double.NaN;
                this.PendingModify = false;
            }

            public override bool ProcessPoint(Point point) => false;

            public override void Paint(Graphics gr, Rectangle r, ToolDrawParams parameters)
            {
                base.Paint(gr, r, parameters);

                var back = this.ToolSide == Side.Buy ? this.buyBackColor : this.ToolSide == Side.Sell ? this.sellBackColor : this.neutralBackColor;
                gr.FillRectangle(back.Brush, r);
                if (this.IsHover)
                    gr.DrawRectangle(this.hoverBorderColor.Pen, r.X, r.Y, r.Width - 1, r.Height - 1);

                // Pieces are dropped, lowest priority first, until the rest fits the cell.
                var font = SystemFonts.DefaultFont;
                var pieces = this.ToolInfoText.Where(t => !string.IsNullOrEmpty(t.Text)).OrderBy(t => t.PositionIndex).ToList();
                while (pieces.Count > 1 && gr.MeasureString(string.Join(" ", pieces.Select(p => p.Text)), font).Width > r.Width - 2 * TextPadding)
                    pieces.Remove(pieces.OrderBy(p => p.ShowPriority).First());

                float x = r.X + TextPadding;
                foreach (var piece in pieces)
                {
                    var size = gr.MeasureString(piece.Text, font);
                    gr.DrawString(piece.Text, font, piece.TextBrush ?? this.textColor.Brush, new RectangleF(x, r.Y, r.Right - x, r.Height), this.format);
                    x += size.Width;
                }
            }

            public virtual void OnThemeChanged()
            {
                var theme = ThemeManager.Instance.CurrentTheme;
                this.buyBackColor.Color = theme.BuyColor;
                this.sellBackColor.Color = theme.SellColor;
                this.neutralBackColor.Color = theme.SecondaryBackColor;
                this.hoverBorderColor.Color = theme.AccentColor;
                this.textColor.Color = theme.ActiveTextColor;
            }
        }

        /// <summary>
        /// Orders and positions standing at one price.
        /// </summary>
        internal class MixedGroupTool : ScalperToolGroups.GroupToolBase<ScalperTool>
        {
            public MixedGroupTool(ScalperView scalper)
                : base(scalper)
            {
            }

            public override void Close()
            {
                foreach (var item in this.Items.ToList())
                    item.Close();
            }
        }
    }
}
