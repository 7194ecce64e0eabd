namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System;
    using TradingPlatform.BusinessLayer.Utils;

    /// <summary>
    /// A queue of actions that one worker runs one after another, away from the caller's thread.
    /// </summary>
    public class ActionBufferedProcessor : BufferedProcessor<Action>
    {
        protected override void Process(Action subject)
        {
            subject?.Invoke();
        }
    }
}
