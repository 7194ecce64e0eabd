namespace ScalperColumns
{
    public enum DataProviderType
    {
    }
}
