/*
 * Turns a string into a ComboItem that uses it as both title and value, and a ComboItem back into
 * its raw Value; anything else fails.
 */
using System;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.Converters
{
	public class StringComboItemConverter : IBindingValueConverter
	{
		/// <inheritdoc />
		public bool TryConvert(object? value,
							   Type      valueType,
							   IBindableEntity? source,
							   out object? convertedValue)
		{
			convertedValue = null;

			if (value is string sv)
			{
				convertedValue = new ComboItem(sv, sv);
				return true;
			}

			if (value is ComboItem ci)
			{
				convertedValue = ci.Value;
				return true;
			}

			return false;
		}
	}
}
