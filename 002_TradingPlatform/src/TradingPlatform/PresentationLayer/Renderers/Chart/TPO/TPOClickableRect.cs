using System;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    /// <summary>
    /// Switch drawn under a TPO profile (split, POC ray): a button that reports clicks with itself.
    /// </summary>
    public class TPOClickableRect : UIButton
    {
        private const int DefaultHeight = 20;

        /// <summary>
        /// Height of the switch; the height it will have before its first paint.
        /// </summary>
        public int Height => this.ClientRectangle.Height > 0 ? this.ClientRectangle.Height : DefaultHeight;

        public void OnClick(Action<TPOClickableRect> handler)
        {
            this.AddClickHandler(_ => handler(this));
        }
    }
}
