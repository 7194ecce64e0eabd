/*
 * Converts one SelectItem to a ComboItem with localized text, or one ComboItem to a SelectItem
 * that keeps only its value. The direction is chosen by the value's runtime type, and valueType is
 * ignored.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.Converters
{
	public class SelectItemComboItemConverter : IBindingValueConverter
	{
		/// <inheritdoc />
		public bool TryConvert(object? value,
							   Type      valueType,
							   IBindableEntity? source,
							   out object? convertedValue)
		{
			convertedValue = null;

			if (value is SelectItem si)
			{
				convertedValue = new ComboItem(loc._(si.Text), si.Value);

				return true;
			}

			if (value is ComboItem ci)
			{
				convertedValue = new SelectItem(null, ci.Value);
				return true;
			}

			return false;
		}
	}
}
