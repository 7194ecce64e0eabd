namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public static class Language
    {
        /// <summary>
        /// Texts and setting keys of the table's alerts and actions.
        /// </summary>
        public static class Strings
        {
            public const string AutoTradingConditionsPluginNew = "AutoTradingConditionsPluginNew";
            public const string BackColor = "BackColor";
            public const string ColumnIndexToStyle = "ColumnIndexToStyle";
            public const string Comma = ",";
            public const string EmailAddresses = "EmailAddresses";
            public const string EmailSubject = "EmailSubject";
            public const string EmptyString = "";
            public const string ExMarkWithWhitespace = "! ";
            public const string ForeColor = "ForeColor";
            public const string FromPlatform = "FromPlatform";
            public const string IfFillAllColumns = "IfFillAllColumns";
            public const string IndicatorAlert = "IndicatorAlert";
            public const string ListType = "ListType";
            public const string Message = "Message";
            public const string Null = "Null";
            public const string OneCancelsAnotherPlugin = "OneCancelsAnotherPlugin";
            public const string PrimaryAlert = "PrimaryAlert";
            public const string SecondaryAlert = "SecondaryAlert";
            public const string Symbol = "Symbol";
            public const string TableAlert = "TableAlert";
            public const string Telegram = "Telegram";
            public const string ThereIsNoMessengerUserWillNotBeAbleToReceiveMessage = "ThereIsNoMessengerUserWillNotBeAbleToReceiveMessage";
            public const string TimerAlert = "TimerAlert";
            public const string VolumeAlert = "VolumeAlert";

            public static string AssignedAlertNotFound() => nameof(AssignedAlertNotFound);
            public static string Column() => nameof(Column);
            public static string Column2IndexKey() => nameof(Column2IndexKey);
            public static string ColumnIndexKey() => nameof(ColumnIndexKey);
            public static string ConditionTypeKey() => nameof(ConditionTypeKey);
            public static string ConditionValueKey() => nameof(ConditionValueKey);
            public static string DefaultText() => nameof(DefaultText);
            public static string Offset() => nameof(Offset);
            public static string Offset2Key() => nameof(Offset2Key);
            public static string OffsetKey() => nameof(OffsetKey);
            public static string SearchErrorPrefix() => nameof(SearchErrorPrefix);
            public static string SearchErrorSuffix() => nameof(SearchErrorSuffix);
        }
    }
}
