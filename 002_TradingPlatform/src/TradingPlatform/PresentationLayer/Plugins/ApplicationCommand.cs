/*
 * Base for commands sent to the application. Each subclass reports a CommandType, so a handler can
 * tell commands apart without type checks. The save-template command carries the panels to save
 * and a proposed name.
 */
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public abstract class ApplicationCommand
    {
        protected ApplicationCommand()
        {
        }

        /// <summary>
        /// Each subclass returns one constant value here.
        /// </summary>
        public abstract ApplicationCommandType CommandType { get; }
    }

    public class ApplicationCommandSaveTemplate : ApplicationCommand
    {
        private List<IPlugin> panels;
        public List<IPlugin> Panels
        {
            get
            {
                return panels;
            }
            set
            {
                panels = value;
            }
        }

        private string proposedName;
        public string ProposedName
        {
            get
            {
                return proposedName;
            }
            set
            {
                proposedName = value;
            }
        }

        public override ApplicationCommandType CommandType
        {
            get
            {
                return ApplicationCommandType.SaveTemplate;
            }
        }
    }
}
