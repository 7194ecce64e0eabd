namespace ScalperTools
{
    public enum ToolDrawStyle
    {
    }
}
