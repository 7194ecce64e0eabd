namespace ScalperTools
{
    public class ScalperToolContext
    {
    }
}
