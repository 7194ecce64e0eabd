/*
 * Lists the commands the host is asked to run through an ApplicationCommand. The members have no
 * explicit values, so each one's number is its place in the list, and inserting a member shifts
 * every later number.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Tells the host which command an ApplicationCommand carries.
    /// </summary>
    public enum ApplicationCommandType
    {
        /// <summary>
        /// This is 0 as the first member, so it is also the default value of any unassigned
        /// ApplicationCommandType.
        /// </summary>
        ActivatePlugin,
        ApplySymbolLinking,
        BackupSettings,
        CloseControlCenter,
        CorrectPosition,
        CreateWorkspace,
        ExitApplication,
        Export,
        GetAllowedTemplates,
        GetExporters,
        GetPluginByID,
        GetPlugins,
        GetSettingsFromTemplate,
        GetTemplates,
        LockApplication,
        LockWorkspace,
        MakeScreenshot,
        OpenFile,
        OpenPlugin,
        PlaySound,
        RecoverSettings,
        RemoveWorkspace,
        RenameWorkspace,
        SaveFile,
        SaveTemplate,
        SelectPlugins,
        SetFullScreenMode,
        SetLastSelectedAccount,
        SetParent,
        SetWorkspace,
        SymbolLinkingOut,
        ToggleTradingStatus,
    }
}
