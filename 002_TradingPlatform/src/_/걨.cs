namespace 겅
{
    public interface 걨
    {
    }
}
