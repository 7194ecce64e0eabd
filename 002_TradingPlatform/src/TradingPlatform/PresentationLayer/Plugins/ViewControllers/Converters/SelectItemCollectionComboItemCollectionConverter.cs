/*
 * Converts whole collections between SelectItem and ComboItem for data binding, choosing the
 * direction from the interfaces the target type implements. SelectItem text is localized on the
 * way to ComboItem, while ComboItem titles come back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.Converters
{
	public class SelectItemCollectionComboItemCollectionConverter : IBindingValueConverter
	{
		/// <inheritdoc />
		public bool TryConvert(object? value,
							   Type      valueType,
							   IBindableEntity? source,
							   out object? convertedValue)
		{
			convertedValue = null;

			// A target such as List<SelectItem> matches because it implements
			// ICollection<SelectItem>.
			if (valueType.GetInterfaces()!.Any(a => a.IsGenericType && a == typeof(ICollection<SelectItem>)))
			{
				if (value is ICollection<SelectItem> collection)
				{
					convertedValue = collection.Select(a => new ComboItem(loc._(a.Text), a.Value)).ToList();
				}
				else
				{
					// A null or mismatched value still succeeds, yielding an empty list.
					convertedValue = Array.Empty<ComboItem>().ToList();
				}

				return true;
			}

			if (valueType.GetInterfaces()!.Any(a => a.IsGenericType && a == typeof(ICollection<ComboItem>)))
			{
				if (value is ICollection<ComboItem> collection)
				{
					convertedValue = collection.Select(a => new SelectItem(a.Title, a.Value)).ToList();
				}
				else
				{
					convertedValue = Array.Empty<SelectItem>().ToList();
				}

				return true;
			}
			// Neither collection type matched, so the conversion reports false.
			return false;
		}
	}
}
