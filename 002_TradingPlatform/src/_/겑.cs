namespace 겅
{
    public class 겑
    {
    }
}
