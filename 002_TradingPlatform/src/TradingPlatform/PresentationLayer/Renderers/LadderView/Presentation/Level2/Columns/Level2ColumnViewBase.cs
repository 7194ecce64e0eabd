namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Presentation.Level2.Columns
{
    public class Level2ColumnViewBase
    {
    }
}
