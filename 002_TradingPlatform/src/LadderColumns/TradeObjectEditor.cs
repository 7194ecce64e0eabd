namespace LadderColumns
{
    public class TradeObjectEditor
    {
    }
}
