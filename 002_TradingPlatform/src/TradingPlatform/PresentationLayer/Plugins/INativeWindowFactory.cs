/*
 * Factory contract for the native layer. It creates dispatchers, open and save file dialogs,
 * system parameters and windows built from NativeWindowParameters. It also manages the parent,
 * full-screen and taskbar state of plugins. It shows context menus and combo boxes, creates
 * shortcuts, and reports the last input time and a device id. Through its base interfaces it plays
 * sounds, takes screenshots and reacts to theme changes, and it is disposable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface INativeWindowFactory : IPlaySound, IDisposable, IThemeChanged, IMakeScreenshot
    {
        INativeDispatcher CreateNativeDispatcher();

        IOpenFileDialogNative CreateNativeOpenFileDialog();

        ISaveFileDialogNative CreateNativeSaveFileDialog();

        INativeSystemParameters CreateSystemParameters();

        INativeWindow CreateNativeWindow(NativeWindowParameters windowParameters);

        void SetParent(IPlugin win, IPlugin parent);

        void SetFullScreenMode(IPlugin win, bool fullscreen);

        void SetPluginAsTaskBar(IPlugin plugin, PluginInTaskBarState state);

        INativeScreens Screen { get; }

        long GetLastInputTime();

        List<IPlugin> SelectPlugins(List<IPlugin> plugins, IPlugin initiator = null);

        void DisplayContextMenu(NativeContextMenu menu);

        void DisplayComboBox(IList<ComboItem> comboItems, Point position, Size size, Action onPopupClosed = null);

        string CreateRelativeShortcut(string folderForShortCut, string shortCutName, string shortCutTarget,
            string iconPath);

        void CreateShortcut(string targetPath, string shortCutPath, string iconPath, string arguments = "");

        string GetDeviceId();

        event Action SystemTimeChanged;
        bool UseSoftwareRenderMode { get; set; }
    }
}
