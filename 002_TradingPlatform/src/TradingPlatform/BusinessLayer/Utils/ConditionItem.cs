// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// It names presentation-layer types, so it is compiled with the presentation layer (see the README's Stand-ins section).
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// One condition of a table alert: a column (with a row offset) compared by ConditionType with
    /// a value or with a second column. The constants name the settings a condition is stored in.
    /// </summary>
    public class ConditionItem
    {
        public const string ACTION_CODE = nameof(ACTION_CODE);
        public const string GROUPS_PROPERTY_NAME = nameof(GROUPS_PROPERTY_NAME);
        public const string COLUMN1_PROPERTY_NAME = nameof(COLUMN1_PROPERTY_NAME);
        public const string COLUMN2_PROPERTY_NAME = nameof(COLUMN2_PROPERTY_NAME);
        public const string CONDITIONPROPERTYNAME = nameof(CONDITIONPROPERTYNAME);
        public const string VALUE_PROPERTY = nameof(VALUE_PROPERTY);
        public const string COLUMN1_OFFSET = nameof(COLUMN1_OFFSET);
        public const string COLUMN2_OFFSET = nameof(COLUMN2_OFFSET);

        public ColumnBaseInformation Column { get; set; }

        public ColumnBaseInformation Column2 { get; set; }

        public int Column1Offset { get; set; }

        public int Column2Offset { get; set; }

        public TableConditionType ConditionType { get; set; }

        public object ConditionValue { get; set; }
    }
}
