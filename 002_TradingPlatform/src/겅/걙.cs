namespace 겅
{
    /// <summary>
    /// How a recent cumulative levels column shades its cells: not at all, with a gradient whose
    /// alpha grows with the value relative to the visible range, or with one solid color.
    /// </summary>
    public enum 걙
    {
        None = 0,
        /// <summary>Gradient: the alpha of the level color follows the value.</summary>
        걎겏 = 1,
        /// <summary>Solid: every cell with a value gets the level color.</summary>
        걎겁 = 2
    }
}
