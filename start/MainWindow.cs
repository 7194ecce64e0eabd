using System.Drawing;
using System.Windows.Forms;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.Start
{
    /// <summary>
    /// Where a panel stands in the main window.
    /// </summary>
    internal enum PanelArea { Main, Side, Bottom }

    /// <summary>
    /// The main window: three areas of tabs (the chart's, the ladder's, the tables') that hold the
    /// panels' own windows, and a status line for the notifications.
    /// </summary>
    internal sealed class MainWindow : Form
    {
        private readonly TabControl main = new TabControl { Dock = DockStyle.Fill };
        private readonly TabControl side = new TabControl { Dock = DockStyle.Fill };
        private readonly TabControl bottom = new TabControl { Dock = DockStyle.Fill };
        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };

        public MainWindow(string title)
        {
            this.Text = title;
            this.StartPosition = FormStartPosition.Manual;
            this.Bounds = Screen.PrimaryScreen.WorkingArea;
            var upper = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = this.Width * 2 / 3 };
            upper.Panel1.Controls.Add(this.main);
            upper.Panel2.Controls.Add(this.side);
            var lower = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = this.Height * 2 / 3 };
            lower.Panel1.Controls.Add(upper);
            lower.Panel2.Controls.Add(this.bottom);
            var statusStrip = new StatusStrip();
            statusStrip.Items.Add(this.status);
            this.Controls.Add(lower);
            this.Controls.Add(statusStrip);
        }

        public string Status
        {
            set => this.status.Text = value;
        }

        /// <summary>
        /// Puts a panel's window into a new tab of its area.
        /// </summary>
        public void Dock(IPlugin plugin, PanelArea area)
        {
            var window = (Form)plugin.Window;
            window.TopLevel = false;
            window.FormBorderStyle = FormBorderStyle.None;
            window.Dock = DockStyle.Fill;
            TabControl tabs = area == PanelArea.Main ? this.main : area == PanelArea.Side ? this.side : this.bottom;
            var page = new TabPage(window.Text);
            page.Controls.Add(window);
            tabs.TabPages.Add(page);
            window.TextChanged += (s, e) => page.Text = window.Text;
            window.FormClosed += (s, e) => tabs.TabPages.Remove(page);
            window.Show();
        }
    }
}
