namespace 걼
{
    public class 걼갿<T>
    {
    }
}
