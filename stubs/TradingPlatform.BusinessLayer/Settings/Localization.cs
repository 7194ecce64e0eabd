// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Texts of the business layer. A text that a comment beside its use gives is that text (where
    /// the comment names a server product, it says "the server"); the others are keys, each its own
    /// name.
    /// </summary>
    public static class Localization
    {
        public const string g104 = "Please, select any symbol and charting mode from the toolbox!";
        public const string g171 = "Please, select an instrument on the toolbox";
        public const string g106 = "Loading data from server:";
        public const string g107 = "Please, wait until all data will be loaded from the server{0}";
        public const string g108 = "There is no data for symbol: '{0}'";
        public const string g109 = "Please, select the different symbol or chart type ('Settings->Symbol') or check you '{0}' account.{0}Press 'F5' if you want to reload data from the server.{0}Try to change the period of time by pressing Ctrl+Left/Right Arrow,  ";

        public const string Style = nameof(Style);
        public const string AggregationTick = nameof(AggregationTick);
        public const string Aggregation_BidAsk = nameof(Aggregation_BidAsk);
        public const string l_3626_DeleteAll = nameof(l_3626_DeleteAll);
        public const string l_4735_Delete = nameof(l_4735_Delete);
        public const string l_4736_Drawings = nameof(l_4736_Drawings);
        public const string l_6465_Hide = nameof(l_6465_Hide);
        public const string l_6466_ShortMode = nameof(l_6466_ShortMode);
        public const string l_6473_InfoPanel = nameof(l_6473_InfoPanel);
        public const string l_7281_Lock = nameof(l_7281_Lock);
        public const string l_7312_InfoWindow = nameof(l_7312_InfoWindow);
        public const string l_7970_Copy = nameof(l_7970_Copy);
        public const string l_7971_Paste = nameof(l_7971_Paste);
        public const string l_8175_HideAll = nameof(l_8175_HideAll);
        public const string l_8194_RemoveDrawing = nameof(l_8194_RemoveDrawing);
        public const string l_8305_Moving = nameof(l_8305_Moving);

        /// <summary>
        /// Keys of the drawing tools' texts; each key is its own name.
        /// </summary>
        public static class StringTable
        {
            public static string PriceMarkerTitle() => nameof(PriceMarkerTitle);
            public static string PriceChannelTitle() => nameof(PriceChannelTitle);
            public static string PriceTargetsTitle() => nameof(PriceTargetsTitle);
            public static string SimplifiedLabelsText() => nameof(SimplifiedLabelsText);
            public static string ComplicatedLabelsText() => nameof(ComplicatedLabelsText);
            public static string LabelsOffText() => nameof(LabelsOffText);
            public static string LabelsMenuText() => nameof(LabelsMenuText);
            public static string ChartToolsGroup() => nameof(ChartToolsGroup);
        }

        /// <summary>
        /// The text of a message in the current language.
        /// </summary>
        public static string Str(string text) => loc._(text);
    }
}
