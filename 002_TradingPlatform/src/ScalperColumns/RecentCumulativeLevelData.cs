namespace ScalperColumns
{
    public class RecentCumulativeLevelData
    {
    }
}
