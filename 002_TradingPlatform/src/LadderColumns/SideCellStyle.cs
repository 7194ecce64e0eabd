namespace LadderColumns
{
    public class SideCellStyle
    {
    }
}
