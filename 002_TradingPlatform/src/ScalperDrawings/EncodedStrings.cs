namespace ScalperDrawings
{
    public static class EncodedStrings
    {
    }
}
