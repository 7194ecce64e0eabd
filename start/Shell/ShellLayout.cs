/*
 * Computes a control's bounds inside its parent. The parent ShellWindow's grid supplies the cell,
 * and the margin, either fixed or relative to the cell, shrinks it. The size and alignments then
 * place the control inside what remains. Every setter calls Arrange at once, and ShellWindow calls
 * it again on each layout pass, so bounds follow both property changes and window resizes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.Start.Shell
{
    /// <summary>
    /// Places one control of a window: its grid cell, then its margin, alignments and size inside
    /// that cell; both alignments stretch until set otherwise.
    /// </summary>
    internal sealed class ShellLayout : BindableEntity, INativeLayout
    {
        private readonly Control owner;
        private NativeHorizontalAlignment horizontal = NativeHorizontalAlignment.Stretch;
        private NativeVerticalAlignment vertical = NativeVerticalAlignment.Stretch;
        private NativeThickness margin = new NativeThickness();
        private NativeThickness relative, fixedPart;
        /// <summary>
        /// NaN means no size was set, and the control fills the space left by the margin.
        /// </summary>
        private double width = double.NaN, height = double.NaN;
        /// <summary>
        /// The window's Cell treats spans below 1 as 1.
        /// </summary>
        private int row, column, rowSpan = 1, columnSpan = 1;

        public ShellLayout(Control owner)
        {
            this.owner = owner;
        }

        public NativeHorizontalAlignment HorizontalAlignment { get => this.horizontal; set => this.Set(ref this.horizontal, value); }

        public NativeVerticalAlignment VerticalAlignment { get => this.vertical; set => this.Set(ref this.vertical, value); }

        /// <summary>
        /// Null is replaced by a zero margin, so Arrange never reads a null margin.
        /// </summary>
        public NativeThickness Margin { get => this.margin; set => this.Set(ref this.margin, value ?? new NativeThickness()); }

        public double Width { get => this.width; set => this.Set(ref this.width, value); }

        public double Height { get => this.height; set => this.Set(ref this.height, value); }

        /// <summary>
        /// Passes straight through to the control and does not re-arrange.
        /// </summary>
        public bool Visible { get => this.owner.Visible; set => this.owner.Visible = value; }

        public int Row { get => this.row; set => this.Set(ref this.row, value); }

        public int Column { get => this.column; set => this.Set(ref this.column, value); }

        public int RowSpan { get => this.rowSpan; set => this.Set(ref this.rowSpan, value); }

        public int ColumnSpan { get => this.columnSpan; set => this.Set(ref this.columnSpan, value); }

        public NativeThickness MarginRelative => this.relative;

        public NativeThickness MarginNonClient => this.margin;

        /// <summary>
        /// Once a relative margin is set, Arrange ignores Margin and builds the margin from these
        /// values for each cell size.
        /// </summary>
        public void SetRelativeMarginType(NativeThickness value, INativeWindow parent, NativeThickness fixedValue = null)
        {
            this.relative = value;
            this.fixedPart = fixedValue;
            this.Arrange();
        }

        public void Arrange()
        {
            // A control with no parent has nothing to be placed in. It is placed again when a
            // ShellWindow parent lays out.
            Control parent = this.owner.Parent;
            if (parent == null)
                return;
            Rectangle cell = parent is ShellWindow window ? window.Cell(this.row, this.column, this.rowSpan, this.columnSpan) : parent.ClientRectangle;
            // Example: a relative Left of 0.1 in a cell 200 wide, plus a fixed Left of 5, gives a
            // left margin of 25.
            NativeThickness m = this.relative == null ? this.margin : new NativeThickness(
                this.relative.Left * cell.Width + (this.fixedPart?.Left ?? 0), this.relative.Top * cell.Height + (this.fixedPart?.Top ?? 0),
                this.relative.Right * cell.Width + (this.fixedPart?.Right ?? 0), this.relative.Bottom * cell.Height + (this.fixedPart?.Bottom ?? 0));
            int left = cell.X + (int)m.Left, top = cell.Y + (int)m.Top;
            // Margins wider than the cell leave zero space rather than a negative size.
            int spaceX = Math.Max(0, cell.Width - (int)(m.Left + m.Right)), spaceY = Math.Max(0, cell.Height - (int)(m.Top + m.Bottom));
            // A set width larger than the space is cut down to the space.
            int w = double.IsNaN(this.width) ? spaceX : Math.Min(spaceX, (int)this.width);
            int h = double.IsNaN(this.height) ? spaceY : Math.Min(spaceY, (int)this.height);
            // Offset puts the control at the start for Start, at the far end for End, and centred
            // otherwise. Example: 300 pixels of space and a width of 100 with Center give an
            // offset of 100. With Stretch and no width, there is no free space to offset.
            int x = left + Offset((int)this.horizontal, spaceX - w);
            int y = top + Offset((int)this.vertical, spaceY - h);
            this.owner.SetBounds(x, y, w, h);
        }

        /// <summary>
        /// Start (Left/Top), Center, End (Right/Bottom) and Stretch have the same order in both alignments.
        /// </summary>
        private static int Offset(int alignment, int free) => alignment == 2 ? free : alignment == 0 ? 0 : free / 2;

        /// <summary>
        /// Re-arranges even when the value did not change.
        /// </summary>
        private void Set<T>(ref T field, T value)
        {
            field = value;
            this.Arrange();
        }
    }
}
