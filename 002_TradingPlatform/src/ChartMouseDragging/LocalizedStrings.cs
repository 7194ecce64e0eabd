namespace ChartMouseDragging
{
    public static class LocalizedStrings
    {
    }
}
