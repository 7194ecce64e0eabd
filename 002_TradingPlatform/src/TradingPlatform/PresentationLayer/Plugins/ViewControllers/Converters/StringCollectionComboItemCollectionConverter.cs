/*
 * Converts between string sequences and ComboItem lists: each string becomes both title and value,
 * and each ComboItem is reduced to its value's text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.Converters
{
	public class StringCollectionComboItemCollectionConverter : IBindingValueConverter
	{
		/// <inheritdoc />
		public bool TryConvert(object? value,
							   Type      valueType,
							   IBindableEntity? source,
							   out object? convertedValue)
		{
			convertedValue = null;

			// Requires exact type equality, so a target typed List<string> falls through to false.
			if (valueType == typeof(IEnumerable<string>))
			{
				if (value is IEnumerable<string> collection)
				{
					convertedValue = collection.Select(a => new ComboItem(a, a)).ToList();
				}
				else
				{
					// A null or mismatched value still succeeds, here with an empty array rather
					// than a list.
					convertedValue = Array.Empty<ComboItem>();
				}

				return true;
			}

			if (valueType == typeof(IEnumerable<ComboItem>))
			{
				if (value is IEnumerable<ComboItem> collection)
				{
					convertedValue = collection.Select(a => a.Value.ToString()).ToList();
				}
				else
				{
					convertedValue = Array.Empty<string>();
				}

				return true;
			}

			return false;
		}
	}
}
