// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Utils
{
    public enum TableConditionType
    {
        Equals,
        NotEquals,
        Greater,
        GreaterEquals,
        Less,
        LessEquals,
        Like,
        BeginsWith,
        EndsWith,
        Contains,
        NotContains,
        Flat,
        CrossUp,
        CrossDown,

        // The names the table's alert check compares by; the conditions are made under the names
        // first (the alert editor, the search, a column's filter), so each is the same value.
        Equal = Equals,
        NotEqual = NotEquals,
        MoreEqual = GreaterEquals,
        MoreThan = Greater,
        LessEqual = LessEquals,
        LessThan = Less,

        // A column filter's range (a number's at least / less than, a date's from / to), which
        // the same check compares.
        GreaterNumber = GreaterEquals,
        LessNumber = Less,
        GreaterDate = GreaterEquals,
    }
}
