namespace ScalperElements
{
    /// <summary>
    /// Keys and texts of the ladder; each value is its own name (the text resources are not shipped).
    /// </summary>
    internal static class Literals
    {
        public static string CancelOrdersQuestion() => "CancelOrdersQuestion";
        public static string CancelOrdersTitle() => "CancelOrdersTitle";
        public static string CancelSendingSource() => "CancelSendingSource";
        public static string FlaggedOrderText() => "FlaggedOrderText";
        public static string InfoLocalizationGroup() => "InfoLocalizationGroup";
        public static string InfoVisibleKey() => "InfoVisibleKey";
        public static string InfoVisibleText() => "InfoVisibleText";
        public static string OrderGroupText() => "OrderGroupText";
    }
}
