/*
 * Command to open a plugin by name. It carries an optional marker, plugin parameters and initial
 * creation info. The resulting plugin is passed to CommandCallback. UseExisting and Owner are
 * extra inputs set by the caller, and every member is a plain get/set or public field with no
 * validation.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandOpenPlugin : ApplicationCommand
    {
        /// <summary>
        /// A constant key string exposed for callers; nothing in this class reads it.
        /// </summary>
        public const string ParameterKeyPosition = "ParameterKeyPosition";

        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        private string marker;
        public string Marker
        {
            get
            {
                return marker;
            }
            set
            {
                marker = value;
            }
        }
        private PluginParameters parameters;
        public PluginParameters Parameters
        {
            get
            {
                return parameters;
            }
            set
            {
                parameters = value;
            }
        }
        private CreatePluginInitialInfo createPluginInitialInfo;
        public CreatePluginInitialInfo CreatePluginInitialInfo
        {
            get
            {
                return createPluginInitialInfo;
            }
            set
            {
                createPluginInitialInfo = value;
            }
        }

        /// <summary>
        /// Receives the plugin once the command is handled; as a public field it stays null unless
        /// the caller sets it.
        /// </summary>
        public Action<IPlugin> CommandCallback;
        private bool useExisting;
        public bool UseExisting
        {
            get { return useExisting; }
            set { useExisting = value; }
        }

        private IPlugin owner;
        public IPlugin Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        public override ApplicationCommandType CommandType
        {
            get { return ApplicationCommandType.OpenPlugin; }
        }
    }
}
