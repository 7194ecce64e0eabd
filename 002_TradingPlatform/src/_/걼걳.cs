namespace 걤
{
    public interface 걼걳
    {
    }
}
