namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Frees an image that was handed to the native side for display.
    /// </summary>
    public interface IDisposeImage
    {
        void DisposeImage(nint imageDescriptor);
    }
}
