namespace LadderColumns
{
    public class StopLossTradeObject
    {
    }
}
