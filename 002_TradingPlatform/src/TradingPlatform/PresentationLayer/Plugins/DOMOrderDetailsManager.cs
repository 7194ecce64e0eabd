/*
 * Shows a popup listing the orders of one OrderDetailItemGroup next to that group in a DOM order
 * column, and lets the user hover, click or drag them. Show stores the owning column, the row
 * rectangle and the group, and makes the element visible. Draw lays the items out one row high
 * each, below the group if they fit inside this element and above it otherwise, and records where
 * it drew them in popupRectangle. Every mouse handler hit-tests against popupRectangle as last set
 * by Draw, through GetItemAt. Hide unsubscribes from the group's Changed event and is reached from
 * presses or clicks outside the popup, mouse leave, group changes and the end of a drag.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Plugins
{
    namespace DOMOrderQueue
    {
        class DOMOrderDetailsManager : ScalperBaseLevel2Element
        {
            /// <summary>
            /// Column the popup was opened from; set by Show and cleared by Hide. Draw takes its
            /// font from it, and ProcessMouseMove uses its rectangle as the drop area for a dragged
            /// item.
            /// </summary>
            private DOMOrderRendererBase ownerColumn = null;
            /// <summary>
            /// Size of one order row as passed to Show. Its Height is the row pitch in both Draw
            /// and GetItemAt, and its Left and Width place the popup horizontally.
            /// </summary>
            private Rectangle itemRectangle;
            private OrderDetailItemGroup itemGroup = null;
            private OrderDetailItem hoveredItem = null;
            /// <summary>
            /// Area the items were last drawn into, inset 2 pixels on each side from the filled
            /// background; hit-testing in the mouse handlers relies on it.
            /// </summary>
            private Rectangle popupRectangle;
            private SolidBrush backgroundBrush;
            /// <summary>
            /// Point of the last button press; Point.Empty means no press is pending, which blocks
            /// drag detection in ProcessMouseMove.
            /// </summary>
            private Point mouseDownPoint;

            /// <summary>
            /// Item being dragged out of the popup. While it is non-null, Draw renders only this
            /// item at the cursor and hover tracking stops.
            /// </summary>
            private OrderDetailItem draggedItem;
            /// <summary>
            /// Latest cursor position from ProcessMouseMove; the dragged item is drawn with its
            /// top-left corner here.
            /// </summary>
            private Point mouseLocation;

            public DOMOrderDetailsManager(ScalperGeneralSettings generalSettings, Level2ModelBase level2Model) : base(generalSettings, level2Model)
            {
                base.Visible = false;
            }

            public void Show(DOMOrderRendererBase scalperElement, OrderDetailItem hoverableGraphicObjects, Rectangle rectangle)
            {
                // Only a group can be shown; any other item, or null, returns early and leaves the
                // previous state untouched.
                itemGroup = hoverableGraphicObjects as OrderDetailItemGroup;
                if (itemGroup == null)
                {
                    return;
                }

                ownerColumn = scalperElement;
                itemRectangle = rectangle;
                // Hide removes this handler again, so the popup closes whenever the group reports
                // a change.
                itemGroup.Changed += Hide;
                // Clearing the press point and drag state keeps a press from an earlier showing
                // from starting a drag now.
                mouseDownPoint = Point.Empty;
                draggedItem = null;

                base.Visible = true;
            }

            public void Hide()
            {
                if (itemGroup != null)
                {
                    itemGroup.Changed -= Hide;
                }

                base.Visible = false;
                ownerColumn = null;
            }

            public override void Draw(Graphics gr)
            {
                base.Draw(gr);

                if (!base.Visible)
                {
                    return;
                }

                if (itemGroup == null)
                {
                    return;
                }

                // Falls back to the main text font when there is no owner column or it has no
                // font.
                Font font = ownerColumn?.Font == null ? MainScalperRenderer.MainTextFont : ownerColumn.Font;

                Rectangle rectangle;

                if (draggedItem != null)
                {
                    // The dragged item is drawn at a fixed width of 200 pixels and one row high.
                    rectangle = new Rectangle(mouseLocation.X, mouseLocation.Y, 200, itemRectangle.Height);
                    draggedItem.DrawFont = font;
                    draggedItem.Draw(gr, rectangle, new OrderItemDrawOptions() { State = OrderItemDrawState.Popup });
                }
                else
                {
                    // Example: 3 items with 20-pixel rows give a height of 60. If the group ends
                    // at 100 and this element at 300, then 160 < 300 and the popup starts at 101.
                    // Otherwise it ends 2 pixels above the group's top.
                    int heigth = itemGroup.Count * itemRectangle.Height;
                    int y;
                    if (itemGroup.Bounds.Bottom + heigth < Rectangle.Bottom)
                    {
                        y = itemGroup.Bounds.Bottom + 1;
                    }
                    else
                    {
                        y = itemGroup.Bounds.Top - heigth - 2;
                    }
                    Rectangle popupRec = new Rectangle(itemRectangle.Left, y, itemRectangle.Width, heigth);
                    gr.FillRectangle(backgroundBrush, popupRec);

                    // Items sit 2 pixels inside each side of the background, and this inset
                    // rectangle is what later hit-tests use.
                    popupRectangle = new Rectangle(popupRec.X + 2, popupRec.Y, popupRec.Width - 4, popupRec.Height);
                    itemGroup.DrawItems(gr, popupRectangle, itemRectangle.Height, new OrderItemDrawOptions() { State = OrderItemDrawState.Popup }, font);
                }
            }

            public override void OnThemeChanged()
            {
                base.OnThemeChanged();

                // Draw fills the popup background with this brush.
                backgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            }

            public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e)
            {
                if (!base.Visible)
                {
                    return false;
                }

                mouseLocation = e.Location;

                // A drag starts once the cursor is more than 20 pixels from the press point, and
                // only if the item under the original press allows dragging. For example, a press
                // at (10,10) and a move to (25,25) give sqrt(450), truncated to 21.
                if (draggedItem == null && !mouseDownPoint.IsEmpty && GetDistance(mouseDownPoint, e.Location) > 20)
                {
                    var hoverableGraphicObject = this.GetItemAt(mouseDownPoint);
                    if (hoverableGraphicObject != null && hoverableGraphicObject.AllowDrag)
                    {
                        draggedItem = hoverableGraphicObject;
                        draggedItem.IsHover = false;
                    }
                }

                if (draggedItem != null)
                {
                    // No release is needed: once the dragged item enters the owner column's
                    // rectangle, it is locked there and the popup closes.
                    if (ownerColumn.Rectangle.Contains(e.Location))
                    {
                        ownerColumn.LockOrder(draggedItem);
                        Hide();
                        return true;
                    }
                }

                if (draggedItem == null)
                {
                    var hoverableGraphicObject = this.GetItemAt(e.Location);
                    // Hover moves only when a different item is found; over empty space, the
                    // previously hovered item stays hovered.
                    if (hoverableGraphicObject != null && hoveredItem != hoverableGraphicObject)
                    {
                        if (hoveredItem != null)
                        {
                            hoveredItem.UpdateHoverPoint(Point.Empty);
                            hoveredItem.IsHover = false;
                        }

                        hoveredItem = hoverableGraphicObject;
                        hoverableGraphicObject.IsHover = true;
                    }
                }

                hoveredItem?.UpdateHoverPoint(e.Location);

                // Every move is reported as handled while the popup is visible, even outside it.
                return true;
            }

            public override bool ProcessMouseClick(ScalperMouseNativeEventArgs e)
            {
                if (!base.Visible)
                {
                    return false;
                }

                // A click outside the drawn items closes the popup and counts as handled.
                if (!popupRectangle.Contains(e.Location))
                {
                    Hide();
                    return true;
                }

                var hoverableGraphicObject = this.GetItemAt(e.Location);
                // Only an item already marked hovered by an earlier mouse move reacts to the
                // click.
                if (hoverableGraphicObject != null && hoverableGraphicObject.IsHover)
                {
                    if (e.Button == TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Right)
                    {
                        hoverableGraphicObject.ProcessRightClick();
                        return true;
                    }

                    if (e.Button == TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Middle)
                    {
                        hoverableGraphicObject.ProcessMiddleClick();
                        return true;
                    }

                    var position = e.Location;
                    // Other buttons go to ProcessClick with the click point and the item width; a
                    // null result leaves the click unhandled.
                    var clickedElement = hoverableGraphicObject.ProcessClick(position, popupRectangle.Width);
                    if (clickedElement != null)
                    {
                        return true;
                    }
                }

                return false;
            }

            public override bool ProcessMouseDown(ScalperMouseNativeEventArgs e)
            {
                // A press outside closes the popup but returns false, so the press is not consumed
                // here.
                if (base.Visible && !popupRectangle.Contains(e.Location))
                {
                    Hide();
                    return false;
                }

                // Any other press, including one while hidden, records the point used for drag
                // detection.
                mouseDownPoint = e.Location;
                return false;
            }

            public override bool ProcessMouseUp(ScalperMouseNativeEventArgs e)
            {
                if (!base.Visible)
                {
                    return false;
                }

                // Releasing cancels a pending drag start. A drag that ends without reaching the
                // owner column also closes the popup.
                mouseDownPoint = Point.Empty;

                if (draggedItem != null)
                {
                    draggedItem = null;
                    Hide();
                }

                return true;
            }

            public override bool ProcessMouseLeave(EventArgs e)
            {
                if (base.Visible)
                {
                    Hide();
                    return true;
                }

                return false;
            }

            private OrderDetailItem GetItemAt(Point a)
            {
                Point v = new Point(a.X - popupRectangle.Left, a.Y - popupRectangle.Top);

                // Row index is the offset from the popup's top divided by the row height; with
                // 20-pixel rows, a point 45 pixels down is row 2.
                int idx = v.Y / itemRectangle.Height;

                // Indices outside 0 to Count-1 give null.
                if (idx < itemGroup.Count && idx >= 0)
                {
                    return itemGroup.GetItem(idx);
                }

                return null;
            }

            private static int GetDistance(Point a, Point b)
            {
                int deltaX = b.X - a.X;
                int deltaY = b.Y - a.Y;
                // Euclidean distance, truncated to a whole pixel.
                return (int)Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
            }
        }
    }
}
