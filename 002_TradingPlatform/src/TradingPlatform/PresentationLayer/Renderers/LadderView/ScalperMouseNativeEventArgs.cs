/*
 * Wraps a native mouse event by copying its button, click count, position and wheel delta, and
 * adds three flags a handler can set to ask for a redraw, mouse capture or item recalculation.
 */
using TradingPlatform.BusinessLayer.Native;

namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
  public class ScalperMouseNativeEventArgs : NativeMouseEventArgs
  {
    public bool NeedRedraw { get; set; }

    public bool NeedMouseCapture { get; set; }

    public bool NeedRecalculateItems { get; set; }

    /// <summary>
    /// NeedRedraw starts false; the other two flags keep the bool default, which is also false.
    /// </summary>
    public ScalperMouseNativeEventArgs(NativeMouseEventArgs ev)
      : base(ev.Button, ev.Clicks, ev.X, ev.Y, ev.Delta)
    {
      this.NeedRedraw = false;
    }
  }
}
