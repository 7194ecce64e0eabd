using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading;
using System.Windows.Forms;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Renderers;

namespace TradingPlatform.Start.Shell
{
    /// <summary>
    /// The WinForms factory of native windows, dialogs and dispatchers, and the platform-wide
    /// services behind them (context menus, sounds, screenshots). Create it on the UI thread.
    /// </summary>
    public sealed class WindowFactory : INativeWindowFactory, IMessageFilter
    {
        private readonly SynchronizationContext ui;
        private readonly ShellScreens screens = new ShellScreens();
        private readonly ClipboardManager clipboard = new ClipboardManager();
        private readonly List<ShellWindow> windows = new List<ShellWindow>();
        private long lastInputTime = DateTime.Now.Ticks;

        public WindowFactory()
        {
            if (SynchronizationContext.Current == null)
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            this.ui = SynchronizationContext.Current;
            System.Windows.Forms.Application.AddMessageFilter(this);
            System.Windows.Forms.Application.Idle += ReleaseDrawingLock;
        }

        public event Action SystemTimeChanged;

        public INativeScreens Screen => this.screens;

        public bool UseSoftwareRenderMode { get; set; } = true;

        public INativeDispatcher CreateNativeDispatcher() => new Dispatcher(this.ui);

        public IOpenFileDialogNative CreateNativeOpenFileDialog() => new OpenDialog();

        public ISaveFileDialogNative CreateNativeSaveFileDialog() => new SaveDialog();

        public INativeSystemParameters CreateSystemParameters() => new SystemParameters();

        public INativeWindow CreateNativeWindow(NativeWindowParameters windowParameters)
        {
            var window = new ShellWindow(windowParameters, this.screens, this.clipboard);
            this.windows.Add(window);
            window.FormClosed += (s, e) => this.windows.Remove(window);
            window.OnThemeChanged();
            return window;
        }

        public void SetParent(IPlugin win, IPlugin parent)
        {
            if (win.Window is Form form)
                form.Owner = parent?.Window as Form;
        }

        public void SetFullScreenMode(IPlugin win, bool fullscreen)
        {
            if (win.Window is Form form && form.TopLevel)
                form.WindowState = fullscreen ? FormWindowState.Maximized : FormWindowState.Normal;
            win.FullScreenMode = fullscreen;
        }

        public void SetPluginAsTaskBar(IPlugin plugin, PluginInTaskBarState state)
        {
        }

        public long GetLastInputTime() => Interlocked.Read(ref this.lastInputTime);

        /// <summary>
        /// A small dialog with the plugins to tick; closing it without OK selects none.
        /// </summary>
        public List<IPlugin> SelectPlugins(List<IPlugin> plugins, IPlugin initiator = null)
        {
            using var form = new Form { Text = initiator?.Name ?? string.Empty, Size = new Size(300, 320), StartPosition = FormStartPosition.CenterParent };
            var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            list.Items.AddRange(plugins.Select(p => (object)(p.PluginInfo?.Name ?? p.ID)).ToArray());
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            form.Controls.Add(list);
            form.Controls.Add(ok);
            form.AcceptButton = ok;
            return form.ShowDialog() == DialogResult.OK ? list.CheckedIndices.Cast<int>().Select(i => plugins[i]).ToList() : new List<IPlugin>();
        }

        public void DisplayContextMenu(NativeContextMenu menu)
        {
            NativeContextMenu.CheckExcessSeparator(menu.Items);
            var strip = new ContextMenuStrip();
            strip.Items.AddRange(MenuItems(menu.Items));
            strip.Closed += (s, e) =>
            {
                menu.OnClosedCallback?.Invoke();
                this.ui.Post(_ => strip.Dispose(), null);
            };
            strip.Show(menu.Position);
        }

        private static ToolStripItem[] MenuItems(List<NativeMenuItem> items)
        {
            if (items == null)
                return new ToolStripItem[0];
            return items.Where(i => i.Visible).Select(item =>
            {
                if (item is NativeMenuSeparator)
                    return (ToolStripItem)new ToolStripSeparator();
                var menuItem = new ToolStripMenuItem(item.Text) { Checked = item.Checked, Enabled = item.Enabled, ToolTipText = item.TooltipKey };
                List<NativeMenuItem> children = item.Items ?? item.ItemsInitizalizationFunc?.Invoke();
                if (children != null && children.Count > 0)
                    menuItem.DropDownItems.AddRange(MenuItems(children));
                else
                    menuItem.Click += (s, e) => item.ExecuteAction();
                return menuItem;
            }).ToArray();
        }

        public void DisplayComboBox(IList<ComboItem> comboItems, Point position, Size size, Action onPopupClosed = null)
        {
            var strip = new ContextMenuStrip { MinimumSize = size };
            foreach (ComboItem comboItem in comboItems)
            {
                var item = new ToolStripMenuItem(comboItem.Title) { Checked = comboItem.Selected, Enabled = comboItem.Enabled };
                item.Click += (s, e) => comboItem.Action?.Invoke();
                strip.Items.Add(item);
            }
            strip.Closed += (s, e) => onPopupClosed?.Invoke();
            strip.Show(position);
        }

        public string CreateRelativeShortcut(string folderForShortCut, string shortCutName, string shortCutTarget, string iconPath) =>
            throw new PlatformNotSupportedException();

        public void CreateShortcut(string targetPath, string shortCutPath, string iconPath, string arguments = "") =>
            throw new PlatformNotSupportedException();

        public string GetDeviceId() => Environment.MachineName;

        /// <summary>
        /// Plays a wave file; where no sound device answers, the sound is skipped. The file is read
        /// here: Mono's player reads it on a worker thread otherwise, where a missing file's fault is
        /// unhandled and ends the program.
        /// </summary>
        public void PlaySound(string filePath)
        {
            try
            {
                var player = new SoundPlayer(filePath);
                player.Load();
                player.Play();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"sound {filePath}: {ex.Message}");
            }
        }

        private Bitmap clipboardImage;

        /// <summary>
        /// The window's picture goes to the clipboard. Mono's clipboard hands no image to other
        /// programs (its X selection answers no image format), so on X the picture goes as PNG to
        /// xclip, which serves it until the clipboard changes; where xclip is missing, to Mono's
        /// clipboard, which reads the picture when it is asked for it, so it stays alive until the
        /// next screenshot takes its place.
        /// </summary>
        public void SaveScreentshotToClipboard(INativeWindow window)
        {
            if (!(window is Form form))
                return;
            var bitmap = new Bitmap(form.Width, form.Height);
            DrawWithControls(form, bitmap, Point.Empty);
            if (Environment.OSVersion.Platform == PlatformID.Unix && ToXClipboard(bitmap))
            {
                bitmap.Dispose();
                return;
            }
            Clipboard.SetImage(bitmap);
            this.clipboardImage?.Dispose();
            this.clipboardImage = bitmap;
        }

        /// <summary>
        /// Mono's DrawToBitmap paints the control alone, not the controls on it: they are drawn after
        /// it, each at its place, the back of the z-order first (.NET's draws them itself).
        /// </summary>
        private static void DrawWithControls(Control control, Bitmap bitmap, Point at)
        {
            control.DrawToBitmap(bitmap, new Rectangle(at, control.Size));
            if (Type.GetType("Mono.Runtime") == null)
                return;
            foreach (Control child in control.Controls.Cast<Control>().Reverse().Where(c => c.Visible))
                DrawWithControls(child, bitmap, new Point(at.X + child.Left, at.Y + child.Top));
        }

        private static bool ToXClipboard(Bitmap bitmap)
        {
            try
            {
                using (var png = new MemoryStream())
                using (Process xclip = Process.Start(new ProcessStartInfo("xclip", "-selection clipboard -t image/png -i") { UseShellExecute = false, RedirectStandardInput = true }))
                {
                    bitmap.Save(png, ImageFormat.Png);
                    png.WriteTo(xclip.StandardInput.BaseStream);
                    xclip.StandardInput.Close();
                    // xclip reads the picture, then leaves a process of its own to serve it.
                    xclip.WaitForExit(5000);
                    return xclip.HasExited && xclip.ExitCode == 0;
                }
            }
            catch (Exception ex) when (ex is Win32Exception || ex is IOException)
            {
                Console.Error.WriteLine($"screenshot: xclip: {ex.Message}");
                return false;
            }
        }

        public void OnThemeChanged()
        {
            foreach (ShellWindow window in this.windows.ToArray())
                window.OnThemeChanged();
        }

        /// <summary>
        /// WinForms draws its text (menus, tabs, tooltips) through the same libgdiplus as the renderers'
        /// frames, which must not lay out text on two threads at once (BufferedGraphic.DrawingLock):
        /// the UI thread holds the renderers' lock from its first message until its queue is empty.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (!Monitor.IsEntered(BufferedGraphic.DrawingLock))
                Monitor.Enter(BufferedGraphic.DrawingLock);
            // WM_KEYDOWN .. WM_KEYUP and the mouse button messages count as input.
            if ((m.Msg >= 0x0100 && m.Msg <= 0x0101) || (m.Msg >= 0x0201 && m.Msg <= 0x020A))
                Interlocked.Exchange(ref this.lastInputTime, DateTime.Now.Ticks);
            return false;
        }

        private static void ReleaseDrawingLock(object sender, EventArgs e)
        {
            if (Monitor.IsEntered(BufferedGraphic.DrawingLock))
                Monitor.Exit(BufferedGraphic.DrawingLock);
        }

        public void Dispose()
        {
            System.Windows.Forms.Application.RemoveMessageFilter(this);
            System.Windows.Forms.Application.Idle -= ReleaseDrawingLock;
            foreach (ShellWindow window in this.windows.ToArray())
                window.Dispose();
        }

        private sealed class Dispatcher : INativeDispatcher
        {
            private readonly SynchronizationContext context;

            public Dispatcher(SynchronizationContext context)
            {
                this.context = context;
            }

            public void Invoke(Action action) => this.InvokeAsync(() => { action(); return 0; });

            public TResult InvokeAsync<TResult>(Func<TResult> callback)
            {
                if (SynchronizationContext.Current == this.context)
                    return callback();
                TResult result = default;
                this.context.Send(_ => result = callback(), null);
                return result;
            }
        }

        private sealed class ShellScreens : INativeScreens
        {
            public NativeScreen PrimaryScreen => Convert(System.Windows.Forms.Screen.PrimaryScreen);

            public NativeScreen[] AllScreens => System.Windows.Forms.Screen.AllScreens.Select(Convert).ToArray();

            private static NativeScreen Convert(System.Windows.Forms.Screen screen) => new NativeScreen { Bounds = screen.Bounds, WorkingArea = screen.WorkingArea };
        }

        private sealed class ClipboardManager : IClipboardManager
        {
            public void SetTextToClipboard(string text) => Clipboard.SetText(text);
        }

        private sealed class SystemParameters : INativeSystemParameters
        {
            public bool SwapButtons => SystemInformation.MouseButtonsSwapped;
        }

        private sealed class OpenDialog : IOpenFileDialogNative
        {
            public string Show() => this.Show(null, null, null, null);

            /// <summary>
            /// A filter without its description and pattern (the sound action's is a blank hidden
            /// name, which the dialog refuses) shows every file.
            /// </summary>
            public string Show(string filter, List<string> extensions, string fileName, string initialDirectory)
            {
                using var dialog = new OpenFileDialog { Filter = filter?.Contains("|") == true ? filter : string.Empty, FileName = fileName ?? string.Empty, InitialDirectory = initialDirectory ?? string.Empty };
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        private sealed class SaveDialog : ISaveFileDialogNative
        {
            public string Show() => this.Show(null, null);

            public string Show(string filter, string FileName)
            {
                using var dialog = new SaveFileDialog { Filter = filter ?? string.Empty, FileName = FileName ?? string.Empty };
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }
    }
}
