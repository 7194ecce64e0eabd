/*
 * Fades a scroll bar's alpha toward a target in steps on the shared theme animation timer, calling
 * the redraw delegate on each change. Show and hide calls set the state and target and ensure that
 * exactly one timer handler is attached. The tick handler steps the value and falls back to no
 * animation once the target is reached.
 */
using System;

namespace TradingPlatform.PresentationLayer.Renderers.ScrollBar
{
    public class ScrollAnimationRenderer
    {
        /// <summary>
        /// Alpha values on the 0 to 255 scale.
        /// </summary>
        public const int TRANSPARENCY_FULLY_TRANSPARENT = 0;
        public const int TRANSPARENCY_50_PERCENT = 128;
        public const int TRANSPARENCY_FULLY_VISIBLE = 255;

        /// <summary>
        /// Starts at 0, so a new instance is fully transparent until it is shown.
        /// </summary>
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
        // Guards the state check and the timer subscription together: the timer ticks on pool
        // threads, so a tick that finds no animation must not unsubscribe after a show or hide
        // on another thread has just started one.
        private readonly object sync = new object();

        public ScrollAnimationRenderer(Action redrawDelegate)
        {
            this.state = State.NO_ANIMATION;
            targetTransparencyHide = TRANSPARENCY_FULLY_TRANSPARENT;
            targetTransparecyShow = TRANSPARENCY_FULLY_VISIBLE;
            this.redrawDelegate = redrawDelegate;

            // The handler is subscribed here and while an animation runs, and is removed on the
            // first tick with no animation, so the shared timer does not keep this instance reachable.
            ThemeManager.Instance.AnimationTimerTick += AnimateScrollBar;
        }


        /// <summary>
        /// Removing the handler before adding it keeps repeated calls from attaching it twice. A
        /// call during a show replaces that show, because the state is overwritten.
        /// </summary>
        public void AnimateScrollHide(int value = TRANSPARENCY_FULLY_TRANSPARENT)
        {
            lock (sync)
            {
                targetTransparencyHide = value;
                state = State.HIDE;
                ThemeManager.Instance.AnimationTimerTick -= AnimateScrollBar;
                ThemeManager.Instance.AnimationTimerTick += AnimateScrollBar;
            }
        }

        public void AnimateScrollShow(int value = TRANSPARENCY_FULLY_VISIBLE)
        {
            lock (sync)
            {
                targetTransparecyShow = value;
                state = State.VISIBLE;
                ThemeManager.Instance.AnimationTimerTick -= AnimateScrollBar;
                ThemeManager.Instance.AnimationTimerTick += AnimateScrollBar;
            }
        }

        /// <summary>
        /// A show from 0 to 255 gives 50, 100, 150, 200, 250 and then 255, because 250 + 50 is not
        /// below 255. A hide from 255 gives 205, 155, 105, 55, 5 and then 0. The tick after that
        /// finds no animation and unsubscribes.
        /// </summary>
        private void AnimateScrollBar()
        {
            lock (sync)
            {
                if (state == State.NO_ANIMATION)
                {
                    ThemeManager.Instance.AnimationTimerTick -= AnimateScrollBar;
                    return;
                }
            }

            if (state == State.VISIBLE)
            {
                if (CurrentScrollTransparency + ANIMATION_STEP < targetTransparecyShow)
                {
                    CurrentScrollTransparency += ANIMATION_STEP;
                    redrawDelegate();
                }
                else
                {
                    CurrentScrollTransparency = targetTransparecyShow;
                    // Resetting the target makes a later show with no argument fade fully in.
                    targetTransparecyShow = TRANSPARENCY_FULLY_VISIBLE;
                    state = State.NO_ANIMATION;
                    redrawDelegate();
                }
            }

            // After a show finishes the state is no longer HIDE, so this returns and one tick
            // never runs both branches.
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
