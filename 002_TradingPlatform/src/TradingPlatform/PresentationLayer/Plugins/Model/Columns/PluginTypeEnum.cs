namespace TradingPlatform.PresentationLayer.Plugins.Model.Columns
{
    /// <summary>
    /// Plugins the ladder columns open; each type name is its own name.
    /// </summary>
    internal static class PluginTypeEnum
    {
        /// <summary>
        /// Small editor of one number, opened over a column.
        /// </summary>
        public static class NumericRow
        {
            public const string TypeName = "NumericRow";
        }
    }
}
