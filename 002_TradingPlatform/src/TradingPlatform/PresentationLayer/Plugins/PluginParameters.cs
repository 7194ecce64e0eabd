namespace TradingPlatform.PresentationLayer.Plugins
{
    using System.Collections.Generic;
    /// <summary>
    /// Named arguments that go with a plugin or a command: built as
    /// new PluginParameters(name, value).Add(name, value)..., read with TryGetValue or GetValue.
    /// </summary>
    public class PluginParameters : Dictionary<string, object>
    {
        public PluginParameters()
        {
        }

        public PluginParameters(string name, object value)
        {
            this[name] = value;
        }

        /// <summary>
        /// Sets the value under the name (replacing one given before) and returns these parameters.
        /// </summary>
        public new PluginParameters Add(string name, object value)
        {
            this[name] = value;
            return this;
        }

        /// <summary>
        /// The value under the name when there is one of type TValue.
        /// </summary>
        public bool TryGetValue<TValue>(string name, out TValue value)
        {
            if (name != null && base.TryGetValue(name, out object stored) && stored is TValue typed)
            {
                value = typed;
                return true;
            }

            value = default;
            return false;
        }
    }
}
