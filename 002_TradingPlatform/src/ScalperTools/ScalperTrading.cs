namespace ScalperTools
{
    public class ScalperTrading
    {
    }
}
