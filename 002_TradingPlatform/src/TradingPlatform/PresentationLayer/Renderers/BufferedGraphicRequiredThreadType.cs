/*
 * Thread that buffered graphics require: default, charts, separate, or low priority.
 */
namespace TradingPlatform.PresentationLayer.Renderers
{
    public enum BufferedGraphicRequiredThreadType
    {
        Default,
        ChartsThread,
        SeparateThreadIfAvailable,
        LowPriority
    }
}
