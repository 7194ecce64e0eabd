using System.Drawing;
using System.Windows.Forms;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.Start
{
    /// <summary>
    /// Where a panel stands in the main window; Window: in a window of its own (the HTML views).
    /// </summary>
    internal enum PanelArea { Main, Side, Bottom, Window }

    /// <summary>
    /// The main window: three areas of tabs (the chart's, the ladder's, the tables') that hold the
    /// panels' own windows, and a status line for the notifications.
    /// </summary>
    internal sealed class MainWindow : Form
    {
        private readonly TabControl main = new TabControl { Dock = DockStyle.Fill };
        private readonly TabControl side = new TabControl { Dock = DockStyle.Fill };
        private readonly TabControl bottom = new TabControl { Dock = DockStyle.Fill };
        private readonly SplitContainer upper = new SplitContainer { Dock = DockStyle.Fill };
        private readonly SplitContainer lower = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };

        public MainWindow(string title)
        {
            this.Text = title;
            this.StartPosition = FormStartPosition.Manual;
            this.Bounds = Screen.PrimaryScreen.WorkingArea;
            this.upper.Panel1.Controls.Add(this.main);
            this.upper.Panel2.Controls.Add(this.side);
            this.lower.Panel1.Controls.Add(this.upper);
            this.lower.Panel2.Controls.Add(this.bottom);
            var statusStrip = new StatusStrip();
            statusStrip.Items.Add(this.status);
            this.Controls.Add(this.lower);
            this.Controls.Add(statusStrip);
            // Set once the split containers have their size from the window; before, the distances were cut to their default size.
            this.lower.SplitterDistance = this.lower.Height * 2 / 3;
            this.upper.SplitterDistance = this.upper.Width * 2 / 3;
        }

        public string Status
        {
            // An "&" is shown as it is, not taken as a mnemonic prefix.
            set => this.status.Text = value?.Replace("&", "&&");
        }

        /// <summary>
        /// Puts a panel's window into a new tab of its area.
        /// </summary>
        public void Dock(IPlugin plugin, PanelArea area)
        {
            var window = (Form)plugin.Window;
            if (area == PanelArea.Window)
            {
                window.StartPosition = window.Location == Point.Empty ? FormStartPosition.CenterParent : FormStartPosition.Manual;
                window.Show(this);
                return;
            }
            window.TopLevel = false;
            window.FormBorderStyle = FormBorderStyle.None;
            window.Dock = DockStyle.Fill;
            TabControl tabs = area == PanelArea.Main ? this.main : area == PanelArea.Side ? this.side : this.bottom;
            var page = new TabPage(window.Text);
            page.Controls.Add(window);
            tabs.TabPages.Add(page);
            window.TextChanged += (s, e) => page.Text = window.Text;
            window.FormClosed += (s, e) =>
            {
                // Another tab comes forward first: under Mono the tab that follows a removed selected tab stays hidden.
                if (tabs.SelectedTab == page && tabs.TabCount > 1)
                    tabs.SelectedIndex = tabs.SelectedIndex == 0 ? 1 : tabs.SelectedIndex - 1;
                tabs.TabPages.Remove(page);
            };
            plugin.Window.WindowStateChanged += () => this.Follow(plugin.Window.WindowState, area);
            window.Show();
        }

        /// <summary>
        /// A docked panel's caption buttons: maximized, its area fills the main window; normal, the
        /// areas come back; minimized, the main window minimizes.
        /// </summary>
        private void Follow(NativeWindowState state, PanelArea area)
        {
            if (state == NativeWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Minimized;
                return;
            }
            bool maximized = state == NativeWindowState.Maximized;
            this.lower.Panel1Collapsed = maximized && area == PanelArea.Bottom;
            this.lower.Panel2Collapsed = maximized && area != PanelArea.Bottom;
            this.upper.Panel1Collapsed = maximized && area == PanelArea.Side;
            this.upper.Panel2Collapsed = maximized && area == PanelArea.Main;
        }
    }
}
