namespace LadderColumns
{
    public static class Strings
    {
    }
}
