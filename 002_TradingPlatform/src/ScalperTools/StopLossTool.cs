namespace ScalperTools
{
    public class StopLossTool
    {
    }
}
