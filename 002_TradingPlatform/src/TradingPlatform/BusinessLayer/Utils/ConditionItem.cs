// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// It names presentation-layer types, so it is compiled with the presentation layer (see notes/bl-settings.md).
using TradingPlatform.PresentationLayer.Plugins;
using TableStrings = TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// One condition of a table alert: a column (with a row offset) compared by ConditionType with
    /// a value or with a second column. The names are those of the settings that the alert (AlertBase.Settings) and its
    /// conditions (TableAlertCondition, ConditionBase) and actions are written under.
    /// </summary>
    public class ConditionItem
    {
        public static readonly string ACTION_CODE = global::j.ll.겊();
        public static readonly string GROUPS_PROPERTY_NAME = global::j.ll.겚();
        public static readonly string COLUMN1_PROPERTY_NAME = TableStrings.ColumnIndexKey();
        public static readonly string COLUMN2_PROPERTY_NAME = TableStrings.Column2IndexKey();
        public static readonly string CONDITIONPROPERTYNAME = TableStrings.ConditionTypeKey();
        public static readonly string VALUE_PROPERTY = TableStrings.ConditionValueKey();
        public static readonly string COLUMN1_OFFSET = TableStrings.OffsetKey();
        public static readonly string COLUMN2_OFFSET = TableStrings.Offset2Key();

        public ColumnBaseInformation Column { get; set; }

        public ColumnBaseInformation Column2 { get; set; }

        public int Column1Offset { get; set; }

        public int Column2Offset { get; set; }

        public TableConditionType ConditionType { get; set; }

        public object ConditionValue { get; set; }
    }
}
