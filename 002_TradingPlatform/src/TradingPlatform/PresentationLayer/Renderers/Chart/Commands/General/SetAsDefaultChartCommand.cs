using j;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents command designed to set entity as default
    /// </summary>
    public class SetAsDefaultChartCommand : IChartCommand
    {
        private ISetAsDefault entity;

        /// <summary>
        /// Initializes an instance of the <see cref="SetAsDefaultChartCommand"/> class.
        /// </summary>
        /// <param name="entity">Object for define as default</param>
        public SetAsDefaultChartCommand(ISetAsDefault entity)
        {
            // Visible is always true. Enabled reflects whether an entity was supplied.
            this.entity = entity;
        }

        /// <summary>
        /// Gets whether default command menu item is visible or not.
        /// </summary>
        public bool Visible => true;

        /// <summary>
        /// Gets whether default command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.entity != null;

        /// <summary>
        /// Gets the title of the command desired to be displayed.
        /// </summary>
        public string VisualName => ll.건겒();

        /// <summary>
        /// Executes the set as default command.
        /// </summary>
        public void Execute()
        {
            // No null check here. This relies on Enabled having been honoured.
            this.entity.SetAsDefault();
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="SetAsDefaultChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, Enabled reports false.
            this.entity = null;
        }
    }
}
