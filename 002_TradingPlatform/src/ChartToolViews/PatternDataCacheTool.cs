namespace ChartToolViews
{
    public class PatternDataCacheTool
    {
    }
}
