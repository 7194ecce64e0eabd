namespace 걤
{
    public class 걼겋
    {
    }
}
