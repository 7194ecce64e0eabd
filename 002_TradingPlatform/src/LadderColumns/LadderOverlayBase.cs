namespace LadderColumns
{
    public class LadderOverlayBase
    {
    }
}
