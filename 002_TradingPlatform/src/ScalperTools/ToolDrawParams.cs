namespace ScalperTools
{
    /// <summary>
    /// How a tool is painted into its cell.
    /// </summary>
    internal class ToolDrawParams
    {
        public ToolDrawStyle Style { get; set; }
    }
}
