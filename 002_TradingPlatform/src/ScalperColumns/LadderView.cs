namespace ScalperColumns
{
    public static class LadderView
    {
    }
}
