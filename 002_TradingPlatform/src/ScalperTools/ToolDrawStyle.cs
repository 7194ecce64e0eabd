namespace ScalperTools
{
    /// <summary>
    /// How much of the cell a tool takes.
    /// </summary>
    public enum ToolDrawStyle
    {
        Full,
        Half
    }
}
