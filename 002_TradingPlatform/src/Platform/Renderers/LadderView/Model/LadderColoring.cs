namespace Platform.Renderers.LadderView.Model
{
    public class LadderColoring
    {
    }
}
