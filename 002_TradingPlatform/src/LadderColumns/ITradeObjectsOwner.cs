namespace LadderColumns
{
    public interface ITradeObjectsOwner
    {
    }
}
