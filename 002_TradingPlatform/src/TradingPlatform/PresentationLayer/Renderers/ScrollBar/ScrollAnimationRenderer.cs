using System;

namespace TradingPlatform.PresentationLayer.Renderers.ScrollBar
{
    /// <summary>
    /// Fades the scroll bar alpha (0 to 255) in steps of 50 on each tick of the shared animation
    /// timer, calling the redraw delegate after every step.
    /// </summary>
    public class ScrollAnimationRenderer
    {
        public const int TRANSPARENCY_FULLY_TRANSPARENT = 0;
        public const int TRANSPARENCY_50_PERCENT = 128;
        public const int TRANSPARENCY_FULLY_VISIBLE = 255;

        public int CurrentScrollTransparency { get; private set; }

        private enum State
        {
            VISIBLE,
            HIDE,
            NO_ANIMATION
        }

        private const int ANIMATION_STEP = 50;

        private State state;
        private int targetTransparencyHide;
        private int targetTransparecyShow;
        private readonly Action redrawDelegate;

        public ScrollAnimationRenderer(Action redrawDelegate)
        {
            this.state = State.NO_ANIMATION;
            targetTransparencyHide = TRANSPARENCY_FULLY_TRANSPARENT;
            targetTransparecyShow = TRANSPARENCY_FULLY_VISIBLE;
            this.redrawDelegate = redrawDelegate;

            // The handler is subscribed here and never unsubscribed in this class, so the shared
            // timer keeps this instance reachable.
            ThemeManager.Instance.AnimationTimerTick += AnimateScrollBar;
        }


        public void AnimateScrollHide(int value = TRANSPARENCY_FULLY_TRANSPARENT)
        {
            targetTransparencyHide = value;
            state = State.HIDE;
        }

        public void AnimateScrollShow(int value = TRANSPARENCY_FULLY_VISIBLE)
        {
            targetTransparecyShow = value;
            state = State.VISIBLE;
        }

        private void AnimateScrollBar()
        {
            if (state == State.VISIBLE)
            {
                // From 0 to 255: 50, 100, 150, 200, then 250 + 50 passes the target, so the last
                // tick snaps to 255.
                if (CurrentScrollTransparency + ANIMATION_STEP < targetTransparecyShow)
                {
                    CurrentScrollTransparency += ANIMATION_STEP;
                    redrawDelegate();
                }
                else
                {
                    CurrentScrollTransparency = targetTransparecyShow;
                    // The target goes back to the default, so a later show without an argument
                    // fades fully in.
                    targetTransparecyShow = TRANSPARENCY_FULLY_VISIBLE;
                    state = State.NO_ANIMATION;
                    redrawDelegate();
                }
            }

            // Each tick animates in only one direction; a hide called during a show replaces the
            // show at once.
            if (state != State.HIDE) return;
            if (CurrentScrollTransparency - ANIMATION_STEP > targetTransparencyHide)
            {
                CurrentScrollTransparency -= ANIMATION_STEP;
                redrawDelegate();
            }
            else
            {
                CurrentScrollTransparency = targetTransparencyHide;
                targetTransparencyHide = TRANSPARENCY_FULLY_TRANSPARENT;
                state = State.NO_ANIMATION;
                redrawDelegate();
            }
        }
    }
}
