/*
 * Builds absolute paths for the program's folders and files, and provides helpers that create
 * folders and copy directory trees. Each path property runs Path.Combine again on every read and
 * caches nothing. Every path is rooted either at Const.EXECUTING_FOLDER or at that folder's
 * parent, and some properties build on another one, such as PathSettingsFolder, PathDefaultsFolder
 * or PathLogsFolder, so changing a base property moves every path built on it. No property touches
 * the disk; callers create folders with CheckFolder or CheckFilePath, and CopyFolder uses
 * CheckFolder for each destination level.
 */
using System;
using System.IO;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class FilesHelper
    {
        #region Private Fields

        /// <summary>
        /// Only SETTINGS_FILE_NAME, PLUGINS_FOLDER_NAME, DEFAULT_WORKSPACE_NAME, UPDATES_FILE_NAME
        /// and DOC are public. Const values are compiled into any assembly that references them, so
        /// changing a public one means rebuilding those assemblies.
        /// </summary>
        private const string DEFAULTS_FOLDER_NAME = "Defaults";
        private const string SETTINGS_FOLDER_NAME = "Settings";
        private const string EXPORTED_HISTORY_FOLDER_NAME = "Exported history";
        public const string SETTINGS_FILE_NAME = "settings.xml";
        private const string SYNTHETICS_FILE_NAME = "synthetics.xml";
        private const string SYMBOLS_MAPS_FILE_NAME = "symbolsMaps.xml";
        private const string CUSTOM_SESSIONS_FILE_NAME = "customSessions.xml";
        private const string WORKSPACES_FOLDER_NAME = "Workspaces";
        private const string TEMPLATES_FOLDER_NAME = "Templates";
        private const string HISTORICAL_SYMBOLS_FOLDER_NAME = "Historical symbols";
        private const string SYMBOLS_LISTS_FOLDER_NAME = "Symbols lists";
        private const string SOUNDS_FOLDER_NAME = "Sounds";

        private const string SYSTEM_FOLDER_NAME = "System";

        public const string PLUGINS_FOLDER_NAME = "plug-ins";
        private const string VENDORS_FOLDER_NAME = "Vendors";
        private const string THEMES_FOLDER_NAME = "Themes";

        private const string DEFAULT_THEME_NAME = "Default";
        private const string CSS_FOLDER_NAME = "css";
        private const string FONTS_FOLDER_NAME = "fonts";
        private const string CORE_CSS_FILE_NAME = "core.css";
        private const string ICON_FILE_NAME = "icon.ico";
        private const string EXPORT_TABLE_CSS_FILE_NAME = "exportTable.css";
        // Font files
        private const string ICONS_FONT_FILE_NAME = "icomoon.ttf";
        private const string UBUNTU_R_FONT_FILE_NAME = "Ubuntu-R.ttf";
        private const string UBUNTU_B_FONT_FILE_NAME = "Ubuntu-B.ttf";
        private const string LATO_MEDIUM_FONT_FILE_NAME = "Lato-Medium.ttf";
        private const string UBUNTU_M_FONT_FILE_NAME = "Ubuntu-M.ttf";
        private const string NO_DATA_FONT_FILE_NAME = "nodataFont.ttf";

        private const string IMAGES_FOLDER_NAME = "images";
        private const string CONTEXT_MENU_FOLDER_NAME = "contextmenu";

        private const string LOGS_FOLDER_NAME = "Logs";
        private const string EXPORTERS_FOLDER_NAME = "Exporters";
        private const string LOG4NET_FOLDER_NAME = "Log4Net";

        private const string CHART_FOLDER_NAME = "Chart";
        private const string DRAWING_FOLDER_NAME = "Drawing";

        private const string HTML_FOLDER_NAME = "HTML";

        private const string UPDATES_FOLDER_NAME = "Updates";

        private const string BACKUPS_FOLDER_NAME = "Backups";
        public const string DEFAULT_WORKSPACE_NAME = "Default.xml";
        public const string UPDATES_FILE_NAME = "version.xml";
        public const string DOC = "DOC";

        private const string DRAWINGS_FOLDER_NAME = "Drawings";
        private const string INDICATORS_FOLDER_NAME = "Indicators";
        private const string RTD_FOLDER_NAME = "RTD";

        #endregion Private Fields

        #region Properties

        /// <summary>
        /// Rooted at the parent of the executing folder, so it needs that folder to have a parent:
        /// Directory.GetParent returns null for a root path, and reading FullName would then throw
        /// a NullReferenceException. Example: with the executing folder D:\Platform\bin, the base
        /// is D:\Platform, followed here by three segments.
        /// </summary>
        public static string PathBackupSettingsFolder
        {
            get
            {
                return Path.Combine(Directory.GetParent(Const.EXECUTING_FOLDER).FullName, j.ll.겱겘(), j.ll.겱걟(), j.ll.겱걘());
            }
        }

        /// <summary>
        /// Rooted directly at the executing folder, whereas PathSettingsFolder is rooted at its
        /// parent; the other PathDefaults properties below build on this one.
        /// </summary>
        public static string PathDefaultsFolder
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겞());
            }
        }

        public static string SystemFolder
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겡());
            }
        }

        /// <summary>
        /// Uses the same last call as PathSettingsFile; the two differ only in their base,
        /// PathDefaultsFolder here and PathSettingsFolder there.
        /// </summary>
        public static string PathDefaultsSettingsFile
        {
            get
            {
                return Path.Combine(PathDefaultsFolder, j.ll.겱걸());
            }
        }

        public static string HistoryExportDefaultFolderPath
        {
            get
            {
                return Path.Combine(Directory.GetParent(Const.EXECUTING_FOLDER).FullName, j.ll.겱겘(), j.ll.겱걜());
            }
        }

        /// <summary>
        /// Base for PathSettingsFile, PathWorkspacesFolder, PathTemplatesFolder and the user
        /// plugin, drawing and indicator folders, so a change here moves all of them. Example:
        /// executing folder D:\Platform\bin gives D:\Platform plus two segments.
        /// </summary>
        public static string PathSettingsFolder
        {
            get
            {
                return Path.Combine(Directory.GetParent(Const.EXECUTING_FOLDER).FullName, j.ll.겱겘(), j.ll.겱걘());
            }
        }

        /// <summary>
        /// PathLog4NetLogs adds one more segment under this folder.
        /// </summary>
        public static string PathLogsFolder
        {
            get
            {
                return Path.Combine(Directory.GetParent(Const.EXECUTING_FOLDER).FullName, j.ll.겱겘(), j.ll.겱걊());
            }
        }

        public static string PathToExporters
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱결());
            }
        }

        public static string PathLog4NetLogs
        {
            get
            {
                return Path.Combine(PathLogsFolder, j.ll.겱겔());
            }
        }

        /// <summary>
        /// Only a path string: neither the file nor its folder has to exist, so code that writes
        /// here can call CheckFilePath first.
        /// </summary>
        public static string PathSettingsFile
        {
            get
            {
                return Path.Combine(PathSettingsFolder, j.ll.겱걸());
            }
        }

        public static string PathSyntheticFile
        {
            get
            {
                return Path.Combine(PathSettingsFolder, j.ll.겱걏());
            }
        }

        public static string PathSymbolsMapsFile
        {
            get
            {
                return Path.Combine(PathSettingsFolder, j.ll.겱겆());
            }
        }

        public static string PathCustomSessionsFile
        {
            get
            {
                return Path.Combine(PathSettingsFolder, j.ll.겱겻());
            }
        }

        /// <summary>
        /// Same last call as PathCustomSessionsFile, but based on PathDefaultsFolder instead of
        /// PathSettingsFolder.
        /// </summary>
        public static string PathDefaultSessionsFile
        {
            get
            {
                return Path.Combine(PathDefaultsFolder, j.ll.겱겻());
            }
        }

        public static string PathHistoricalSymbolsFolderFolder
        {
            get
            {
                return Path.Combine(PathSettingsFolder, j.ll.겱걝());
            }
        }

        public static string PathSymbolListsFolder
        {
            get
            {
                return Path.Combine(PathSettingsFolder, j.ll.겱걃());
            }
        }

        public static string PathWorkspacesFolder
        {
            get
            {
                return Path.Combine(PathSettingsFolder, j.ll.겱겜());
            }
        }

        public static string PathTemplatesFolder
        {
            get
            {
                return Path.Combine(PathSettingsFolder, j.ll.걼걦());
            }
        }

        public static string PathDefaultsTemplatesFolder
        {
            get
            {
                return Path.Combine(PathDefaultsFolder, j.ll.걼걦());
            }
        }

        public static string PathDefaultsWorkspacesFolder
        {
            get
            {
                return Path.Combine(PathDefaultsFolder, j.ll.겱겜());
            }
        }

        public static string PathDefaultsSymbolsListsFolder
        {
            get
            {
                return Path.Combine(PathDefaultsFolder, j.ll.겱걃());
            }
        }

        /// <summary>
        /// Built on PathDefaultsWorkspacesFolder, so unlike PathWorkspacesFolder it is rooted at
        /// the executing folder and not at its parent.
        /// </summary>
        public static string PathDefaultWorkspaceFile
        {
            get
            {
                return Path.Combine(PathDefaultsWorkspacesFolder, j.ll.겱겪());
            }
        }

        public static string PluginsFolder
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겯());
            }
        }

        public static string VendorsFolder
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겐());
            }
        }

        public static string SoundsFolder
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겙());
            }
        }

        /// <summary>
        /// The defaults and user variants of the plugin, drawing and indicator folders pass the
        /// same segment calls and differ only in their base: PathDefaultsFolder for the first,
        /// PathSettingsFolder for the second.
        /// </summary>
        public static string PathDefaultsPluginSettingsFolder
        {
            get
            {
                return Path.Combine(PathDefaultsFolder, j.ll.겱겯());
            }
        }

        public static string PathUserDefaultPluginSettingsFolder
        {
            get
            {
                return Path.Combine(PathSettingsFolder, j.ll.겱겯());
            }
        }

        public static string PathDefaultsDrawingSettingsFolder
        {
            get
            {
                return Path.Combine(PathDefaultsFolder, j.ll.겱겞(), j.ll.겱거());
            }
        }

        public static string PathUserDefaultDrawingSettingsFolder
        {
            get
            {
                return Path.Combine(PathSettingsFolder, j.ll.겱겞(), j.ll.겱거());
            }
        }

        public static string PathDefaultsIndicatorSettingsFolder
        {
            get
            {
                return Path.Combine(PathDefaultsFolder, j.ll.겱겞(), j.ll.겱걞());
            }
        }

        public static string PathUserDefaultIndicatorSettingsFolder
        {
            get
            {
                return Path.Combine(PathSettingsFolder, j.ll.겱겞(), j.ll.겱걞());
            }
        }

        public static string PathThemesFolder
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣());
            }
        }

        /// <summary>
        /// The theme file properties from here on repeat the executing folder and
        /// PathThemesFolder's segment call instead of building on that property, so changing
        /// PathThemesFolder alone does not move them.
        /// </summary>
        public static string CoreCssFile
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣(), j.ll.걼검(), j.ll.걼(), j.ll.겱걄());
            }
        }

        public static string ExportTableCssFile
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣(), j.ll.걼검(), j.ll.걼(), j.ll.겱걨());
            }
        }

        /// <summary>
        /// The font properties share their first three segment calls; ChartIconsFontFile and
        /// ToolDrawingsFontFile insert one more folder before the same last call used here.
        /// </summary>
        public static string IconsFontFile
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣(), j.ll.걼검(), j.ll.겱겒(), j.ll.걩겅());
            }
        }

        public static string DefaultIconFile
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣(), j.ll.걼검(), j.ll.걩걼(), j.ll.걩걤());
            }
        }

        public static string UbuntuRFontFile
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣(), j.ll.걼검(), j.ll.겱겒(), j.ll.걩겱());
            }
        }

        public static string UbuntuBFontFile
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣(), j.ll.걼검(), j.ll.겱겒(), j.ll.걩걩());
            }
        }

        public static string LatoMediumFontFile
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣(), j.ll.걼검(), j.ll.겱겒(), j.ll.걩걺());
            }
        }

        public static string UbuntuMFontFile
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣(), j.ll.걼검(), j.ll.겱겒(), j.ll.걩겹());
            }
        }

        public static string NoDataFontFile
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣(), j.ll.걼검(), j.ll.겱겒(), j.ll.걩걉());
            }
        }

        public static string ContextMenuIcons
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣(), j.ll.걼검(), j.ll.걩걼(), j.ll.걩겇());
            }
        }

        public static string ChartIconsFontFile
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣(), j.ll.걼검(), j.ll.겱겒(), j.ll.걩건(), j.ll.걩겅());
            }
        }

        public static string ToolDrawingsFontFile
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.겱겣(), j.ll.걼검(), j.ll.겱겒(), j.ll.걩겛(), j.ll.걩겅());
            }
        }

        /// <summary>
        /// Parent-rooted like PathSettingsFolder, so it has the same need for the executing folder
        /// to have a parent.
        /// </summary>
        public static string PathUpdatesFolder
        {
            get
            {
                return Path.Combine(Directory.GetParent(Const.EXECUTING_FOLDER).FullName, j.ll.겱겘(), j.ll.걩겕());
            }
        }

        /// <summary>
        /// Rooted at the executing folder through two segment calls that no other property here
        /// uses.
        /// </summary>
        public static string PathToRTDFolder
        {
            get
            {
                return Path.Combine(Const.EXECUTING_FOLDER, j.ll.걩걳(), j.ll.걩겋());
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Null or empty input is ignored. Directory.CreateDirectory also creates any missing
        /// parent folders. If the path names an existing file, Exists is false, so CreateDirectory
        /// runs and throws an IOException that this method does not catch.
        /// </summary>
        public static void CheckFolder(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
                return;

            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);
        }

        /// <summary>
        /// Creates the folder that will hold a file, not the file itself. Example: D:\Data\x\a.xml
        /// gives D:\Data\x. A bare name such as a.xml yields an empty directory name, and a root
        /// path yields null; in both cases CheckFolder does nothing.
        /// </summary>
        public static void CheckFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            filePath = Path.GetDirectoryName(filePath);
            CheckFolder(filePath);
        }

        /// <summary>
        /// Copies the files of source into destination and, when recursive is true, copies each
        /// subfolder into a same-named folder by calling itself with the same predicates. Both
        /// predicates apply at every level, and a rejected subfolder is skipped together with
        /// everything under it. A null predicate accepts everything. Empty arguments or a missing
        /// source return without doing anything.
        /// </summary>
        public static void CopyFolder(string source, string destination, Predicate<DirectoryInfo> dirPredicate = null,
            Predicate<FileInfo> filePredicate = null, bool recursive = true)
        {
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(destination))
                return;

            try
            {
                DirectoryInfo dir = new DirectoryInfo(source);
                if (!dir.Exists)
                    return;

                // Listed before destination is created, so a destination that sits directly inside
                // source is not in this list and is not copied into itself at this level.
                DirectoryInfo[] dirs = dir.GetDirectories();

                // Created even when no file or subfolder passes the predicates, so filtering can
                // leave empty folders.
                CheckFolder(destination);

                foreach (FileInfo file in dir.GetFiles())
                {
                    if (filePredicate == null || filePredicate(file))
                    {
                        string tempPath = Path.Combine(destination, file.Name);
                        // Overwrite is false, so an existing target throws an IOException. That
                        // jumps to the catch below and ends the remaining files and subfolders of
                        // this level only. Each recursive call has its own catch, so a failure
                        // inside a subfolder is logged there and this loop goes on to the next
                        // subfolder.
                        file.CopyTo(tempPath, false);
                    }
                }

                if (recursive)
                {
                    // Example: source S holds a.txt and sub\b.txt. With destination D this gives
                    // D\a.txt and then, through the call below, D\sub\b.txt; with recursive false
                    // only D\a.txt is copied.
                    foreach (DirectoryInfo subdir in dirs)
                    {
                        if (dirPredicate == null || dirPredicate(subdir))
                        {
                            string tempPath = Path.Combine(destination, subdir.Name);
                            CopyFolder(subdir.FullName, tempPath, dirPredicate, filePredicate, recursive);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The method then returns normally, keeping whatever was copied before the
                // failure.
                Core.Instance.Loggers.Log(e);
            }
        }

        #endregion Methods
    }
}
