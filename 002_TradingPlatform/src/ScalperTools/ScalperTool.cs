namespace ScalperTools
{
    public class ScalperTool
    {
    }
}
