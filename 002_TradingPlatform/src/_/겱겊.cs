namespace 겱
{
    public class 겱겊
    {
    }
}
