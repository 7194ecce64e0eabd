namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Provides extended methods for <see cref="PluginParameters"/>.
    /// </summary>
    public static class PluginParametersExtensions
	{
		/// <summary>
		/// Tries to get the parameter value and if there is not such value, returns the default value.
		/// </summary>
		/// <param name="parameters">Plugin parameters.</param>
		/// <param name="name">Name of the parameter value.</param>
		/// <param name="defaultValue">Default value if we did not find requested parameter.</param>
		/// <returns>Parameter value or default value.</returns>
		public static TValue GetValue<TValue>(this PluginParameters parameters, string name, TValue defaultValue = default)
		{
			// A null parameter set yields the default instead of throwing.
			if (parameters is null)
            {
				return defaultValue;
			}

			if (parameters.TryGetValue(name, out TValue value))
			{
				return value;
			}
			else
			{
				return defaultValue;
			}
		}
	}
}
