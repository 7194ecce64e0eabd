/*
 * Draws a thin scroll thumb for the scalper ladder and lets the user drag it to scroll the data
 * model. The thumb's size and position come from the model's LevelTop, TickOnScalperCount and
 * ItemsCount, scaled to the renderer's height. A mouse down inside the rectangle starts a drag and
 * requests mouse capture. Each later move turns the vertical distance into whole item steps for
 * ScrollDown or ScrollUp, and mouse up ends the drag. Fading is handled by a
 * ScrollAnimationRenderer: ShowScroll fades the thumb in and mouse leave fades it out.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Scalper
{
    using Platform.Renderers.LadderView.Model;
    using System;
    using System.Drawing;
    using TradingPlatform.PresentationLayer.Renderers.LadderView;
    using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
    using TradingPlatform.PresentationLayer.Renderers.Scalper;
    using TradingPlatform.PresentationLayer.Renderers.ScrollBar;

    internal class ScalperScrollBarRenderer : ScalperRendererBase
    {
        private readonly ScrollAnimationRenderer scrollAnimation;
        public const int ScrollBarPadding = 4;
        private Rectangle scrollRectangle;
        protected MDDataModel dataModel;
        /// <summary>
        /// isDragging and dragStartY hold the drag state between ProcessMouseDown, ProcessMouseMove
        /// and ProcessMouseUp.
        /// </summary>
        private bool isDragging;
        private int dragStartY;

        public ScalperScrollBarRenderer(Action invalidateAction, MDDataModel model)
        {
            this.dataModel = model;
            this.scrollAnimation = new ScrollAnimationRenderer(invalidateAction);
        }

        public override void Draw(Graphics gr)
        {
            base.Draw(gr);
            if (base.Visible)
            {
                int levelTop = this.dataModel.LevelTop;
                int visibleCount = this.dataModel.TickOnScalperCount;
                int itemsCount = this.dataModel.ItemsCount;
                this.scrollRectangle.X = base.Rectangle.X;
                this.scrollRectangle.Width = 5;
                double height = base.Rectangle.Height;
                if (itemsCount == 0)
                {
                    this.scrollRectangle.Y = base.Rectangle.Y;
                    this.scrollRectangle.Height = (int) height;
                }
                else
                {
                    double itemHeight = height / itemsCount;
                    double thumbHeight = visibleCount * itemHeight;
                    // Example: a height of 400 and 200 items give an item height of 2. With 5
                    // visible rows the thumb would be 10, so it is raised to 17, and the step
                    // becomes (400-17+10)/200 = 1.965 so the larger thumb still fits in the track.
                    if (thumbHeight < 17.0)
                    {
                        this.scrollRectangle.Height = 0x11;
                        itemHeight = (height - this.scrollRectangle.Height + thumbHeight) / itemsCount;
                    }
                    else
                    {
                        // Adding one pixel makes up for the height lost when the fraction is cut
                        // off.
                        this.scrollRectangle.Height = ((int) thumbHeight) + 1;
                    }
                    this.scrollRectangle.Y = base.Rectangle.Y + ((int) (levelTop * itemHeight));
                }
                ScrollBarStyle.DrawThumb(gr, this.scrollRectangle, ScrollBarStyle.ThumbState.Normal, true, this.scrollAnimation.CurrentScrollTransparency);
            }
        }

        public override bool ProcessMouseDown(ScalperMouseNativeEventArgs e)
        {
            if (!base.Rectangle.Contains(e.Location))
            {
                return base.ProcessMouseMove(e);
            }
            this.isDragging = true;
            this.dragStartY = e.Y;
            e.NeedMouseCapture = true;
            return true;
        }

        public override bool ProcessMouseLeave(EventArgs e)
        {
            if (base.Visible)
            {
                // Mouse leave starts the fade-out only while the thumb is visible, and then
                // reports the event as handled.
                this.scrollAnimation.AnimateScrollHide(0);
                return true;
            }
            return base.ProcessMouseLeave(e);
        }

        public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e)
        {
            if (!this.isDragging)
            {
                return base.ProcessMouseMove(e);
            }
            int itemsCount = this.dataModel.ItemsCount;
            if (itemsCount == 0)
            {
                return base.ProcessMouseMove(e);
            }
            double itemHeight = base.Rectangle.Height / ((double) itemsCount);
            // Skips the step when the rectangle has zero height, since the offset would otherwise
            // divide by zero.
            if (itemHeight == 0.0)
            {
                return base.ProcessMouseMove(e);
            }
            // The division truncates toward zero, so moves smaller than one item do nothing: an
            // item height of 2 and a move of 7 pixels down give a step of 3.
            int offset = (int) ((e.Y - this.dragStartY) / itemHeight);
            if (offset > 0)
            {
                this.dataModel.ScrollDown(offset);
                // The anchor is reset to the thumb's new top, taken from LevelTop, so the next
                // move is measured from where the thumb actually is rather than from where the
                // mouse was.
                this.dragStartY = base.Rectangle.Top + ((int) (this.dataModel.LevelTop * itemHeight));
            }
            else if (offset < 0)
            {
                this.dataModel.ScrollUp(-offset);
                // Scrolling up sets the anchor one item below the new LevelTop.
                this.dragStartY = base.Rectangle.Top + ((int) ((this.dataModel.LevelTop + 1) * itemHeight));
            }
            return true;
        }

        public override bool ProcessMouseUp(ScalperMouseNativeEventArgs e)
        {
            // Drag state is cleared on every mouse up before passing the event on to the base.
            this.isDragging = false;
            this.dragStartY = 0;
            return base.ProcessMouseUp(e);
        }

        public void ShowScroll(EventArgs e)
        {
            this.scrollAnimation.AnimateScrollShow(0x80);
        }
    }
}
