namespace BRARIVIA.Rendering.Context
{
    /// <summary>
    /// The plugin's localization keys; each value is its own name.
    /// </summary>
    internal static class AppLocalization
    {
        public static class Manager
        {
            public static class Factory
            {
                /// <summary>
                /// Sending source of the orders placed by a click on a price in the market by
                /// order column.
                /// </summary>
                public const string Click_On_Price_in_MBO_What_to_buy_sell = "Click_On_Price_in_MBO_What_to_buy_sell";
            }
        }
    }
}
