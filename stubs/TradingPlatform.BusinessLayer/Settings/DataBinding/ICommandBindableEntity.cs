// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Windows.Input;

namespace TradingPlatform.BusinessLayer.DataBinding
{
    /// <summary>
    /// A bindable object that carries a command to run.
    /// </summary>
    public interface ICommandBindableEntity : IBindableEntity
    {
        ICommand Command { get; set; }
    }
}
