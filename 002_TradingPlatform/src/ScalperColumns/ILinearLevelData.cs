namespace ScalperColumns
{
    public interface ILinearLevelData
    {
    }
}
