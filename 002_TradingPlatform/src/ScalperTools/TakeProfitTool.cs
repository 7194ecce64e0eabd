namespace ScalperTools
{
    public class TakeProfitTool
    {
    }
}
