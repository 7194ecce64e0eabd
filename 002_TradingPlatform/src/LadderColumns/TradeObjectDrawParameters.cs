namespace LadderColumns
{
    public class TradeObjectDrawParameters
    {
    }
}
