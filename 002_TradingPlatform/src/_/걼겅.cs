namespace 걼
{
    public interface 걼겅
    {
    }
}
