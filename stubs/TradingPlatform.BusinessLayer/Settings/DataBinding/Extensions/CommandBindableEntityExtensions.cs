// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.DataBinding.Extensions
{
    public static class CommandBindableEntityExtensions
    {
        /// <summary>
        /// Runs the entity's command with the parameter when there is one and it can run now.
        /// Returns whether it ran.
        /// </summary>
        public static bool TryExecuteCommand(this ICommandBindableEntity entity, object parameter = null)
        {
            var command = entity?.Command;
            if (command == null || !command.CanExecute(parameter))
                return false;
            command.Execute(parameter);
            return true;
        }
    }
}
