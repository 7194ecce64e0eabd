namespace ChartTemplates
{
    public class Renamable
    {
    }
}
