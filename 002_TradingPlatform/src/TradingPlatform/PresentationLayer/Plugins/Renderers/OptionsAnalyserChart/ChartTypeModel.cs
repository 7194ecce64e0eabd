/*
 * Quantities an options analyser chart can plot: PL or the Greeks Delta, Gamma, Vega, Theta and
 * Rho.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.OptionsAnalyserChart
{
    public enum ChartTypeModel
    {
        PL,
        Delta,
        Gamma,
        Vega,
        Theta,
        Rho
    }
}
