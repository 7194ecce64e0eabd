namespace 겱
{
    public class 겱걫<T1, T2, T3>
    {
    }
}
