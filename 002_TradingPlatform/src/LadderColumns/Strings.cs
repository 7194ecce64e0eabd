/// <summary>
/// Keys and texts shared by the ladder, the tables and the chart tools; each value is its own name
/// (the text resources are not shipped), but the glyphs of the missing icon font, which are blank, and the keys of a table
/// alert action's settings that the alert editor and the table read under hidden names, which are those names. Declared
/// outside any namespace because its callers live in many namespaces.
/// </summary>
internal static class Strings
{
    /// <summary>
    /// Constants like this one are compiled into each caller, while the static readonly fields
    /// below are read at run time from this class.
    /// </summary>
    public const string AlertTextHorizontalLine = "AlertTextHorizontalLine";
    public const string AmpFuturesVendorName = "AmpFuturesVendorName";
    public const string AngleTextAngledLine = "AngleTextAngledLine";
    public const string AutoTradingConditionsPluginNew = "AutoTradingConditionsPluginNew";
    /// <summary>
    /// Set once, when the class is first used, from the call on j.ll. Because it is readonly rather
    /// than const, it can't appear in a switch case label or an attribute argument. If that call
    /// throws, every later use of any member of Strings fails with a TypeInitializationException.
    /// </summary>
    public static readonly string BackColor = j.ll.걉걕();
    /// <summary>
    /// A method, not a field: it returns the same literal on every call and is distinct from the
    /// BackColor field above, whose value comes from j.ll.
    /// </summary>
    public static string BackColorText() => "BackColorText";
    /// <summary>
    /// Static fields are initialised in declaration order, so this one is set after BackColor.
    /// </summary>
    public static readonly string ColumnIndexToStyle = j.ll.걺걯();
    // The table's fill action joins column indexes with it and splits them back on ','.
    public const string Comma = ",";
    public const string CumulativeDeltaReset = "CumulativeDeltaReset";
    public const string CumulativeDeltaResetType = "CumulativeDeltaResetType";
    public const string CustomStep = "CustomStep";
    public const string CustomStepValue = "CustomStepValue";
    public static string CutDigitsOffText() => "CutDigitsOffText";
    public static string CutDigitsText() => "CutDigitsText";
    /// <summary>
    /// Its value is the word Default, which is unrelated to C#'s default keyword or to default
    /// values.
    /// </summary>
    public const string Default = "Default";
    public const string DeltaCalculationType = "DeltaCalculationType";
    public const string DeltaType = "DeltaType";
    public static string DownArrowIcon() => "";
    public const string EmailAddresses = "EmailAddresses";
    public const string EmailSubject = "EmailSubject";
    public const string EmptyString = "";
    /// <summary>
    /// Differs from era_2055 further down in the case of its first letter as well as in its number;
    /// both values equal their own names.
    /// </summary>
    public const string Era_2056 = "Era_2056";
    public const string ExMarkWithWhitespace = "ExMarkWithWhitespace";
    public const string FilterType = "FilterType";
    public const string FilteredOperations = "FilteredOperations";
    public static string FontColorText() => "FontColorText";
    /// <summary>
    /// Read from j.ll at class initialisation, like BackColor; ForeColor and BackColor are fields,
    /// while FontColorText and BackColorText are methods returning fixed text.
    /// </summary>
    public static readonly string ForeColor = j.ll.걳걑();
    public const string FromPlatform = "FromPlatform";
    public const string From_Renderer = "From_Renderer";
    public const string IfFillAllColumns = "IfFillAllColumns";
    public static string InLossColorsSettingName() => "InLossColorsSettingName";
    public static string InLossColorsText() => "InLossColorsText";
    public static string InProfitColorsSettingName() => "InProfitColorsSettingName";
    public static string InProfitColorsText() => "InProfitColorsText";
    public const string IndicatorAlert = "IndicatorAlert";
    public const string IndicatorPositionSetting = "IndicatorPositionSetting";
    public static string LabelSeparator() => "LabelSeparator";
    /// <summary>
    /// Like BackColor, its value is known only once the class initialises, so it can't be used
    /// where C# requires a compile-time constant.
    /// </summary>
    public static readonly string ListType = j.ll.겊();
    public const string MainSettings = "MainSettings";
    public static string MarkPriceModeText() => "MarkPriceModeText";
    /// <summary>
    /// Another value fixed at class initialisation rather than at compile time; the neighbouring
    /// MessageFontFamily is a method returning its own name.
    /// </summary>
    public static readonly string Message = j.ll.걧();
    public static string MessageFontFamily() => "MessageFontFamily";
    public static string NotificationLocalizationGroup() => "NotificationLocalizationGroup";
    /// <summary>
    /// The four-letter text, not a null reference; a test such as value == null never matches it.
    /// </summary>
    public const string Null = "Null";
    public const string OneCancelsAnotherPlugin = "OneCancelsAnotherPlugin";
    public const string OperationsValue = "OperationsValue";
    public static string OutLossColorSettingName() => "OutLossColorSettingName";
    public static string OutLossColorText() => "OutLossColorText";
    public static string OutProfitColorSettingName() => "OutProfitColorSettingName";
    public static string OutProfitColorText() => "OutProfitColorText";
    public static string PnLColumnHeader() => "PnLColumnHeader";
    public static string PnLColumnId() => "PnLColumnId";
    public static string PnLLocalizationGroup() => "PnLLocalizationGroup";
    public const string PrimaryAlert = "PrimaryAlert";
    public static string ReduceOnlyModeText() => "ReduceOnlyModeText";
    public static string ReduceOnlyNotAllowedText() => "ReduceOnlyNotAllowedText";
    public static string ReduceOnlyRuleName() => "ReduceOnlyRuleName";
    /// <summary>
    /// Built once at class initialisation, with the base name taken from the type's full name,
    /// which is just Strings because the class has no namespace, and looked up in this class's
    /// assembly. Building it reads no resource; resources are searched only when a lookup such as
    /// GetString runs.
    /// </summary>
    public static System.Resources.ResourceManager ResourceManager { get; } = new System.Resources.ResourceManager(typeof(Strings));
    public const string SecondaryAlert = "SecondaryAlert";
    public const string Symbol = "Symbol";
    public const string SymbolDownArrow = "SymbolDownArrow";
    public const string SymbolUpArrow = "SymbolUpArrow";
    public const string TableAlert = "TableAlert";
    public const string Telegram = "Telegram";
    public const string TextDegree = "TextDegree";
    public const string TextPointA = "TextPointA";
    public const string TextPointB = "TextPointB";
    public const string TextPointC = "TextPointC";
    public const string ThereIsNoMessengerUserWillNotBeAbleToReceiveMessage = "ThereIsNoMessengerUserWillNotBeAbleToReceiveMessage";
    public static string TickSizeText() => "TickSizeText";
    public const string TimerAlert = "TimerAlert";
    public const string TitleTextPointABC = "TitleTextPointABC";
    public static string UpArrowIcon() => "";
    public const string Visible = "Visible";
    public const string VisualProperties = "VisualProperties";
    public const string VolumeAlert = "VolumeAlert";
    public static string VwapLoadingText() => "VwapLoadingText";
    public const string era_2055 = "era_2055";

    /// <summary>
    /// Texts for the scalper's columns. Its BackColorText repeats the outer method's name and
    /// value, so callers pick one by qualifying it as Strings.Scalper.BackColorText or
    /// Strings.BackColorText.
    /// </summary>
    public static class Scalper
    {
        public static string AlignmentLeftText() => "AlignmentLeftText";
        public static string AlignmentRightText() => "AlignmentRightText";
        public static string AlignmentSelectedItemText() => "AlignmentSelectedItemText";
        public static string AlignmentSettingName() => "AlignmentSettingName";
        public static string BackColorText() => "BackColorText";
        public static string BuyColorsSettingName() => "BuyColorsSettingName";
        public static string BuyColorsText() => "BuyColorsText";
        public static string CustomForeColorSettingName() => "CustomForeColorSettingName";
        public static string LocalizationGroup() => "LocalizationGroup";
        public static string SellColorsSettingName() => "SellColorsSettingName";
        public static string SellColorsText() => "SellColorsText";
        public static string TextColorText() => "TextColorText";
        public static string VolumesChartColumnId() => "VolumesChartColumnId";
        public static string VolumesChartHeader() => "VolumesChartHeader";
    }

    /// <summary>
    /// Texts for order and position actions, reached as Strings.Texts; each method returns its own
    /// name except DisplayQuantityInLotsSettingName.
    /// </summary>
    public static class Texts
    {
        public static string CancelOrderSendingSource() => "CancelOrderSendingSource";
        public static string CancelOrderTitle() => "CancelOrderTitle";
        public static string CloseAllPositionsMessage() => "CloseAllPositionsMessage";
        public static string CloseAllPositionsTitle() => "CloseAllPositionsTitle";
        public static string ClosePositionMarkerPrefix() => "ClosePositionMarkerPrefix";
        public static string ClosePositionPluginName() => "ClosePositionPluginName";
        public static string ClosePositionSendingSource() => "ClosePositionSendingSource";
        /// <summary>
        /// Returns a readable phrase instead of its own name, so wherever this names a setting, the
        /// phrase itself, spaces included, is that name.
        /// </summary>
        public static string DisplayQuantityInLotsSettingName() => "Display quantity in lots";
        public static string ModifyOrderTitle() => "ModifyOrderTitle";
        public static string NoProfitText() => "NoProfitText";
        public static string OrderMarkerPrefix() => "OrderMarkerPrefix";
        public static string OrderPluginName() => "OrderPluginName";
        public static string PluginParameterName() => "PluginParameterName";
    }
}
