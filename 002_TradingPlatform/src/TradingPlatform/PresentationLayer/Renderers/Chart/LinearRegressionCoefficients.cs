/*
 * Holds coefficients A and B and a Sigma value as settable doubles.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class LinearRegressionCoefficients
    {
        public double A { get; set; }

        public double B { get; set; }

        public double Sigma { get; set; }
    }
}
