namespace 겅
{
    /// <summary>
    /// How the price column colors the last traded price: with the generic last colors, by the
    /// side it traded on (best ask or best bid), or by the direction of the price.
    /// </summary>
    public enum 겑
    {
        /// <summary>The generic last colors.</summary>
        걎걠 = 0,
        /// <summary>Colors of the side, when the last trade is on the best ask or best bid.</summary>
        걎걧 = 1,
        /// <summary>Colors of the price direction, up or down.</summary>
        걎것 = 2
    }
}
