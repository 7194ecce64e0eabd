namespace ChartMouseDragging
{
    public enum MouseButtonsNative
    {
    }
}
