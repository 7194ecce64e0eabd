namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Provides interface for access to double[][]
    /// </summary>
    public interface IDoubleMatrix
    {
        /// <summary>
        /// Each element is a vector; lock AccessSync while reading or writing from several threads.
        /// </summary>
        IDoubleVector this[int index] { get; set; }
        int Length { get; }
        object AccessSync { get; }
    }
}
