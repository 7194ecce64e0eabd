/*
 * Maps a horizontal HTML slider onto a whole-number step between 0 and StepsCount, which the user
 * changes by dragging or with the mouse wheel. The step is drawn as a percentage left offset of a
 * plate element and shown in a tooltip. Drag state is a single flag: dragstart sets it, and
 * mouseup or the pointer leaving the mouse-move area clears it. Pixel-to-step conversion relies on
 * sliderBounds, a cached copy of the element bounds. That copy is refreshed after initialization
 * and on visibility changes, so it reflects the size measured at the last refresh.
 */
using System;
using System.Drawing;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class SliderViewController : ViewController
    {
        private const ulong MinStepsCount = 1UL;

        private const ulong MaxStepsCount = 18446744073709551615UL;

        private const string PixelsUnit = "px";

        private const string PercentUnit = "%";

        private const string SliderSuffix = "slider";

        private const string ProgressSuffix = "progress";

        private const string PlateSuffix = "plate";

        private readonly string sliderElementId;

        private readonly string progressElementId;

        private readonly string plateElementId;

        /// <summary>
        /// Receives mousemove, mouseup and area mouseout, which lets an area other than the slider
        /// track the pointer. When the caller gives no id, this is the slider element itself.
        /// </summary>
        private readonly string mouseMoveElementId;

        private bool isDragging = false;

        /// <summary>
        /// Cached slider bounds that PixelsPerStep reads. Only UpdateBoundsAsync fills it, and only
        /// while the slider is visible.
        /// </summary>
        private Rectangle sliderBounds;

        private ulong currentStep = 0uL;

        private ulong stepsCount = 1uL;

        private string text;

        [Bindable("stepsCount")]
        public virtual ulong StepsCount
        {
            get
            {
                return stepsCount;
            }
            set
            {
                // Keeps the count at 1 or more, so PixelsPerStep and UpdateLocation never divide
                // by zero steps. The current step is not re-clamped when the count changes.
                value = Math.Min(MaxStepsCount, value);
                value = Math.Max(1uL, value);
                SetValue(ref stepsCount, value);
            }
        }

        [Bindable("currentStep")]
        public ulong CurrentStep
        {
            get
            {
                return currentStep;
            }
            set
            {
                // Valid steps run from 0 to StepsCount inclusive, so 4 steps give 5 positions. The
                // plate moves and OnValueChanged runs only when SetValue reports a change.
                value = Math.Min(StepsCount, value);
                if (SetValue(ref currentStep, value))
                {
                    UpdateLocation();
                    OnValueChanged();
                }
            }
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                base.BindedObject.UpdateHtml(base.ElementId + "_dot_tooltip", HtmlAction.SetInnerHtml, text);
            }
        }

        /// <summary>
        /// Width divided by the step count, for example 200 px over 10 steps gives 20 px per step.
        /// </summary>
        private decimal PixelsPerStep => sliderBounds.Width / (decimal)StepsCount;

        protected override string MainElementId => sliderElementId;

        public SliderViewController(IHtmlBindable bindedObject, string elementId, string mouseMoveElementId)
            : base(bindedObject, elementId)
        {
            sliderElementId = base.ElementId + "_slider";
            progressElementId = base.ElementId + "_progress";
            plateElementId = base.ElementId + "_plate";
            // A null or empty id falls back to the slider element, so mousemove and mouseup are
            // then seen only over the slider.
            if (string.IsNullOrEmpty(mouseMoveElementId))
            {
                this.mouseMoveElementId = MainElementId;
            }
            else
            {
                this.mouseMoveElementId = mouseMoveElementId;
            }
        }

        protected async override void OnInitialize()
        {
            base.OnInitialize();
            // Bounds are measured after base initialization, and the plate is redrawn once they
            // arrive.
            await UpdateBoundsAsync();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            // Dragstart, hover and wheel stay on the slider element. Mousemove, mouseup and the
            // area mouseout go to the mouse-move element.
            base.BindedObject.AddEventHandler(MainElementId, "dragstart", OnDragStart, true);
            base.BindedObject.AddEventHandler(mouseMoveElementId, "mousemove", OnMouseMove, true);
            base.BindedObject.AddEventHandler(mouseMoveElementId, "mouseup", OnMouseUp, false);
            base.BindedObject.AddEventHandler(MainElementId, "mouseover", OnMouseOver, true);
            base.BindedObject.AddEventHandler(MainElementId, "mouseout", OnMouseOut, true);
            base.BindedObject.AddEventHandler(MainElementId, "wheel", OnWheel, true);
            base.BindedObject.AddEventHandler(mouseMoveElementId, "mouseout", OnMouseMoveAreaOut, true);
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            base.BindedObject.RemoveEventHandler(MainElementId, "dragstart", OnDragStart);
            base.BindedObject.RemoveEventHandler(mouseMoveElementId, "mousemove", OnMouseMove);
            base.BindedObject.RemoveEventHandler(mouseMoveElementId, "mouseup", OnMouseUp);
            base.BindedObject.RemoveEventHandler(MainElementId, "mouseover", OnMouseOver);
            base.BindedObject.RemoveEventHandler(MainElementId, "mouseout", OnMouseOut);
            base.BindedObject.RemoveEventHandler(MainElementId, "wheel", OnWheel);
            base.BindedObject.RemoveEventHandler(mouseMoveElementId, "mouseout", OnMouseMoveAreaOut);
        }

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            // Re-measures on visibility changes because UpdateBoundsAsync skips measuring while
            // the slider is hidden.
            UpdateBoundsAsync();
        }

        private void OnDragStart(string elementId, object args)
        {
            isDragging = true;
        }

        private void OnMouseMove(string elementId, object args)
        {
            if (isDragging)
            {
                DragTo(args);
            }
        }

        private void OnMouseUp(string elementId, object args)
        {
            isDragging = false;
        }

        private void OnMouseOver(string elementId, object args)
        {
            base.BindedObject.UpdateHtml(progressElementId, HtmlAction.AddClass, "progress-active");
        }

        private void OnMouseOut(string elementId, object args)
        {
            base.BindedObject.UpdateHtml(progressElementId, HtmlAction.RemoveClass, "progress-active");
        }

        private void OnMouseMoveAreaOut(string elementId, object args)
        {
            isDragging = false;
        }

        private void OnWheel(string elementId, object args)
        {
            // Only an int payload is handled. Its sign picks the direction and its size is
            // ignored, so each wheel event moves exactly one step.
            if (!base.Enabled || !(args is int num))
            {
                return;
            }
            if (num < 0)
            {
                // A negative value moves up one step. Going past StepsCount is stopped by the
                // CurrentStep setter, which clamps the value back to StepsCount.
                if (CurrentStep <= StepsCount)
                {
                    CurrentStep++;
                }
            }
            else if (CurrentStep > 0)
            {
                // Zero or a positive value moves down one step, stopping at 0 so the unsigned
                // value cannot wrap around.
                CurrentStep--;
            }
        }

        private void DragTo(object args)
        {
            if (base.Enabled && args is ExpandoObject expandoObject)
            {
                // The first member of the event object is used as the pointer position. It is
                // compared with Bounds.X, so it must be in the same coordinate space.
                int position = (int)expandoObject.ToArray().First().Value;
                Rectangle bounds = Bounds;
                // Positions left of the slider clamp to step 0, and other positions round to the
                // nearest step. For example, X = 50, position 130 and 20 px per step give (130 -
                // 50) / 20 = 4. Midpoints round to even, so 2.5 becomes 2. Values past the right
                // end are clamped by the CurrentStep setter.
                decimal step = Math.Round((Math.Max(position, bounds.X) - bounds.X) / PixelsPerStep);
                CurrentStep = (ulong)step;
            }
        }

        private void UpdateLocation()
        {
            // Expresses the step as a whole percent of StepsCount. For example, step 1 of 3 gives
            // 33.33, which becomes 33. Midpoints round to even, so step 3 of 8 (37.5) gives 38.
            int leftPercent = (int)Math.Round(CurrentStep / (decimal)StepsCount * 100m);
            base.BindedObject.UpdateHtml(plateElementId, HtmlAction.SetAttributeStyleLeft, $"{leftPercent}%");
            UpdateDotToolTip(leftPercent);
        }

        protected virtual void UpdateDotToolTip(decimal value)
        {
            // The base version shows the percentage, and subclasses may override it to show other
            // text. The Text setter pushes the result into the "_dot_tooltip" element.
            Text = value + "%";
        }

        private async Task UpdateBoundsAsync()
        {
            // A hidden slider keeps its previous bounds, and nothing is measured or redrawn.
            if (!base.Visible)
            {
                return;
            }
            // Bounds are read on a worker thread after a 100 ms wait, and then the plate and
            // tooltip are redrawn.
            sliderBounds = await Task.Run(() => GetBoundsDelayed());
            UpdateLocation();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "U2U1015:Use async method", Justification = "<Pending>")]
        private Rectangle GetBoundsDelayed()
        {
            // Blocks only the worker thread started by Task.Run for 100 ms before reading Bounds,
            // so the caller's thread is not blocked.
            Task.Delay(100).Wait();
            return Bounds;
        }
    }
}
