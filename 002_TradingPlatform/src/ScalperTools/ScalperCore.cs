namespace ScalperTools
{
    public class ScalperCore
    {
    }
}
