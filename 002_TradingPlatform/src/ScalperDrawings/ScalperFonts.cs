namespace ScalperDrawings
{
    public static class ScalperFonts
    {
    }
}
