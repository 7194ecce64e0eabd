namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection
{
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// A hotkey that opens a plugin.
    /// </summary>
    public class OpenPluginCustomHotkeyInformation : CustomHotkeyInformation
    {
        public OpenPluginCustomHotkeyInformation(CustomHotkeysType hotkeyType) : base(hotkeyType)
        {
        }

        public IPluginInfoBase SelectedPlugin { get; set; }

        public override bool HasSettings => true;

        public override bool HasErrors => SelectedPlugin == null;

        /// <summary>
        /// The plugins that the host lets the user open, as it reports them.
        /// </summary>
        public List<IPluginInfoBase> GetAvailablePlugins()
        {
            var plugins = new List<IPluginInfoBase>();
            Application.Instance?.SendCommand(new ApplicationCommandGetPlugins
            {
                CommandCallback = infos => plugins.AddRange(infos ?? new IPluginInfoBase[0])
            });
            return plugins.OrderBy(plugin => plugin).ToList();
        }
    }
}
