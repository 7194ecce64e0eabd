namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools
{
    /// <summary>
    /// The trading objects shown on a chart. Their types key the state the chart keeps for each
    /// object's view (collapsed or not) across the views made for it.
    /// </summary>
    public abstract class MainObject
    {
        /// <summary>
        /// A working order.
        /// </summary>
        public sealed class OrderObject : MainObject
        {
        }
    }
}
