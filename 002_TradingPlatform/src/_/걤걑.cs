namespace 걤
{
    public class 걤걑
    {
    }
}
