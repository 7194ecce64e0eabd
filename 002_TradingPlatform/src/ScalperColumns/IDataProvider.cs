namespace ScalperColumns
{
    public interface IDataProvider
    {
    }
}
