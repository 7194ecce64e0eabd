// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace TradingPlatform.BusinessLayer.DataBinding
{
    /// <summary>
    /// Keeps a property of a target equal to a property of a source, both ways: a change notice
    /// from either side copies the value over, through the converter when one is set. A property
    /// is found by its name or by its [Bindable] name.
    /// </summary>
    public class Binding : IDisposable
    {
        private readonly IBindableEntity source;
        private readonly IBindableEntity target;
        private readonly string sourceName;
        private readonly string targetName;
        private readonly PropertyInfo sourceProperty;
        private readonly PropertyInfo targetProperty;
        private IBindingValueConverter converter;
        private Func<object, bool> predicate;
        private bool copying;

        public Binding(IBindableEntity source, string sourceProperty, IBindableEntity target, string targetProperty)
        {
            this.source = source;
            this.target = target;
            this.sourceProperty = Find(source, sourceProperty);
            this.targetProperty = Find(target, targetProperty);
            this.sourceName = sourceProperty;
            this.targetName = targetProperty;
            if (source is INotifyPropertyChanged s)
                s.PropertyChanged += this.Source_PropertyChanged;
            if (target is INotifyPropertyChanged t)
                t.PropertyChanged += this.Target_PropertyChanged;
        }

        public Binding WithConvertor(IBindingValueConverter converter)
        {
            this.converter = converter;
            return this;
        }

        /// <summary>
        /// Copies a value only when the predicate, given the entity the value comes from, agrees.
        /// </summary>
        public Binding WithPredicate(Func<object, bool> predicate)
        {
            this.predicate = predicate;
            return this;
        }

        /// <summary>
        /// Copies the source's value to the target now.
        /// </summary>
        public Binding ApplyValue()
        {
            this.Copy(this.source, this.sourceProperty, this.target, this.targetProperty);
            return this;
        }

        public void Dispose()
        {
            if (this.source is INotifyPropertyChanged s)
                s.PropertyChanged -= this.Source_PropertyChanged;
            if (this.target is INotifyPropertyChanged t)
                t.PropertyChanged -= this.Target_PropertyChanged;
        }

        private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Names(this.sourceProperty, this.sourceName, e.PropertyName))
                this.Copy(this.source, this.sourceProperty, this.target, this.targetProperty);
        }

        private void Target_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!Names(this.targetProperty, this.targetName, e.PropertyName))
                return;
            if (this.Copy(this.target, this.targetProperty, this.source, this.sourceProperty) && this.source is SettingItem item)
                item.WasChangedManually = true;
        }

        private bool Copy(IBindableEntity from, PropertyInfo fromProperty, IBindableEntity to, PropertyInfo toProperty)
        {
            if (this.copying || fromProperty == null || toProperty == null || !fromProperty.CanRead || !toProperty.CanWrite)
                return false;
            if (this.predicate != null && !this.predicate(from))
                return false;
            object value = fromProperty.GetValue(from);
            if (this.converter != null)
            {
                if (!this.converter.TryConvert(value, toProperty.PropertyType, from, out value))
                    return false;
            }
            else if (!TryChangeType(value, toProperty.PropertyType, out value))
                return false;
            this.copying = true;
            try
            {
                toProperty.SetValue(to, value);
            }
            finally
            {
                this.copying = false;
            }
            return true;
        }

        private static bool TryChangeType(object value, Type type, out object result)
        {
            result = value;
            if (value == null)
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            if (type.IsInstanceOfType(value))
                return true;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying) && !underlying.IsEnum)
            {
                try
                {
                    result = Convert.ChangeType(value, underlying, System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                {
                }
            }
            if (underlying == typeof(string))
            {
                result = value.ToString();
                return true;
            }
            return false;
        }

        private static bool Names(PropertyInfo property, string name, string changed) =>
            changed == null || changed == name || (property != null && (changed == property.Name || changed == property.GetCustomAttribute<BindableAttribute>()?.Name));

        private static PropertyInfo Find(IBindableEntity entity, string name)
        {
            if (entity == null || name == null)
                return null;
            var properties = entity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            return properties.FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0)
                ?? properties.FirstOrDefault(p => p.GetCustomAttribute<BindableAttribute>()?.Name == name)
                ?? properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0);
        }
    }
}
