/*
 * Delegate that receives a data cache tool, for tool cache notifications.
 */
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public delegate void ToolsCacheHandler(DataCacheTool tool);
}
