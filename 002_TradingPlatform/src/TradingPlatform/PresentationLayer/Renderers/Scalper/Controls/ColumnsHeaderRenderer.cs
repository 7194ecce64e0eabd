/*
 * Draws the ladder's header row and handles mouse input on it. Each visible non-separator column
 * gets a centred caption, trimmed with an ellipsis, and a right border line. A left drag on a
 * column splitter resizes that column through three fields: mouse down sets them, mouse move reads
 * them, and mouse up clears them, so the three events must come in that order. A context menu
 * toggles column visibility and then calls every registered layout handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Header of the market depth ladder: the caption of every visible column. Dragging the line
    /// between two captions resizes the column on its left; the context menu shows or hides
    /// columns.
    /// </summary>
    internal class ColumnsHeaderRenderer : ScalperRendererBase
    {
        private readonly ScalperGeneralSettings generalSettings;
        private readonly List<Action> layoutChangedHandlers = new List<Action>();
        private readonly ColorResource textColor = new ColorResource();
        private readonly ColorResource borderColor = new ColorResource();
        private readonly StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };

        /// <summary>
        /// Column being resized. It is non-null only between a mouse down on a splitter and the
        /// next mouse up, and while it is set, move and up events are handled here instead of in
        /// the base.
        /// </summary>
        private ColumnRenderer resizedColumn;
        private int resizeStartX;
        private int resizeStartWidth;

        public ColumnsHeaderRenderer(ScalperGeneralSettings generalSettings)
        {
            this.generalSettings = generalSettings;
            this.Columns = new List<ColumnRenderer>();
        }

        public List<ColumnRenderer> Columns { get; set; }

        public bool AllowSetColumnsVisibility { get; set; }

        /// <summary>
        /// The handler is called when columns were shown or hidden from the header's menu.
        /// </summary>
        public void AddLayoutChangedHandler(Action handler)
        {
            if (handler != null)
                this.layoutChangedHandlers.Add(handler);
        }

        public override void Draw(Graphics gr)
        {
            if (!this.Visible)
                return;

            base.Draw(gr);
            foreach (var column in this.Columns)
            {
                if (!column.Visible || column.IsSeparator)
                    continue;

                // The cell takes its horizontal extent from the column and its vertical extent
                // from the header, so each caption sits above its own column.
                var cell = new Rectangle(column.Rectangle.X, this.Rectangle.Y, column.Rectangle.Width, this.Rectangle.Height);
                gr.DrawString(column.HeaderText, this.generalSettings.MainTextFont, this.textColor.Brush, cell, this.format);
                gr.DrawLine(this.borderColor.Pen, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom);
            }
            // A single line along the header's bottom edge separates it from the rows.
            gr.DrawLine(this.borderColor.Pen, this.Rectangle.Left, this.Rectangle.Bottom - 1, this.Rectangle.Right, this.Rectangle.Bottom - 1);
        }

        public override bool ProcessMouseDown(ScalperMouseNativeEventArgs e)
        {
            if (e.Button != NativeMouseButtons.Left || !this.Rectangle.Contains(e.Location))
                return base.ProcessMouseDown(e);

            // The first column in list order whose splitter is under the X position is taken. If
            // none is, the click goes to the base.
            this.resizedColumn = this.Columns.FirstOrDefault(c => c.IsOverSplitter(e.X));
            if (this.resizedColumn == null)
                return base.ProcessMouseDown(e);

            this.resizeStartX = e.X;
            this.resizeStartWidth = this.resizedColumn.Rectangle.Width;
            // Mouse capture is requested so that the drag keeps getting events.
            e.NeedMouseCapture = true;
            return true;
        }

        public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e)
        {
            if (this.resizedColumn == null)
                return base.ProcessMouseMove(e);

            // The requested width is the start width plus the horizontal travel since mouse down.
            // Example: 80 pixels at X 200 dragged to X 230 requests 110. Dragging left requests
            // less, passed on as it is.
            this.resizedColumn.RequestWidth(this.resizeStartWidth + e.X - this.resizeStartX);
            return true;
        }

        public override bool ProcessMouseUp(ScalperMouseNativeEventArgs e)
        {
            if (this.resizedColumn == null)
                return base.ProcessMouseUp(e);

            // Clearing the column ends the drag, so later moves go back to the base.
            this.resizedColumn = null;
            return true;
        }

        public override IEnumerable<NativeMenuItem> GetMenuItems(NativeMouseEventArgs e)
        {
            if (!this.AllowSetColumnsVisibility || !this.Rectangle.Contains(e.X, e.Y))
                return base.GetMenuItems(e);

            // Separators never appear in the menu. A column with empty header text is listed under
            // its Name.
            return this.Columns.Where(c => !c.IsSeparator).Select(column => new NativeMenuItem
            {
                Text = string.IsNullOrEmpty(column.HeaderText) ? column.Name : column.HeaderText,
                Checked = column.Visible,
                Action = item =>
                {
                    // Hiding the last visible non-separator column is refused, so at least one
                    // column always stays. In that case the click changes nothing and no handler
                    // is called.
                    if (column.Visible && this.Columns.Count(c => c.Visible && !c.IsSeparator) == 1)
                        return;
                    column.Visible = !column.Visible;
                    // ToArray copies the list, so a handler that registers another handler does
                    // not disturb the loop.
                    foreach (var handler in this.layoutChangedHandlers.ToArray())
                        handler();
                }
            }).ToList();
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            var theme = ThemeManager.Instance.CurrentTheme;
            this.BackColor = theme.SecondaryBackColor;
            this.textColor.Color = theme.SecondaryTextColor;
            this.borderColor.Color = theme.PrimaryBorderColor;
        }

        public override void Dispose()
        {
            // The colour resources are released before the base is disposed.
            this.textColor.Dispose();
            this.borderColor.Dispose();
            base.Dispose();
        }
    }
}
