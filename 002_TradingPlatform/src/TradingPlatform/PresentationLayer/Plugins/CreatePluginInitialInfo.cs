/*
 * Holds a plain set of values with no behaviour of its own: a string ID, a Rectangle of bounds, a
 * list of SettingItem objects, a PluginCreationType and a string-to-string dictionary. Each
 * property reads and writes its backing field directly, with no checks. A new instance starts with
 * Bounds equal to Rectangle.Empty, whose four values are all zero, and with ID, Settings and
 * GuidMaps null until a caller sets them.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class CreatePluginInitialInfo
    {
        #region Private Fields

        private string id;
        private Rectangle bounds = Rectangle.Empty;
        private IList<SettingItem> settings;
        private PluginCreationType pluginCreationType;
        private Dictionary<string, string> guidMaps;

        #endregion Private Fields

        #region Properties

        public string ID
        {
            get => id;
            set => id = value;
        }

        /// <summary>
        /// Gets or sets the bounds.
        /// </summary>
        public Rectangle Bounds
        {
            get => bounds;
            set => bounds = value;
        }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        public IList<SettingItem> Settings
        {
            get => settings;
            set => settings = value;
        }

        public PluginCreationType PluginCreationType
        {
            get => pluginCreationType;
            set => pluginCreationType = value;
        }

        public Dictionary<string, string> GuidMaps
        {
            get => guidMaps;
            set => guidMaps = value;
        }

        #endregion Properties
    }
}
