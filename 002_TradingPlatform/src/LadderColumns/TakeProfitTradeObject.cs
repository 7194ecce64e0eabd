namespace LadderColumns
{
    public class TakeProfitTradeObject
    {
    }
}
