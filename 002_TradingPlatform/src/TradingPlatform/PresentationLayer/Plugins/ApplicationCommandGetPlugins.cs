/*
 * Query command that returns plugin info entries as an array through CommandCallback.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandGetPlugins : ApplicationCommand
    {
        /// <summary>
        /// Defaults to true; a caller has to set it to false to widen the request.
        /// </summary>
        private bool manualCreationOnly = true;
        public bool ManualCreationOnly
        {
            get { return manualCreationOnly;}
            set { manualCreationOnly = value;}
        }

        public Action<IPluginInfoBase[]> CommandCallback;

        public override ApplicationCommandType CommandType
        {
            get { return ApplicationCommandType.GetPlugins; }
        }
    }
}
