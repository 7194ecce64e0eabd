namespace LadderColumns
{
    public class TradeObjectsGroup
    {
    }
}
