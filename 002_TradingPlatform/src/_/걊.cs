namespace 겅
{
    public class 걊
    {
    }
}
