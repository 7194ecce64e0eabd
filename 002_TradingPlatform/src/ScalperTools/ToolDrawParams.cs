namespace ScalperTools
{
    public class ToolDrawParams
    {
    }
}
