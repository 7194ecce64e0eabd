namespace ScalperTools
{
    public class ScalperView
    {
    }
}
