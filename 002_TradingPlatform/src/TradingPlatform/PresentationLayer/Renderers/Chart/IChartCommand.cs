/*
 * Disposable chart command that exposes visibility, enabled state and a display name, and runs
 * through Execute.
 */
using System;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface IChartCommand : IDisposable
    {
        bool Visible { get; }
        bool Enabled { get; }
        string VisualName { get; }
        void Execute();
    }
}
