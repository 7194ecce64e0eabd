namespace LadderColumns
{
    public class LadderAreaBase
    {
    }
}
