namespace 걼
{
    /// <summary>
    /// Look of a chart button: normal (the default), hovered, or pressed (also an active plugin
    /// button).
    /// </summary>
    internal enum 걼걥
    {
        /// <summary>Normal.</summary>
        걪겲 = 0,
        /// <summary>The mouse is over the button.</summary>
        걪걾 = 1,
        /// <summary>Pressed.</summary>
        걪걡 = 2
    }
}
