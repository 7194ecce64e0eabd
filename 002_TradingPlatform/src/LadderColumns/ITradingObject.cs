namespace LadderColumns
{
    public interface ITradingObject
    {
    }
}
