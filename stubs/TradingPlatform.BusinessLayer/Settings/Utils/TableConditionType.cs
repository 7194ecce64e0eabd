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
        GreaterNumber,
        LessNumber,
        GreaterDate,
        Equal,
        NotEqual,
        MoreEqual,
        MoreThan,
        LessEqual,
        LessThan,
        Flat,
        CrossUp,
        CrossDown,
    }
}
