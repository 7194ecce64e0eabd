namespace ScalperElements
{
    public static class Literals
    {
    }
}
