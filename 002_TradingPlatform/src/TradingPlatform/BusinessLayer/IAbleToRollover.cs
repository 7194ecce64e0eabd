// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// It names a presentation-layer type (RolloverParameters), so it is compiled with the presentation layer.
using System.Threading;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A screen that can move its work from a symbol to another contract of it.</summary>
    public interface IAbleToRollover
    {
        /// <summary>Moves the screen's work from each symbol of the map to the symbol it maps to.</summary>
        void Rollover(RolloverParameters parameters, CancellationToken token);
    }
}
