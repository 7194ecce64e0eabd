namespace LadderColumns
{
    public class NonEditableTradeObject
    {
    }
}
