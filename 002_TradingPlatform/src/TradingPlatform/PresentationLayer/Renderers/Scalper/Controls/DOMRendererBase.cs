using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.Internals;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// A column of the DOM ladder. The control lays the columns out side by side; each column spans
    /// the ladder's rows (one row of Tick_HeightPixel per item of the model, top to bottom) and
    /// draws one cell per row. Its right edge can be dragged to resize it.
    /// </summary>
    internal abstract class DOMRendererBase : ScalperRendererBase
    {
        /// <summary>
        /// Half-width in pixels of the grab zone around the right edge.
        /// </summary>
        private const int ResizeZone = 3;

        /// <summary>
        /// Room left around a cell's text when the column is fitted to its content.
        /// </summary>
        private const int ContentPadding = 6;

        protected readonly ScalperGeneralSettings generalSettings;
        protected readonly Level2ModelBase model;

        private bool resizing;
        private int resizeStartX;
        private int resizeStartWidth;

        /// <summary>
        /// Widest text drawn in the last pass, padding included.
        /// </summary>
        protected int contentWidth;

        protected StringFormat contentFormat;
        private NativeAlignment contentAligment;

        protected readonly ColorResource textColor = new ColorResource();

        protected DOMRendererBase(ScalperGeneralSettings generalSettings, Level2ModelBase model)
        {
            this.generalSettings = generalSettings;
            this.model = model;
            this.HeaderText = string.Empty;
            this.ContentAligment = NativeAlignment.Center;
        }

        /// <summary>
        /// Position of the column from the left; the control sorts its columns by it.
        /// </summary>
        public int ColumnNumber { get; set; }

        /// <summary>
        /// Share of the control's width when columns are auto-sized, otherwise the width in pixels.
        /// </summary>
        public double WidthRatio { get; set; }

        /// <summary>
        /// Raised with the width the user dragged the column to (or its content width on a fit).
        /// </summary>
        public event Action<DOMRendererBase, int> WidthRatioChanged;

        internal IPointToScreen PointToScreenConverter { get; set; }

        internal IAutoSizeColumns SupportAutoSizeColumns { get; set; }

        /// <summary>
        /// Set while the column is replaced by its split or combined counterpart; such a column is
        /// not offered in the columns menu.
        /// </summary>
        public bool Hidden { get; set; }

        public string HeaderText { get; protected set; }

        public NativeAlignment ContentAligment
        {
            get => this.contentAligment;
            set
            {
                this.contentAligment = value;
                this.contentFormat = new StringFormat
                {
                    Alignment = value == NativeAlignment.Center ? StringAlignment.Center : value == NativeAlignment.Left ? StringAlignment.Near : StringAlignment.Far,
                    LineAlignment = StringAlignment.Center,
                    Trimming = StringTrimming.EllipsisCharacter,
                    FormatFlags = StringFormatFlags.NoWrap
                };
            }
        }

        /// <summary>
        /// Text shown for the column in the totals bar; empty when the column has no total.
        /// </summary>
        public virtual string TotalText => string.Empty;

        public virtual double TotalValue => double.NaN;

        protected Font Font => this.generalSettings.MainTextFont;

        protected Symbol CurrentSymbol => this.model?.Symbol;

        /// <summary>
        /// Resizes the column to the widest text of its last draw.
        /// </summary>
        public void FitWidth()
        {
            if (this.contentWidth > 0)
                this.RequestWidth(this.contentWidth);
        }

        /// <summary>
        /// Asks the control to give the column the width.
        /// </summary>
        internal void RequestWidth(int width) => this.WidthRatioChanged?.Invoke(this, width);

        public override void Draw(Graphics gr)
        {
            if (!this.Visible || this.model == null)
                return;

            base.Draw(gr);

            this.contentWidth = 0;
            var items = this.model.Items;
            for (int i = 0; i < items.Count; i++)
                this.DrawCell(gr, i, items[i], this.GetRowRectangle(i));
        }

        /// <summary>
        /// Draws the cell of one price row.
        /// </summary>
        protected virtual void DrawCell(Graphics gr, int index, ScalperDataItemBase item, Rectangle cell)
        {
        }

        protected Rectangle GetRowRectangle(int index) => new Rectangle(this.Rectangle.X, this.Rectangle.Y + index * this.model.Tick_HeightPixel, this.Rectangle.Width, this.model.Tick_HeightPixel);

        /// <summary>
        /// Index of the row under the point, or -1 when the point is outside the column's rows. A caller
        /// that then reads the row holds the model's lock around both, under which the ladder's thread
        /// swaps in each build and clears the rows it replaces.
        /// </summary>
        protected int GetRowIndex(Point point)
        {
            if (this.model == null || !this.Visible || !this.Rectangle.Contains(point) || this.model.Tick_HeightPixel <= 0)
                return -1;

            int index = (point.Y - this.Rectangle.Y) / this.model.Tick_HeightPixel;
            return index >= 0 && index < this.model.Items.Count ? index : -1;
        }

        protected double GetPrice(Point point)
        {
            lock (this.model.ObjectSynchronizer)
            {
                int index = this.GetRowIndex(point);
                return index < 0 ? double.NaN : this.model.Items[index].Price;
            }
        }

        protected void DrawText(Graphics gr, string text, Brush brush, Rectangle cell)
        {
            if (string.IsNullOrEmpty(text))
                return;

            gr.DrawString(text, this.Font, brush, cell, this.contentFormat);
            this.contentWidth = Math.Max(this.contentWidth, (int)Math.Ceiling(gr.MeasureString(text, this.Font).Width) + ContentPadding);
        }

        protected string FormatQuantity(double quantity)
        {
            if (double.IsNaN(quantity) || quantity == 0)
                return string.Empty;

            var provider = this.generalSettings.FormattedValueProvider;
            return provider != null ? provider.FormatQuantity(quantity, this.CurrentSymbol, DisplayQuantityInLots) : quantity.ToString();
        }

        /// <summary>
        /// Whether the user may drag the column's right edge.
        /// </summary>
        protected virtual bool CanResize => true;

        protected bool IsOverResizeZone(int x) => this.CanResize && this.Visible && Math.Abs(this.Rectangle.Right - x) <= ResizeZone;

        public override bool ProcessMouseDown(ScalperMouseNativeEventArgs e)
        {
            if (e.Button != TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Left || !this.IsOverResizeZone(e.X) || e.Y < this.Rectangle.Top || e.Y > this.Rectangle.Bottom)
                return base.ProcessMouseDown(e);

            this.resizing = true;
            this.resizeStartX = e.X;
            this.resizeStartWidth = this.Rectangle.Width;
            e.NeedMouseCapture = true;
            return true;
        }

        public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e)
        {
            if (!this.resizing)
                return base.ProcessMouseMove(e);

            this.RequestWidth(this.resizeStartWidth + e.X - this.resizeStartX);
            return true;
        }

        public override bool ProcessMouseUp(ScalperMouseNativeEventArgs e)
        {
            if (!this.resizing)
                return base.ProcessMouseUp(e);

            this.resizing = false;
            return true;
        }

        /// <summary>
        /// The wheel over the column scrolls the rows by TicksToScroll per notch, as the scalper
        /// columns do; not while auto-centering holds the view.
        /// </summary>
        public override bool ProcessMouseWheel(ScalperMouseNativeEventArgs e)
        {
            if (this.model == null || !this.Visible || !this.Rectangle.Contains(e.Location))
                return base.ProcessMouseWheel(e);

            if (this.model is DOMDataModelBase dom && dom.AutoCenteringMode == AutoCenteringMode.AutoCentering)
                return false;

            int ticks = Math.Abs(e.Delta / 120) * this.generalSettings.TicksToScroll;
            if (e.Delta != 0)
                this.Scroll(e.Delta < 0, ticks);
            return true;
        }

        /// <summary>
        /// Up and Down move the rows by one.
        /// </summary>
        public override bool ProcessKeyDown(NativeKeyEventArgs e)
        {
            if (this.model == null || (e.Key != NativeKey.Up && e.Key != NativeKey.Down))
                return base.ProcessKeyDown(e);

            this.Scroll(e.Key == NativeKey.Down, 1);
            return true;
        }

        /// <summary>
        /// Shows the rows below (down) or above: on the price ladder ScrollUp lowers the top price,
        /// in the market depth list ScrollDown takes the top a level deeper.
        /// </summary>
        private void Scroll(bool down, int count)
        {
            if (down == (this.model is DOMDataModelBase))
                this.model.ScrollUp(count);
            else
                this.model.ScrollDown(count);
        }

        public override NativeCursors GetCursor(Point location)
        {
            if (this.resizing || (this.IsOverResizeZone(location.X) && location.Y >= this.Rectangle.Top && location.Y <= this.Rectangle.Bottom))
                return NativeCursors.VSplit;

            return base.GetCursor(location);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.textColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
        }

        public override void Dispose()
        {
            this.textColor.Dispose();
            base.Dispose();
        }
    }
}
