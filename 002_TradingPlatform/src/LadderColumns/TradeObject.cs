namespace LadderColumns
{
    public class TradeObject
    {
    }
}
