namespace ScalperDrawings
{
    /// <summary>
    /// Keys and texts of the ladder; each value is its own name (the text resources are not shipped).
    /// </summary>
    internal static class EncodedStrings
    {
        public static string LocalizationGroup() => "LocalizationGroup";
    }
}
