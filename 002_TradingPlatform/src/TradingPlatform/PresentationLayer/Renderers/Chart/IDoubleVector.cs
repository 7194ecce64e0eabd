namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Provides interface for access to double[]
    /// </summary>
    public interface IDoubleVector
    {
        /// <summary>
        /// Elements range from 0 to Length minus 1.
        /// </summary>
        double this[int index]
        {
            get;
            set;
        }
        int Length
        {
            get;
        }
        /// <summary>
        /// Lock object shared by readers and writers of this vector.
        /// </summary>
        object AccessSync
        {
            get;
        }
    }
}
