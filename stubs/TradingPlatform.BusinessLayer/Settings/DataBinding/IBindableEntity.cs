// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.DataBinding
{
    /// <summary>
    /// An object whose properties a Binding reads and writes; one that also implements
    /// INotifyPropertyChanged is followed as it changes.
    /// </summary>
    public interface IBindableEntity
    {
    }
}
