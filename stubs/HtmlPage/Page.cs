// Stand-in for the browser that draws the platform's HTML views, a host renderer that can't be had here.
// This is the browser's window: it shows the page (PageModel) plainly, one row per element, and hands a
// user's edit, check, click and keys to the page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace HtmlPage
{
    /// <summary>
    /// Shows the page as rows, indented by depth: a label, a text box, a check box, or a button for
    /// an element that handles a click. Only the rows in and near the view are made as controls: a
    /// page of a few thousand elements would take seconds to make.
    /// </summary>
    public sealed class Page : Panel
    {
        private const int RowHeight = 26;
        private readonly object sync = new object();
        private readonly Dictionary<string, (Control row, ElementKind kind)> rows = new Dictionary<string, (Control, ElementKind)>();
        private List<PageElement> shown = new List<PageElement>();
        private Size contentSize;
        private bool dirty, syncing;
        private Form form;

        public Page()
        {
            this.AutoScroll = true;
            this.Dock = DockStyle.Fill;
            this.BackColor = SystemColors.Control;
            this.Model = new PageModel
            {
                ViewFocused = () => this.OnUi(() => this.ContainsFocus),
                InputFocused = () => this.OnUi(() => this.Controls.OfType<TextBox>().Any(t => t.Focused)),
                ScreenRectangle = id => this.OnUi(() => this.ScreenRectangleOf(id)),
                ContentSize = () => this.contentSize,
            };
            this.Model.Changed += this.MarkDirty;
        }

        public PageModel Model { get; }

        private T OnUi<T>(Func<T> read) => this.IsHandleCreated && this.InvokeRequired ? (T)this.Invoke(read) : read();

        /// <summary>
        /// The rectangle of the element's row, else of the nearest row inside it, else of the
        /// nearest row around it, else of the page.
        /// </summary>
        private Rectangle ScreenRectangleOf(string elementId)
        {
            int index = this.shown.FindIndex(e => e.Id == elementId);
            if (index >= 0)
            {
                int depth = this.shown[index].Depth;
                IEnumerable<PageElement> inside = this.shown.Skip(index).TakeWhile((e, i) => i == 0 || e.Depth > depth);
                IEnumerable<PageElement> around = this.shown.Take(index).Reverse().Where(e => e.Depth < depth);
                foreach (PageElement element in inside.Concat(around))
                    if (this.rows.TryGetValue(element.Id, out var row) && row.row.Visible)
                        return this.RectangleToScreen(row.row.Bounds);
            }
            return this.RectangleToScreen(this.ClientRectangle);
        }

        private void MarkDirty()
        {
            lock (this.sync)
            {
                if (this.dirty)
                    return;
                this.dirty = true;
            }
            if (this.IsHandleCreated && !this.IsDisposed)
                this.BeginInvoke(this.Sync);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.BeginInvoke(this.Sync);
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            this.MarkDirty();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            this.MarkDirty();
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            this.MarkDirty();
        }

        /// <summary>
        /// The window's keys go to the page while no text box has the focus.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (this.form != null)
            {
                this.form.KeyDown -= this.OnFormKeyDown;
                this.form.KeyUp -= this.OnFormKeyUp;
                this.form.Deactivate -= this.OnFormDeactivate;
            }
            this.form = this.FindForm();
            if (this.form != null)
            {
                this.form.KeyDown += this.OnFormKeyDown;
                this.form.KeyUp += this.OnFormKeyUp;
                this.form.Deactivate += this.OnFormDeactivate;
            }
        }

        private void OnFormKeyDown(object sender, KeyEventArgs e)
        {
            if (!(this.form.ActiveControl is TextBox))
                this.Model.Key(true, (int)e.KeyCode);
        }

        private void OnFormKeyUp(object sender, KeyEventArgs e)
        {
            if (!(this.form.ActiveControl is TextBox))
                this.Model.Key(false, (int)e.KeyCode);
        }

        private void OnFormDeactivate(object sender, EventArgs e) => this.Model.FocusLost();

        private void Sync()
        {
            lock (this.sync)
                this.dirty = false;
            List<PageElement> elements = this.Model.Elements;
            this.syncing = true;
            this.SuspendLayout();
            try
            {
                int y = 4, top = -this.AutoScrollPosition.Y - RowHeight * 8, bottom = top + this.ClientSize.Height + RowHeight * 16;
                foreach (PageElement element in elements)
                {
                    bool visible = element.Kind != ElementKind.None && element.Visible;
                    bool inView = visible && y + RowHeight >= top && y <= bottom;
                    this.rows.TryGetValue(element.Id, out var row);
                    if (row.row != null && (row.kind != element.Kind || (!inView && !row.row.ContainsFocus)))
                        row = this.Drop(element.Id);
                    if (row.row == null && inView)
                    {
                        row = (this.CreateRow(element.Id, element.Kind), element.Kind);
                        this.rows[element.Id] = row;
                        this.Controls.Add(row.row);
                    }
                    if (row.row != null)
                    {
                        Fill(row.row, element);
                        row.row.Visible = visible;
                        row.row.Location = new Point(4 + Math.Min(element.Depth, 12) * 6 + this.AutoScrollPosition.X, y + this.AutoScrollPosition.Y);
                    }
                    if (visible)
                        y += RowHeight;
                }
                foreach (string id in this.rows.Keys.Except(elements.Select(e => e.Id)).ToList())
                    this.Drop(id);
                this.shown = elements;
                this.AutoScrollMinSize = new Size(0, y + 4);
                this.contentSize = new Size(this.ClientSize.Width, y + 4);
                if (this.Model.FocusRequest != null && this.rows.TryGetValue(this.Model.FocusRequest, out var focused))
                    focused.row.Focus();
                this.Model.FocusRequest = null;
            }
            finally
            {
                this.ResumeLayout();
                this.syncing = false;
            }
        }

        private (Control, ElementKind) Drop(string id)
        {
            Control row = this.rows[id].row;
            this.rows.Remove(id);
            this.Controls.Remove(row);
            row.Dispose();
            return default;
        }

        private Control CreateRow(string id, ElementKind kind)
        {
            switch (kind)
            {
                case ElementKind.Check:
                    var check = new CheckBox { AutoSize = true, UseMnemonic = false };
                    check.CheckedChanged += (s, e) =>
                    {
                        if (!this.syncing)
                            this.Model.Check(id, check.Checked);
                    };
                    return check;
                case ElementKind.Edit:
                    var edit = new TextBox { Width = 220 };
                    void Commit()
                    {
                        if (!this.syncing && edit.Text != (edit.Tag as string ?? string.Empty))
                        {
                            edit.Tag = edit.Text;
                            this.Model.Edit(id, edit.Text);
                        }
                    }
                    edit.KeyDown += (s, e) =>
                    {
                        if (e.KeyCode == Keys.Enter)
                            Commit();
                    };
                    edit.Leave += (s, e) =>
                    {
                        Commit();
                        if (!this.syncing)
                            this.Model.Blur(id);
                    };
                    return edit;
                case ElementKind.Button:
                    var button = new Button { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, UseMnemonic = false };
                    button.Click += (s, e) =>
                    {
                        // A clicked element takes the keyboard, as in a browser (the hotkey editor
                        // reads the keys pressed after a click on a hotkey).
                        button.Focus();
                        this.Model.Click(id);
                    };
                    return button;
                default:
                    return new Label { AutoSize = true, UseMnemonic = false };
            }
        }

        private static void Fill(Control row, PageElement element)
        {
            row.Enabled = !element.Disabled;
            // A mistake is shown in red.
            row.ForeColor = element.Error ? Color.Red : SystemColors.ControlText;
            row.BackColor = element.Background.IsEmpty ? SystemColors.Control : Color.FromArgb(255, element.Background);
            switch (row)
            {
                case CheckBox check:
                    check.Checked = element.Checked == true;
                    check.Text = element.Text;
                    break;
                case TextBox edit:
                    if (!edit.Focused)
                        edit.Text = (string)(edit.Tag = element.Value ?? string.Empty);
                    break;
                case Button button:
                    // Else the element's name, where it is not hidden.
                    string caption = new[] { element.Text, element.Value, element.Tooltip, element.Id.Any(char.IsWhiteSpace) ? null : element.Id }
                        .FirstOrDefault(t => !string.IsNullOrWhiteSpace(t));
                    button.Text = caption ?? "...";
                    break;
                default:
                    row.Text = element.Text.Length > 0 ? element.Text : !string.IsNullOrEmpty(element.Value) ? element.Value : element.Background.IsEmpty ? string.Empty : "            ";
                    break;
            }
        }
    }
}
