namespace ScalperTools
{
    public class RightColumnTool
    {
    }
}
