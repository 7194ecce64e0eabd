/*
 * Holds two ordered lists, one of container-level renderers and one of stacked chart windows, and
 * passes drawing, layout and input events through them in list order. Top-level renderers usually
 * get each event before the windows' own renderers, and the first handler that claims it stops the
 * search. ResizeWindows splits the container height among visible windows in proportion to their
 * HeightKoef. It caches the height and coefficient totals that the splitter drag in
 * ProcessMouseMove uses to turn pixels into coefficient changes. ProcessMouseDown starts a drag,
 * ProcessMouseMove applies it, and ProcessMouseUp or any key event ends it.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Drawing2D;
using System;

/// <summary>
/// A class that is a sorted lists for chart renderes and windows with chart renderers. This class process events as well.
/// </summary>
public class ChartWindowsContainerBase : IDisposable
{
    /// <summary>
    /// Container bounds; ResizeWindows uses its Height as the space to share and its Width as every
    /// window's width.
    /// </summary>
    public Rectangle Rectangle;
    /// <summary>
    /// Chart renderers.
    /// </summary>
    public List<ChartBaseRenderer> Renderers = new List<ChartBaseRenderer>();
    /// <summary>
    /// Chart windows.
    /// </summary>
    public List<ChartWindow> Windows = new List<ChartWindow>();

    /// <summary>
    /// Passed to every top-level renderer in Draw.
    /// </summary>
    public ChartWindow mainWindow;

    /// <summary>
    /// Index in Windows of the window whose header splitter was grabbed in ProcessMouseDown; -1
    /// until a drag starts.
    /// </summary>
    private int draggedSplitter = -1;

    /// <summary>
    /// Tooltip texts for the collapse button (tooltip0 and tooltip1) and for the splitter strip
    /// (tooltip2 and tooltip3); they stay null until Localize runs.
    /// </summary>
    private string tooltip0;
    private string tooltip1;

    private string tooltip2;
    private string tooltip3;

    /// <summary>
    /// Shared by all instances; loaded by the static constructor and reloaded by
    /// ThemeChangedStatic.
    /// </summary>
    protected static System.Drawing.Image collapserWindowImage;
    protected static System.Drawing.Image expanderWindowImage;
    /// <summary>
    /// Only assigned in ThemeChanged, so Draw needs that call before header decorations can be
    /// painted.
    /// </summary>
    protected SolidBrush elipseBrush;
    protected SolidBrush splitterBrush;
    /// <summary>
    /// Pixel height and coefficient sum cached by the last ResizeWindows, used to scale splitter
    /// drags.
    /// </summary>
    private double windowHeight;
    private double totalWindowsKoef;
    /// <summary>
    /// Backing delegate for the AfterResizeWindows event, invoked through CallAfterResizeWindows.
    /// </summary>
    private Action AfterResizeWindows2;
    private bool splitterDragging;
    private Point lastMouseLocation;

    /// <summary>
    /// Loads the shared collapse and expand images once, before any instance is used.
    /// </summary>
    static ChartWindowsContainerBase()
    {
        ChartWindowsContainerBase.ThemeChangedStatic();
    }

    /// <summary>
    /// Draw all renderes and windows in container.
    /// </summary>
    /// <param name="gr">Context</param>
    /// <param name="advParams"></param>
    public virtual void Draw(Graphics gr, object advParams = null)
    {
        // Top-level renderers paint first, so the windows drawn after them end up on top.
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            this.Renderers[i].Draw(gr, this.mainWindow, this, advParams);
        }
        for (int i = 0; i < this.Windows.Count; i++)
        {
            // An exception while drawing one window is swallowed, so the windows after it are
            // still drawn.
            try
            {
                if (!this.Windows[i].Visible)
                {
                    continue;
                }

                this.Windows[i].Draw(gr, this, advParams);

                // Only secondary windows get the collapse button and splitter strip; the main
                // window's header gets no decoration here.
                if (Windows[i].HeaderVisible)
                {
                    this.Windows[i].GetWindowHeaderRectangle(out var rect, out var r1, out var r2);
                    if (!this.Windows[i].IsMainWindow)
                    {
                        // The collapser image is shown when the window is collapsed and the
                        // expander image when it is open.
                        gr.DrawImageUnscaled(this.Windows[i].Collapsed ? collapserWindowImage : expanderWindowImage, r1);

                        // SmoothingMode is saved and restored so that anti-aliasing applies only
                        // to the three grip dots.
                        var m = gr.SmoothingMode;
                        var r = r2;
                        gr.FillRectangle(splitterBrush, r);
                        gr.SmoothingMode = SmoothingMode.AntiAlias;
                        // Three 3x3 dots with 4 px spacing, at Width/2-5, Width/2-1 and Width/2+3,
                        // so the middle one sits on the strip's horizontal centre.
                        gr.FillEllipse(elipseBrush, new Rectangle(r2.Width / 2 - 1, r2.Y, 3, 3));
                        gr.FillEllipse(elipseBrush, new Rectangle(r2.Width / 2 - 5, r2.Y, 3, 3));
                        gr.FillEllipse(elipseBrush, new Rectangle(r2.Width / 2 + 3, r2.Y, 3, 3));
                        gr.SmoothingMode = m;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Make layout for all windows based on height koef.
    /// </summary>
    public virtual void LayoutWindows()
    {
        ResizeWindows(this.Rectangle.Height);
    }

    /// <summary>
    /// Calculate mon\max for all windows.
    /// </summary>
    public virtual void CalculateMinMax()
    {
        for (int i = 0; i < this.Windows.Count; i++)
        {
            this.Windows[i].CalculateMinMax();
        }
    }

    /// <summary>
    /// Makes layout for all windows based on height koef.
    /// </summary>
    /// <param name="totalH">Total height.</param>
    protected void ResizeWindows(int totalH)
    {
        // First pass: takes header heights out of the shared height and sums the coefficients of
        // visible, non-collapsed windows.
        double allKoef = 0;
        // calculate free and calc summary height koef
        for (int i = 0; i < this.Windows.Count; i++)
        {
            if (this.Windows[i].Visible)
            {
                if (this.Windows[i].HeaderVisible)
                {
                    totalH -= this.Windows[i].HeaderHeight;
                }

                if (!Windows[i].Collapsed)
                {
                    allKoef += this.Windows[i].HeightKoef;
                }
            }
        }

        // set new windows' params
        int currY = 0;
        // Coefficient units per pixel. Example: height 500, a headerless main window with koef 70
        // and a secondary window with a 20 px header and koef 30 give totalH 480, allKoef 100 and
        // onepixel 0.2083.
        var onepixel = allKoef / totalH;
        for (int i = 0; i < this.Windows.Count; i++)
        {
            this.Windows[i].Rectangle.X = 0;
            this.Windows[i].Rectangle.Width = this.Rectangle.Width;

            var w = this.Windows[i];

            // Windows are stacked top to bottom; hidden windows get zero height at the current Y
            // and take no space.
            w.Rectangle.Y = currY;
            if (!w.Visible)
            {
                w.Rectangle.Height = 0;
            }
            else
            {
                // Continuing the example, the main window gets round(70/0.2083) = 336 px and the
                // secondary gets 144 + 20 = 164 px, which fills all 500 px. A collapsed window
                // keeps only its header.
                w.Rectangle.Height = (this.Windows[i].Collapsed ? 0 : (int)Math.Round(w.HeightKoef / onepixel)) +
                                     (this.Windows[i].HeaderVisible ? this.Windows[i].HeaderHeight : 0);
            }

            currY += w.Rectangle.Height;

            w.OnLayout();
        }
        // Cached for ProcessMouseMove, which turns a pixel drag into a coefficient change.
        this.windowHeight = totalH;
        this.totalWindowsKoef = allKoef;
        this.CallAfterResizeWindows();
    }


    public event Action AfterResizeWindows
    {
        add
        {
            // Lock-free subscribe: the combined delegate is written only if the field still holds
            // the value that was read, and otherwise it retries with the newer value. Remove works
            // the same way.
            Action initialHandler = this.AfterResizeWindows2;
            Action action;
            do
            {
                action = initialHandler;
                Action value2 = (Action)Delegate.Combine(action, value);
                initialHandler = System.Threading.Interlocked.CompareExchange(ref this.AfterResizeWindows2, value2, action);
            }
            while ((object)initialHandler != action);
        }
        remove
        {
            Action initialHandler = this.AfterResizeWindows2;
            Action action;
            do
            {
                action = initialHandler;
                var value2 = (Action)Delegate.Remove(action, value);
                initialHandler = System.Threading.Interlocked.CompareExchange(ref this.AfterResizeWindows2, value2, action);
            }
            while ((object)initialHandler != action);
        }
    }

    protected void CallAfterResizeWindows()
    {
        this.AfterResizeWindows2?.Invoke();
    }

    /// <summary>
    /// Process windows and renderers mouse move events.
    /// </summary>
    /// <param name="e">Native mouse event args.</param>
    /// <returns>Process result.</returns>
    public virtual bool ProcessMouseMove(ChartMouseNativeEventArgs e)
    {
        try
        {
            var myEvent = false;
            // Every top-level renderer sees the move, even after one has claimed it; their results
            // are OR-ed together.
            for (int i = 0; i < this.Renderers.Count; i++)
            {
                myEvent |= this.Renderers[i].ProcessMouseMove(e);
            }

            if (myEvent)
            {
                return myEvent;
            }

            for (int i = 0; i < this.Windows.Count; i++)
            {
                foreach (var renderer in this.Windows[i].GetAllRenderers)
                {
                    myEvent = renderer.ProcessMouseMove(e);
                    if (myEvent)
                    {
                        return myEvent;
                    }
                }

                // The drag is applied only after no window renderer has claimed the move, and only
                // for a splitter index above zero.
                if (this.splitterDragging && this.Windows.Count > 1 && this.draggedSplitter > 0)
                {
                    // Vertical movement since the previous event; a positive value means the mouse
                    // moved down.
                    var h = e.Location.Y - this.lastMouseLocation.Y;
                    // Dragging a collapsed window's splitter upward reopens it.
                    if (this.Windows[draggedSplitter].Collapsed && h < 0)
                    {
                        this.Windows[draggedSplitter].Collapsed = false;
                    }

                    // Example: totalWindowsKoef 100, windowHeight 480, a 24 px drag down and two
                    // windows give 100 * 0.05 / 2 = 2.5 coefficient units.
                    var quantum = this.totalWindowsKoef * (h / this.windowHeight) / Windows.Count;
                    // i1 is the first non-collapsed window at or below the dragged splitter, and
                    // i2 the nearest non-collapsed window above it.
                    var i1 = draggedSplitter;
                    while (this.Windows.Count > i1 && this.Windows[i1].Collapsed)
                    {
                        i1++;
                    }
                    var i2 = draggedSplitter - 1;
                    while (this.Windows[i2].Collapsed)
                    {
                        i2--;
                    }

                    // Nothing below can be resized, so the move is only reported as handled.
                    if (i1 == this.Windows.Count || i1 == i2)
                    {
                        return true;
                    }
                    // The lower window gives up quantum and the upper one gains it. When the lower
                    // window falls under 10, it is clamped to 10 and collapsed.
                    this.Windows[i1].HeightKoef -= quantum;
                    if (this.Windows[i1].HeightKoef < 10)
                    {
                        this.Windows[i1].HeightKoef = 10;
                        this.Windows[i1].Collapsed = true;
                    }
                    this.Windows[i2].HeightKoef += quantum;
                    if (Windows[i2].HeightKoef < 10)
                    {
                        // A secondary window above that shrinks under 10 collapses. The main
                        // window instead has the change undone and the drag ended.
                        if (!this.Windows[i2].IsMainWindow)
                        {
                            this.Windows[i2].HeightKoef = 10;
                            this.Windows[i2].Collapsed = true;
                        }
                        else
                        {
                            this.Windows[i1].HeightKoef += quantum;
                            this.Windows[i2].HeightKoef -= quantum;
                            this.splitterDragging = false;
                        }
                    }

                    // Reapplies layout with the new coefficients and asks the host to repaint.
                    this.LayoutWindows();
                    e.NeedRedraw = true;
                }
            }
        }
        finally
        {
            // Runs on every exit path, so the next move's delta is always measured from this
            // event.
            this.lastMouseLocation = e.Location;
        }
        // A splitter drag is signalled through e.NeedRedraw rather than through the return value.
        return false;
    }


    /// <summary>
    /// Process windows renderers chart dragging events.
    /// </summary>
    /// <param name="e">Native mouse event args.</param>
    /// <returns>Process result.</returns>
    public virtual bool ProcessChartDragging(ChartMouseNativeEventArgs e)
    {
        // The first window renderer that claims the drag stops the search; top-level renderers do
        // not take part.
        for (int i = 0; i < this.Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                var myEvent = renderer.ProcessChartDragging(e);
                if (myEvent)
                {
                    return myEvent;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Process windows and renderers mousedown events.
    /// </summary>
    /// <param name="e">Native mouse event args.</param>
    /// <returns>Process result.</returns>
    public virtual bool ProcessMouseDown(ChartMouseNativeEventArgs e)
    {

        var myEvent = false;
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            myEvent = this.Renderers[i].ProcessMouseDown(e);
            if (myEvent)
            {
                return myEvent;
            }
        }

        for (int i = 0; i < this.Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                myEvent = renderer.ProcessMouseDown(e);
                if (myEvent)
                {
                    return myEvent;
                }
            }

            // With no renderer claiming the press, a press on a secondary window's splitter strip
            // starts a drag for that window.
            if (!this.Windows[i].IsMainWindow)
            {
                this.Windows[i].GetWindowHeaderRectangle(out var rect, out var r1, out var r2);
                if (r2.Contains(e.Location))
                {
                    this.lastMouseLocation = e.Location;
                    this.splitterDragging = true;
                    this.draggedSplitter = i;
                    return true;
                }
            }
        }


        return myEvent;
    }

    /// <summary>
    /// Process windows and renderers mouseup events.
    /// </summary>
    /// <param name="e">Native mouse event args.</param>
    /// <returns>Process result.</returns>
    public virtual bool ProcessMouseUp(ChartMouseNativeEventArgs e)
    {
        // Any mouse up ends a splitter drag before the renderers are asked.
        this.splitterDragging = false;
        var myEvent = false;
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            myEvent = this.Renderers[i].ProcessMouseUp(e);
            if (myEvent)
            {
                return myEvent;
            }
        }

        for (int i = 0; i < this.Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                myEvent = renderer.ProcessMouseUp(e);
                if (myEvent)
                {
                    return myEvent;
                }
            }
        }

        return myEvent;
    }

    /// <summary>
    /// Process windows and renderers keydown events.
    /// </summary>
    /// <param name="e">Native key event args.</param>
    public virtual void OnKeyDown(NativeKeyEventArgs e)
    {
        // A key press also cancels a splitter drag in progress.
        this.splitterDragging = false;
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            this.Renderers[i].OnKeyDown(e);
        }

        for (int i = 0; i < this.Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                renderer.OnKeyDown(e);
            }
        }
    }

    /// <summary>
    /// Process windows and renderers keyup events.
    /// </summary>
    /// <param name="e">Native key event args</param>
    public virtual void OnKeyUp(NativeKeyEventArgs e)
    {
        this.splitterDragging = false;
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            this.Renderers[i].OnKeyUp(e);
        }

        for (int i = 0; i < this.Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                renderer.OnKeyUp(e);
            }
        }
    }

    /// <summary>
    /// Process mouse double click events for windows.
    /// </summary>
    /// <param name="e">Native mouse event args.</param>
    /// <returns>Process result.</returns>
    public virtual bool ProcessMouseDoubleClick(ChartMouseNativeEventArgs e)
    {
        var myEvent = false;
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            myEvent = this.Renderers[i].ProcessMouseDoubleClick(e);
            if (myEvent)
            {
                return myEvent;
            }
        }

        for (int i = 0; i < this.Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                myEvent = renderer.ProcessMouseDoubleClick(e);
                if (myEvent)
                {
                    return myEvent;
                }
            }

            if (!this.Windows[i].IsMainWindow)
            {
                this.Windows[i].GetWindowHeaderRectangle(out var r, out var r1, out var r2);
                // A double click on the collapse button toggles collapse and is claimed.
                if (r1.Contains(e.Location))
                {
                    this.Windows[i].Collapsed = !this.Windows[i].Collapsed;
                    this.LayoutWindows();
                    return true;
                }

                // Outside the splitter strip, a click within 4 px vertically of the strip's top
                // edge still counts; anything farther moves on to the next window.
                if (!r2.Contains(e.Location))
                {
                    if (Math.Abs(e.Location.Y - r2.Y) > 4)
                    {
                        continue;
                    }
                }

                // A double click on or near the splitter toggles collapse and relays out. The loop
                // then keeps going and the method returns the renderers' result, not true.
                this.Windows[i].Collapsed = !this.Windows[i].Collapsed;
                this.LayoutWindows();
            }
        }
        return myEvent;
    }

    /// <summary>
    /// Process mouse click events for windows.
    /// </summary>
    /// <param name="e">Native mouse event args.</param>
    /// <returns>Process result.</returns>
    public virtual bool ProcessMouseClick(ChartMouseNativeEventArgs e)
    {
        var myEvent = false;
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            myEvent = this.Renderers[i].ProcessMouseClick(e);
            if (myEvent)
            {
                return myEvent;
            }
        }

        for (int i = 0; i < this.Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                myEvent = renderer.ProcessMouseClick(e);
                if (myEvent)
                {
                    return myEvent;
                }
            }
        }

        return myEvent;
    }

    /// <summary>
    /// Process windows and renderers mouse wheel event.
    /// </summary>
    public virtual bool ProcessMouseWheel(NativeMouseEventArgs e)
    {
        var myEvent = false;
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            myEvent = this.Renderers[i].ProcessMouseWheel(e);
            if (myEvent)
            {
                return myEvent;
            }
        }

        for (int i = 0; i < this.Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                myEvent = renderer.ProcessMouseWheel(e);
                if (myEvent)
                {
                    return myEvent;
                }
            }
        }

        return myEvent;
    }

    /// <summary>
    /// Processes mouse enter event.
    /// </summary>
    /// <param name="e">Native mouse event args.</param>
    public virtual void ProcessMouseEnter(NativeMouseEventArgs e)
    {
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            this.Renderers[i].ProcessMouseEnter(e);
        }

        for (int i = 0; i < this.Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                renderer.ProcessMouseEnter(e);
            }
        }
    }

    /// <summary>
    /// Processes mouse leave event.
    /// </summary>
    /// <param name="e">>Native mouse event args.</param>
    public virtual void ProcessMouseLeave(NativeMouseEventArgs e)
    {
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            this.Renderers[i].ProcessMouseLeave(e);
        }

        for (int i = 0; i < this.Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                renderer.ProcessMouseLeave(e);
            }
        }
    }

    /// <summary>
    /// Get context menu.
    /// </summary>
    /// <param name="e">Mouse event args.</param>
    /// <param name="chart"></param>
    /// <returns>Context menu.</returns>
    public virtual NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart)
    {
        NativeContextMenu m = null;
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            m = this.Renderers[i].GetContextMenu(e, chart);
            if (m != null)
            {
                return m;
            }
        }

        for (int i = 0; i < this.Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                m = renderer.GetContextMenu(e, chart);
                if (m != null)
                {
                    return m;
                }
            }
        }
        return m;
    }

    /// <summary>
    /// Get cursor.
    /// </summary>
    /// <param name="e">Native mouse event args.</param>
    /// <returns>Cursor for handle.</returns>
    public virtual NativeCursors GetCursor(ChartMouseNativeEventArgs e)
    {
        // Unlike the other handlers, windows are checked before top-level renderers here.
        var result = NativeCursors.None;
        for (int i = 0; i < Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                result = renderer.GetCursor(e);
                if (result != NativeCursors.None)
                {
                    return result;
                }
            }

            // Over a secondary window's header, the collapse button shows a hand cursor and the
            // splitter strip shows a horizontal-split cursor.
            if (!this.Windows[i].IsMainWindow)
            {
                this.Windows[i].GetWindowHeaderRectangle(out var r, out var r1, out var r2);
                if (r1.Contains(e.Location))
                {
                    return NativeCursors.Hand;
                }

                if (r2.Contains(e.Location))
                {
                    return NativeCursors.HSplit;
                }
            }
        }

        // Top-level renderers are asked only when no window produced a cursor.
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            result = this.Renderers[i].GetCursor(e);
            if (result != NativeCursors.None)
            {
                return result;
            }
        }

        return result;
    }

    /// <summary>
    /// Get tooltiptext for handle.
    /// </summary>
    /// <param name="e">Native mouse event args.</param>
    /// <returns>Tooltiptext for handle.</returns>
    public virtual string GetTooltip(ChartMouseNativeEventArgs e)
    {
        string result = null;
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            result = this.Renderers[i].GetTooltip(e);
            if (result != null)
            {
                return result;
            }
        }

        for (int i = 0; i < this.Windows.Count; i++)
        {
            foreach (var renderer in this.Windows[i].GetAllRenderers)
            {
                result = renderer.GetTooltip(e);
                if (result != null)
                {
                    return result;
                }
            }

            if (!this.Windows[i].IsMainWindow)
            {
                this.Windows[i].GetWindowHeaderRectangle(out var r, out var r1, out var r2);
                // Over the collapse button, tooltip0 is shown when the window is collapsed and
                // tooltip1 when it is open.
                if (r1.Contains(e.Location))
                {
                    return this.Windows[i].Collapsed ? this.tooltip0 : this.tooltip1;
                }

                // The same 4 px vertical tolerance around the splitter as in
                // ProcessMouseDoubleClick, so tooltips match where a double click acts.
                if (!r2.Contains(e.Location))
                {
                    if (Math.Abs(e.Location.Y - r2.Y) > 4)
                    {
                        continue;
                    }
                }

                // On or near the splitter, tooltip2 is shown when the window is collapsed and
                // tooltip3 when it is open.
                return this.Windows[i].Collapsed ? this.tooltip2 : this.tooltip3;
            }
        }

        return result;
    }

    /// <summary>
    /// Dispose handle.
    /// </summary>
    public virtual void Dispose()
    {
        // Disposes every renderer and window and then empties both lists, so a later event loop
        // finds nothing to call.
        this.mainWindow = null;
        for (int i = 0; i < this.Renderers.Count; i++)
        {
            this.Renderers[i].Dispose();
        }
        this.Renderers.Clear();

        for (int i = 0; i < this.Windows.Count; i++)
        {
            this.Windows[i].Dispose();
        }
        this.Windows.Clear();
    }


    public virtual void ThemeChanged(bool applyToTable)
    {
        // Brushes are rebuilt from the current theme: text colour for the grip dots, background
        // colour for the splitter strip.
        this.elipseBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
        this.splitterBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
        for (int i = 0; i < this.Windows.Count; i++)
        {
            this.Windows[i].ThemeChanged(applyToTable);
        }

        for (int i = 0; i < this.Renderers.Count; i++)
        {
            this.Renderers[i].ThemeChanged(applyToTable);
        }
    }

    public static void ThemeChangedStatic(bool applyToTable = true)
    {
        // Static so one pair of bitmaps serves all containers; it must be called again for them to
        // follow a theme change.
        collapserWindowImage = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.CollapserWindow.svg", false);
        expanderWindowImage = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.ExpanderWindow.svg", false);
    }


    public void Localize()
    {
        for (int i = 0; i < this.Windows.Count; i++)
        {
            this.Windows[i].Localize();
        }

        for (int i = 0; i < this.Renderers.Count; i++)
        {
            this.Renderers[i].Localize();
        }

        // The tooltip texts are rebuilt here, so they follow the current language after each
        // Localize call.
        this.tooltip0 = loc._("Expand [DoubleClick]");
        this.tooltip1 = loc._("Collapse [DoubleClick]");

        this.tooltip2 = loc._("Show [DoubleClick]");
        this.tooltip3 = loc._("Hide [DoubleClick]");
    }

    /// <summary>
    /// Returns zero at this level; the method is virtual so derived containers can return another
    /// height.
    /// </summary>
    public virtual int GetXScaleHeight()
    {
        return 0;
    }
    /// <summary>
    /// Whether the crosshair should give way to the window dividers: a divider is being dragged,
    /// or the point is on a secondary window's splitter strip.
    /// </summary>
    public bool ShouldHideCrosshair(Point p)
    {
        if (this.splitterDragging)
            return true;

        for (int i = 0; i < this.Windows.Count; i++)
        {
            var window = this.Windows[i];
            // Only visible secondary windows with a visible header have a splitter strip to test.
            if (window.IsMainWindow || !window.Visible || !window.HeaderVisible)
                continue;

            window.GetWindowHeaderRectangle(out _, out _, out var splitter);
            if (splitter.Contains(p))
                return true;
        }

        return false;
    }
}
