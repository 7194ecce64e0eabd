namespace ScalperColumns
{
    public static class Macro
    {
    }
}
