namespace ChartTemplates
{
    public interface IRenamable
    {
    }
}
