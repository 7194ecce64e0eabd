// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TradingPlatform.BusinessLayer.DataBinding
{
    /// <summary>
    /// Base of bindable objects: a property set through SetValue raises PropertyChanged, so the
    /// bindings on it follow.
    /// </summary>
    public class BindableEntity : IBindableEntity, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores value in field. Returns false, and raises nothing, when it equals the value
        /// held; otherwise raises PropertyChanged for propertyName and for customPropertyName, the other
        /// name (its [Bindable] name) bindings may know the property by.
        /// </summary>
        protected bool SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null, string customPropertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            if (propertyName != null)
                this.OnPropertyChanged(propertyName);
            if (customPropertyName != null && customPropertyName != propertyName)
                this.OnPropertyChanged(customPropertyName);
            return true;
        }

        /// <summary>
        /// Forgets the handlers (a copy made by MemberwiseClone must not notify the original's).
        /// </summary>
        internal void DetachPropertyChangedHandlers() => this.PropertyChanged = null;

        protected void OnPropertyChanged(string propertyName) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
