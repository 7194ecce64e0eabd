/*
 * Lays out, paints and handles mouse input for a toolbar whose items are drawn into an off-screen
 * buffer. Items added through AddItem or InsertItem are split into left and right lists. Draw
 * places the right items inward from the far edge, then fills the remaining span with left items
 * under a clip. When AllowScrolling is on, Draw also measures how far the left items overflow into
 * NotFitedPixels and shifts them by the scroll value. Hit testing, hover and click state, the
 * scroll arrows and the wheel all read the rectangles and overflow left by the last Draw, so input
 * follows what was painted. Render only hands out the buffer's current image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
// ReSharper disable VirtualMemberCallInConstructor

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar;

public class ToolBarRenderer : Renderer
{
    private const int DefaultSize = 24;
    /// <summary>
    /// The two arrows are not in items: Draw positions them over the ends of the left-item area,
    /// HitTest checks them first, and their clicks scroll by half the control's length.
    /// </summary>
    protected ToolBarRendererScrollArrowItem leftArrow;
    protected ToolBarRendererScrollArrowItem rightArrow;
    /// <summary>
    /// Off-screen image painted by the Draw callback; hover, click, scroll, resize and theme
    /// changes set its IsDirty flag to request a repaint.
    /// </summary>
    BufferedGraphic bufferedGraphic;
    /// <summary>
    /// Last non-zero size seen by OnResize; Draw lays out against these values and ScrollByPage
    /// halves them for its step.
    /// </summary>
    int controlWidth;
    int controlHeight;
    int bufferWidth;
    int bufferHeight;
    ToolBarRendererPlacingType placingType;
    /// <summary>
    /// Change these only through the HoverItem and LastMouseDownItem properties so that each item's
    /// State stays in step with them.
    /// </summary>
    ToolBarRendererBaseItem hoverItem; //HoverItem
    ToolBarRendererBaseItem lastMouseDownItem; //LastMouseDownItem
    /// <summary>
    /// Both are null while BackgroundColor is Color.Empty.
    /// </summary>
    SolidBrush backgroundBrush; //BackgroundBrush
    Pen backgroundPen;    //BackgroundPen
    protected List<ToolBarRendererBaseItem> items
    {
        get => allItems;
        set => allItems = value;
    }
    protected List<ToolBarRendererBaseItem> leftItems
    {
        get => leftItemsCache;
        set => leftItemsCache = value;
    }
    protected List<ToolBarRendererBaseItem> rightItems
    {
        get => rightItemsCache;
        set => rightItemsCache = value;
    }
    /// <summary>
    /// Returns a copy, so editing it leaves the toolbar unchanged; AddItem, InsertItem and
    /// RemoveItem also rebuild the left and right lists.
    /// </summary>
    public List<ToolBarRendererBaseItem> Items => new(items);
    /// <summary>
    /// Both arrow flags use NotFitedPixels and the scroll value as last set by Draw, so they appear
    /// only after a draw with AllowScrolling on. The left arrow shows once scrolled past the start;
    /// the right one shows until the scroll reaches the overflow, so with 162 pixels over it hides
    /// at 162.
    /// </summary>
    public bool IsLeftArrowVisible => AllowScrolling && NotFitedPixels > 0 && CurrentScrolledValue > 0;
    public bool IsRightArrowVisible => AllowScrolling && NotFitedPixels > 0 && CurrentScrolledValue != NotFitedPixels;
    public NativeThickness Padding
    {
        get => padding;
        set => padding = value;
    }
    /// <summary>
    /// Gets or sets value, that determines placing type: horizontal or vertical.
    /// </summary>
    public ToolBarRendererPlacingType PlacingType
    {
        get => placingType;
        set => placingType = value;
    }
    private List<ToolBarRendererBaseItem> allItems = new();
    private List<ToolBarRendererBaseItem> leftItemsCache = new();
    private List<ToolBarRendererBaseItem> rightItemsCache = new();
    private NativeThickness padding = new();
    private Color backgroundColor = Color.Empty;
    /// <summary>
    /// Reads false and ignores writes while there is no native control.
    /// </summary>
    [Bindable("visible")]
    public bool Visible
    {
        get => NativeControl?.Visible ?? false;
        set
        {
            if (NativeControl == null)
                return;
            NativeControl.Visible = value;
        }
    }


    /// <summary>
    /// Gets or sets item, that is under mouse cursor.
    /// </summary>
    protected ToolBarRendererBaseItem HoverItem
    {
        get => hoverItem;
        // The old item falls back to Clicked if it is still the pressed one, else None; the new
        // one becomes Clicked or Hover by the same rule, so a pressed item keeps its pressed look
        // while the pointer passes over and off it.
        set
        {
            //visual state
            if (hoverItem != null)
                hoverItem.State = hoverItem == lastMouseDownItem ? ToolBarRendererBaseItemState.Clicked : ToolBarRendererBaseItemState.None;
            hoverItem = value;
            //visual state
            if (hoverItem != null)
                hoverItem.State = hoverItem == lastMouseDownItem ? ToolBarRendererBaseItemState.Clicked : ToolBarRendererBaseItemState.Hover;
        }
    }
    /// <summary>
    /// Gets or sets value, that represents item, that was last clicked.
    /// </summary>
    protected ToolBarRendererBaseItem LastMouseDownItem
    {
        get => lastMouseDownItem;
        // The released item returns to Hover if the pointer is still on it, else None; a newly
        // pressed item is always Clicked.
        set
        {
            //visual state
            if (lastMouseDownItem != null)
                lastMouseDownItem.State = lastMouseDownItem == HoverItem ? ToolBarRendererBaseItemState.Hover : ToolBarRendererBaseItemState.None;
            lastMouseDownItem = value;
            //visual state
            if (lastMouseDownItem != null)
                lastMouseDownItem.State = ToolBarRendererBaseItemState.Clicked;
        }
    }
    /// <summary>
    /// Gets or sets background color of control.
    /// </summary>
    public Color BackgroundColor
    {
        get => backgroundColor;
        set
        {
            backgroundColor = value;
            // Color.Empty clears the brush and pen, so DrawBackGround then fills nothing.
            if (backgroundColor.IsEmpty)
            {
                backgroundBrush = null;    //BackgroundBrush
                backgroundPen = null;    //BackgroundPen
                return;
            }
            backgroundBrush = new SolidBrush(backgroundColor);
            backgroundPen = new Pen(backgroundColor);
        }
    }
    /// <summary>
    /// Initializes new instance of ToolBarRenderer class.
    /// </summary>
    public ToolBarRenderer(IRenderingNativeControl native) : base(native)
    {
        SubscribeNativeEvents(native);
        // Draw is handed to the buffer as its painting callback, and the buffer starts flagged
        // dirty.
        bufferedGraphic = new(Draw, Refresh, native.DisposeImage, native.IsDisplayed, BufferedGraphicRequiredThreadType.LowPriority);
        bufferedGraphic.IsDirty = true;
        leftArrow = new ToolBarRendererScrollArrowItem();
        leftArrow.OnMouseClick += LeftArrow_OnMouseClick; //left arrow scrolling
        rightArrow = new ToolBarRendererScrollArrowItem();
        rightArrow.OnMouseClick += RightArrow_OnMouseClick; //right arrow scrolling

        // Must come after the arrows are created, because OnThemeChanged themes them and copies
        // the background colour onto them. Since it is virtual, a derived override runs here
        // before that class's own constructor body.
        OnThemeChanged();
    }
    /// <summary>
    /// Initializes control.
    /// </summary>
    public virtual void Initialize() 
    { }

    private void SubscribeNativeEvents(IRenderingNativeControl native)
    {
        native.MouseDownNative += ProcessMouseDown;
        native.MouseMoveNative += ProcessMouseMove;
        native.MouseUpNative += ProcessMouseUp;
        native.MouseWheelNative += ProcessMouseWheel;
        native.MouseEnterNative += ProcessMouseEnter;
        native.MouseLeaveNative += ProcessMouseLeave;
    }
    #region Draw
    protected virtual void DrawBackGround(Graphics gr, Rectangle clientRectangle)
    {
        // Also used as the whole fallback when Draw's layout throws.
        if (backgroundBrush != null)
            gr.FillRectangle(backgroundBrush, clientRectangle);
    }
    protected virtual void Draw(Graphics gr)
    {
        // Every item's ClientRectangle is recomputed in this one pass, and HitTest later reads
        // those rectangles. Horizontally, right items stack leftward from the right padding: at
        // width 500 with Padding.Right 4, items 30 and 20 wide with Padding 2 sit at X 466 and
        // 444, leaving rightMargin 442.
        Rectangle cr = new(0, 0, controlWidth, controlHeight);

        try
        {
            DrawBackGround(gr, cr);
            if (PlacingType == ToolBarRendererPlacingType.Horizontal)
            {
                //Right aligned items
                int rightPos = cr.Width - (int)Padding.Right;	//current right position
                int top = (int)Padding.Top;

                for (int i = 0; i < rightItems.Count; i++)
                {
                    var item = rightItems[i];
                    if (!item.Visible)
                        continue;

                    item.CalcClientRectangle(rightPos, top, gr);
                    // CalcClientRectangle was given the right edge as x, so subtracting the width
                    // makes rightPos the item's right edge.
                    item.ClientRectangle.X -= item.ClientRectangle.Width;
                    item.Draw(gr);
                    rightPos -= item.ClientRectangle.Width + item.Padding;
                }

                int rightMargin = rightPos;

                //Left aligned items
                int leftPos = (int)Padding.Left;	//current left position
                top = (int)Padding.Top;

                var originalClip = gr.ClipBounds;

                // If the right items use up all the space past the left padding, no left item and
                // no arrow is drawn.
                if (leftPos < rightMargin)
                {
                    var clientRect = new Rectangle(leftPos, 0, rightMargin - leftPos, cr.Height);

                    // The clip keeps overflowing or scrolled left items from painting over right
                    // items or the padding.
                    gr.SetClip(clientRect);

                    try
                    {
                        if (AllowScrolling)
                        {
                            //Determining the toolbar width required to put all items inside.
                            int currentPos = leftPos;
                            // This first pass only measures the items, drawing nothing.
                            for (int i = 0; i < leftItems.Count; i++)
                            {
                                var item = leftItems[i];
                                if (!item.Visible)
                                    continue;
                                item.CalcClientRectangle(currentPos, top, gr);
                                currentPos += item.ClientRectangle.Width + item.Padding;
                            }

                            // The overflow is measured against the smaller of the padded width
                            // and rightMargin, so the space taken by right items is counted.
                            int widthRequired = (int)(currentPos - Math.Min(cr.Width - Padding.Right, rightMargin));
                            // With leftPos 4 and left items totalling 600 including padding,
                            // currentPos is 604, and against rightMargin 442 that leaves 162
                            // pixels over. A fit clamps to 0, which also pulls the scroll value
                            // back through the NotFitedPixels setter.
                            NotFitedPixels = widthRequired > 0 ? widthRequired : 0;

                            // Moving the start back by the scroll value shifts every left item: at
                            // 162 the start becomes -158 and the last item ends at 442.
                            leftPos -= CurrentScrolledValue;
                        }

                        for (int i = 0; i < leftItems.Count; i++)
                        {
                            var item = leftItems[i];
                            if (!item.Visible)
                                continue;
                            item.CalcClientRectangle(leftPos, top, gr);
                            item.Draw(gr);
                            leftPos += item.ClientRectangle.Width + item.Padding;
                        }

                        //Draw scroll arrows
                        if (IsLeftArrowVisible)
                        {
                            leftArrow.CalcClientRectangle(clientRect.X, top, gr);
                            leftArrow.ArrowGlyph = ToolbarArrow.Left;
                            leftArrow.Draw(gr);
                        }
                        if (IsRightArrowVisible)
                        {
                            // The x uses the width the arrow kept from its previous calculation,
                            // because CalcClientRectangle for this draw runs after it.
                            rightArrow.CalcClientRectangle(clientRect.Right - rightArrow.ClientRectangle.Width, top, gr);
                            rightArrow.ArrowGlyph = ToolbarArrow.Right;
                            rightArrow.Draw(gr);
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Restored even when the empty catch above swallows an exception, so the
                        // clip never stays narrowed for later drawing on this Graphics.
                        gr.SetClip(originalClip);
                    }
                }
            }
            else
            {
                //Right aligned items
                int bottomPos = cr.Height - (int)Padding.Bottom; //current bottom position
                // The vertical layout mirrors the horizontal one: right-aligned items stack upward
                // from the bottom padding, bottomMargin closes the clipped area, and the arrows
                // sit at its top and bottom.
                int left = (int)Padding.Left;

                for (int i = 0; i < rightItems.Count; i++)
                {
                    var item = rightItems[i];
                    if (!item.Visible)
                        continue;

                    item.CalcClientRectangle(left, bottomPos, gr);
                    // The item was placed from its bottom edge, so its height is subtracted, as
                    // the width is in the horizontal case.
                    item.ClientRectangle.Y -= item.ClientRectangle.Height;
                    item.Draw(gr);
                    bottomPos -= item.ClientRectangle.Height + item.Padding;
                }

                int bottomMargin = bottomPos;

                //Left aligned items
                int topPos = (int)Padding.Top;	//current top position
                left = (int)Padding.Left;

                var originalClip = gr.ClipBounds;

                if (topPos < bottomMargin)
                {
                    var clientRect = new Rectangle(0, topPos, cr.Width, bottomMargin - topPos);

                    gr.SetClip(clientRect);

                    try
                    {
                        if (AllowScrolling)
                        {
                            //Determining the toolbar height required to put all items inside.
                            int currentPos = topPos;
                            for (int i = 0; i < leftItems.Count; i++)
                            {
                                var item = leftItems[i];
                                if (!item.Visible)
                                    continue;
                                item.CalcClientRectangle(left, currentPos, gr);
                                currentPos += item.ClientRectangle.Height + item.Padding;
                            }

                            // The overflow is measured against the smaller of the padded height
                            // and bottomMargin, so space taken by bottom items counts here, as in
                            // the horizontal case.
                            int widthRequired = (int)(currentPos - Math.Min(cr.Height - Padding.Bottom, bottomMargin));
                            // widthRequired holds the overflow along the height here; the
                            // horizontal example applies with heights in place of widths.
                            NotFitedPixels = widthRequired > 0 ? widthRequired : 0;

                            topPos -= CurrentScrolledValue;
                        }

                        for (int i = 0; i < leftItems.Count; i++)
                        {
                            var item = leftItems[i];
                            if (!item.Visible)
                                continue;
                            item.CalcClientRectangle(left, topPos, gr);
                            item.Draw(gr);
                            topPos += item.ClientRectangle.Height + item.Padding;
                        }

                        //Draw scroll arrows
                        if (IsLeftArrowVisible)
                        {
                            leftArrow.CalcClientRectangle(left, clientRect.Y, gr);
                            leftArrow.ArrowGlyph = ToolbarArrow.Top;
                            leftArrow.Draw(gr);
                        }
                        if (IsRightArrowVisible)
                        {
                            rightArrow.CalcClientRectangle(left, clientRect.Bottom - rightArrow.ClientRectangle.Height, gr);
                            rightArrow.ArrowGlyph = ToolbarArrow.Bottom;
                            rightArrow.Draw(gr);
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        gr.SetClip(originalClip);
                    }
                }
            }
        }
        catch
        {
            // Any failure outside the inner try repaints only the background, so the exception
            // does not leave the buffer's callback.
            DrawBackGround(gr, cr);
        }
    }
    #endregion
    public override void OnResize()
    {
        // A zero width or height is ignored, which keeps the last usable size for Draw and for the
        // buffer.
        base.OnResize();
        var clientRectangle = Bounds;
        if (clientRectangle.Width == 0 || clientRectangle.Height == 0)
            return;

        controlWidth = clientRectangle.Width;
        controlHeight = clientRectangle.Height;

        if (PlacingType == ToolBarRendererPlacingType.Horizontal)
        {
            // The arrows span the bar's thickness: a 30-pixel-high horizontal bar with top and
            // bottom padding of 3 gets 24-pixel-high arrows.
            int newElementHeight = controlHeight - (int)(Padding.Top + Padding.Bottom);
            leftArrow.ClientRectangle.Height = newElementHeight;
            rightArrow.ClientRectangle.Height = newElementHeight;
        }
        else if (PlacingType == ToolBarRendererPlacingType.Vertical)
        {
            int newElementWidth = controlWidth - (int)(Padding.Left + Padding.Right);
            leftArrow.ClientRectangle.Width = newElementWidth;
            rightArrow.ClientRectangle.Width = newElementWidth;
        }
        try
        {
            bufferWidth = clientRectangle.Width;
            bufferHeight = clientRectangle.Height;
            if (bufferWidth > 0 && bufferHeight > 0)
            {
                bufferedGraphic.Resize(bufferWidth, bufferHeight);
                bufferedGraphic.IsDirty = true;
            }
        }
        catch { }
    }

    public override nint Render()
    {
        // Returns the buffer's current image handle without drawing anything itself.
        return bufferedGraphic.CurrentImage;
    }
    public override void Dispose()
    {
        // The toolbar disposes every item it holds, so items are not reused after it is disposed;
        // the arrows are unhooked from their click handlers before their own disposal.
        bufferedGraphic?.Dispose();
        foreach(var item in items)
            item.Dispose();
        base.Dispose();
        if (leftArrow != null)
        {
            leftArrow.OnMouseClick -= LeftArrow_OnMouseClick; //left arrow scrolling
            leftArrow?.Dispose();
        }
        if (rightArrow != null)
        {
            rightArrow.OnMouseClick -= RightArrow_OnMouseClick; //right arrow scrolling
            rightArrow?.Dispose();
        }
    }
    /// <summary>
    /// Returns item of toolbar at specified location.
    /// Returns null, if no item located at point.
    /// </summary>
    public virtual ToolBarRendererBaseItem HitTest(int x, int y)
    {
        // Reads the rectangles from the last Draw. Arrows are checked first because they are
        // painted over left items. Right items come before left ones, because scrolled or
        // overflowing left items keep rectangles under the right items even though the clip hides
        // them.
        if (IsLeftArrowVisible && leftArrow.HitTest(x, y))
            return leftArrow;
        if (IsRightArrowVisible && rightArrow.HitTest(x, y))
            return rightArrow;

        for (int i = 0; i < rightItems.Count; i++)
        {
            var item = rightItems[i];
            if (!item.Visible)
                continue;
            if (item.HitTest(x, y))
                return item;
        }

        for (int i = 0; i < leftItems.Count; i++)
        {
            var item = leftItems[i];
            if (!item.Visible)
                continue;
            if (item.HitTest(x, y))
                return item;
        }

        return null;
    }
    /// <summary>
    /// Invalidates Background image
    /// </summary>
    public void BGisDirty()
    {
        // Same flag the mouse, scroll and theme paths set; it is needed after AddItem or
        // RemoveItem, which do not set it themselves.
        bufferedGraphic.IsDirty = true;
    }
    /// <summary>
    /// Adds item at the end of items list.
    /// </summary>
    public void AddItem(ToolBarRendererBaseItem item)
    {
        // A null item is ignored. Duplicates are not checked, so adding an item twice places it in
        // the lists twice.
        if (item == null)
            return;

        AttachItem(item);

        // A left item added here draws after the existing left items, and a right item lands
        // furthest right once UpdateLeftRightItemsCache reverses its list.
        items.Add(item);

        UpdateLeftRightItemsCache();
    }
    /// <summary>
    /// Removes specified item.
    /// </summary>
    public void RemoveItem(ToolBarRendererBaseItem item)
    {
        if (item == null)
            return;

        // The item is detached even when it is not in the list, in which case List.Remove just
        // returns false.
        DetachItem(item);

        items.Remove(item);

        UpdateLeftRightItemsCache();
    }
    /// <summary>
    /// Inserts item before specified index.
    /// Index starts from 0.
    /// </summary>
    public void InsertItem(ToolBarRendererBaseItem item, int index)
    {
        if (item == null)
            return;
        AttachItem(item);

        // Valid indexes run from 0 to Count, and Count appends.
        items.Insert(index, item);

        UpdateLeftRightItemsCache();
    }

    private Point ToScreen(Point point)
    {
        return PointToScreen(point.X, point.Y);
    }
    #region Mouse handling
    protected virtual void ProcessMouseLeave(NativeMouseEventArgs obj)
    {
        // Clearing the hover returns the item to None, or to Clicked while it is still pressed.
        if (HoverItem != null)
        {
            HoverItem.ProcessMouseLeave(obj);
            HoverItem = null;
            BGisDirty();
        }
        //Tooltip support
        NativeControl.ToolTip = string.Empty;
    }
    protected virtual void ProcessMouseEnter(NativeMouseEventArgs obj)
    { 
    }
    protected virtual void ProcessMouseMove(NativeMouseEventArgs e)
    {
        var hitItem = HitTest(e.Location.X, e.Location.Y);
        // Only a change of item triggers the leave call, the state update, the repaint and the
        // tooltip swap. A move within the same item just forwards the event, and the tooltip
        // becomes null over empty space.
        if (hitItem != HoverItem)
        {
            HoverItem?.ProcessMouseLeave(e);
            HoverItem = hitItem;
            bufferedGraphic.IsDirty = true;
            //Tooltip support
            string tooltip = HoverItem?.Tooltip;
            NativeControl.ToolTip = tooltip;
        }

        if (HoverItem != null)
            HoverItem.ProcessMouseMove(e);
    }
    /// <summary>
    /// Processes MouseDown event.
    /// </summary>
    protected virtual void ProcessMouseDown(NativeMouseEventArgs e)
    {
        // A right click opens the context menu built from ContextMenuItems and skips item
        // handling.
        if (e.Button == NativeMouseButtons.Right)
        {
            CallContextMenuReady(new NativeContextMenu { Items = (List<NativeMenuItem>)ContextMenuItems });
            return;
        }
        var hitItem = HitTest(e.X, e.Y);
        if (hitItem != null)
        {
            // Capturing the mouse keeps MouseUp coming to this control when the button is released
            // outside it, so ProcessMouseUp still clears the pressed state.
            NativeControl.CaptureMouse();
            hitItem.ProcessMouseDown(e);

            LastMouseDownItem = hitItem;
            BGisDirty();
        }
    }
    /// <summary>
    /// Processes MouseUp event.
    /// </summary>
    protected virtual void ProcessMouseUp(NativeMouseEventArgs e)
    {
        var hitItem = HitTest(e.X, e.Y);
        // A click needs the press and the release on the same item; releasing anywhere else only
        // clears the pressed state.
        if (hitItem != null && LastMouseDownItem == hitItem)
            hitItem.ProcessMouseClick(e);

        LastMouseDownItem = null;
        BGisDirty();
        NativeControl.ReleaseMouseCapture();
    }
    
    #endregion
    private void AttachItem(ToolBarRendererBaseItem item)
    {
        item.parentToolbar = this;
    }
    private void DetachItem(ToolBarRendererBaseItem item)
    {
        item.parentToolbar = null;
    }
    protected void UpdateLeftRightItemsCache()
    {
        // Both lists are rebuilt from items and swapped in whole. An item whose alignment is
        // neither Left nor Right lands in neither list, so it is neither drawn nor hit-tested.
        List<ToolBarRendererBaseItem> leftItemsCacheNew = new();
        List<ToolBarRendererBaseItem> rightItemsCacheNew = new();

        for (int i = 0; i < items.Count; i++)
        {
            var item = items[i];
            if (item.HorizontalAligment == ToolBarRendererBaseItemHorizontalAligment.Left)
                leftItemsCacheNew.Add(item);
            else if (item.HorizontalAligment == ToolBarRendererBaseItemHorizontalAligment.Right)
                rightItemsCacheNew.Add(item);
        }

        // Draw places right items from the edge inward, so for right-aligned [A, B] the list
        // becomes [B, A]: B sits at the far edge and the bar still reads A, B, as in items.
        rightItemsCacheNew.Reverse();

        leftItems = leftItemsCacheNew;
        rightItems = rightItemsCacheNew;
    }

    /// <summary>
    /// Gets or sets value that determines allows to scrolling or not
    /// </summary>
    public bool AllowScrolling
    {
        get => allowScrolling;
        set => allowScrolling = value;
    }
    private bool allowScrolling;
    /// <summary>
    /// Gets or sets value of pixels not fited to visible area
    /// </summary>
    private int NotFitedPixels
    {
        get => notFitedPixels;
        set
        {
            // Set by Draw. Lowering it pulls the scroll value down too, so when the overflow drops
            // from 162 to 100 the scroll value drops to 100 and the last item stays at the end.
            notFitedPixels = value;
            if (CurrentScrolledValue > NotFitedPixels)
                CurrentScrolledValue = notFitedPixels;
        }
    }
    private int notFitedPixels;
    /// <summary>
    /// Gets or sets value of horizontal scroll shift
    /// </summary>
    private int CurrentScrolledValue
    {
        get => currentScrolledValue;
        set
        {
            // Every write is clamped to 0..NotFitedPixels, so scrolling stops at either end, and
            // with no overflow the value stays 0.
            if (value < 0)
                value = 0;
            else if (value > NotFitedPixels)
                value = NotFitedPixels;
            currentScrolledValue = value;
        }
    }
    private int currentScrolledValue
    {
        get => scrollOffset;
        set => scrollOffset = value;
    }
    private int scrollOffset;
    protected virtual void ProcessMouseWheel(NativeMouseEventArgs e)
    {
        // A Delta of 120 scrolls 24 pixels; positive deltas lower the scroll value, moving the
        // items back toward the start.
        ScrollByPixels(e.Delta / 5);
    }
    private void LeftArrow_OnMouseClick(ToolBarRendererBaseItem item)
    {
        // +1 lowers the scroll value by half the control's length, revealing items at the start;
        // the right arrow does the reverse.
        ScrollByPage(+1);
    }
    private void RightArrow_OnMouseClick(ToolBarRendererBaseItem item)
    {
        ScrollByPage(-1);
    }
    private void ScrollByPixels(int pixels)
    {
        // Ignored unless scrolling is on and the last Draw found overflow.
        if (AllowScrolling && NotFitedPixels > 0)
        {
            CurrentScrolledValue -= pixels;
            BGisDirty();
        }
    }
    private void ScrollByPage(int pages)
    {
        // A 500-wide horizontal bar pages by 250.
        int step = PlacingType == ToolBarRendererPlacingType.Horizontal ? controlWidth / 2 : controlHeight / 2;
        ScrollByPixels(step * pages);
    }
    public override void OnThemeChanged()
    {
        base.OnThemeChanged();
        // Also runs from the constructor, when items is still empty.
        for (int i = 0; i < items.Count; i++)
        {
            items[i].OnThemeChanged();
        }
        leftArrow.OnThemeChanged();
        rightArrow.OnThemeChanged();
        BackgroundColor = Renderers.ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
        // The arrows take the toolbar's background colour so they blend with the bar they cover.
        leftArrow.BackGroundColor = BackgroundColor;
        rightArrow.BackGroundColor = BackgroundColor;

        BGisDirty();
    }
}
