namespace 걼
{
    public class 걼걔
    {
    }
}
