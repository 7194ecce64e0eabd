/*
 * Command to select plugins. It records the plugin that started the request and a screen point,
 * and the chosen plugins are handed to SelectedPluginsCallback as a list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandSelectPlugins : ApplicationCommand
    {
        private IPlugin initiator;
        public IPlugin Initiator
        {
            get { return initiator; }
            set { initiator = value; }
        }

        public Action<List<IPlugin>> SelectedPluginsCallback;

        /// <summary>
        /// System.Drawing.Point is a struct, so this is (0,0) when never set.
        /// </summary>
        private Point mousePosition;
        public Point MousePosition
        {
            get { return mousePosition; }
            set { mousePosition = value; }
        }

        public override ApplicationCommandType CommandType
        {
            get { return ApplicationCommandType.SelectPlugins; }
        }
    }
}
