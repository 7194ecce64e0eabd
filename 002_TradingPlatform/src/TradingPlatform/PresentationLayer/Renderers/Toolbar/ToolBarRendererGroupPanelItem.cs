/*
 * Renders one tab of a group panel toolbar: an optional burger button, a text label, a simulation
 * marker and an optional close button, laid out left to right. CalcClientRectangle places the
 * children and sizes the tab from them. Draw paints them in the same order, and the mouse handlers
 * hit-test the two buttons against those same rectangles. ProcessMouseDown remembers which button
 * was pressed, so ProcessMouseClick raises the burger or close event only when press and release
 * land on the same button. Selection, link state and theme changes go through UpdateTextColor, and
 * most setters flag the parent toolbar's background for repaint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public class ToolBarRendererGroupPanelItem : ToolBarRendererBaseItem
    {
        private bool selected;
        private string text;
        private bool allowClose = true;
        private Action onActionMouseClick;
        private Action onCloseMouseClick;
        private ToolBarRendererImageButtonItem burgerButton;
        private ToolBarRendererImageButtonItem closeButton;
        private ToolBarRendererLabelItem textLabel;
        private ToolBarRendererBaseItem mouseDownItem;
        /// <summary>
        /// Starts black, but the constructor's call to OnThemeChanged replaces it with the theme
        /// back color; it is filled behind the tab only while the tab is selected.
        /// </summary>
        private SolidBrush backgroundBrush = new SolidBrush(Color.FromArgb(0, 0, 0));
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                // Selection changes the label color (primary or secondary) and whether the burger
                // is laid out and drawn. The rectangles are only recomputed by the next
                // CalcClientRectangle, so this setter just flags a repaint.
                selected = value;
                this.UpdateTextColor();
                parentToolbar?.BGisDirty();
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
                // The label holds the text that is measured and drawn, so setting only the field
                // would change neither layout nor display.
                if (textLabel != null)
                {
                    textLabel.Text = value;
                }
                parentToolbar?.BGisDirty();
            }
        }
        public bool AllowClose
        {
            get
            {
                return allowClose;
            }
            set
            {
                allowClose = value;
                parentToolbar?.BGisDirty();
            }
        }
        /// <summary>
        /// The initial state matches none of the link cases in UpdateTextColor, so the
        /// selection-based color applies until a link state is assigned.
        /// </summary>
        private string linkState = Link.LinkDataDefinition.InstrumentClosed;
        public string LinkState
        {
            set
            {
                linkState = value;
                this.UpdateTextColor();
            }
        }
        private ToolBarRendererGenericSimulationItem simulationItem;
        public bool IsSimulated
        {
            get
            {
                // Mirrors the simulation item's visibility, which layout reads to decide whether
                // the marker takes space; neither accessor flags a repaint.
                return simulationItem.Visible;
            }
            set
            {
                simulationItem.Visible = value;
            }
        }
        public string SimulationText
        {
            get
            {
                return simulationItem.Text;
            }
            set
            {
                simulationItem.Text = value;
            }
        }
        /// <summary>
        /// Occurs when the burger button is clicked.
        /// </summary>
        public event Action OnActionMouseClick
        {
            // Builds a new invocation list from a snapshot and publishes it with
            // Interlocked.CompareExchange. If another thread replaced the field in the meantime,
            // the returned value differs from the snapshot and the loop retries with the fresh
            // list.
            add
            {
                Action current = onActionMouseClick;
                Action previous;
                do
                {
                    previous = current;
                    Action combined = (Action)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref onActionMouseClick, combined, previous);
                } while (current != previous);
            }
            // Same retry loop as add. Delegate.Remove leaves the list unchanged when the handler
            // is not in it.
            remove
            {
                Action current = onActionMouseClick;
                Action previous;
                do
                {
                    previous = current;
                    Action combined = (Action)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref onActionMouseClick, combined, previous);
                } while (current != previous);
            }
        }
        /// <summary>
        /// Occurs when the close button is clicked.
        /// </summary>
        public event Action OnCloseMouseClick
        {
            // Uses the same compare-exchange loops as OnActionMouseClick, applied to the close
            // handler field.
            add
            {
                Action current = onCloseMouseClick;
                Action previous;
                do
                {
                    previous = current;
                    Action combined = (Action)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref onCloseMouseClick, combined, previous);
                } while (current != previous);
            }
            remove
            {
                Action current = onCloseMouseClick;
                Action previous;
                do
                {
                    previous = current;
                    Action combined = (Action)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref onCloseMouseClick, combined, previous);
                } while (current != previous);
            }
        }
        private ToolBarRendererBaseItem lastHoverItem;
        /// <summary>
        /// Tracks the child under the pointer. On a change the previous child returns to None and
        /// the new one gets Hover, which the image button uses to choose its hover glyph and brush.
        /// The toolbar is flagged for repaint only when the item actually changes.
        /// </summary>
        private ToolBarRendererBaseItem LastHoverItem
        {
            get
            {
                return lastHoverItem;
            }
            set
            {
                if (value != lastHoverItem)
                {
                    if (lastHoverItem != null)
                    {
                        lastHoverItem.State = ToolBarRendererBaseItemState.None;
                    }
                    lastHoverItem = value;
                    if (lastHoverItem != null)
                    {
                        lastHoverItem.State = ToolBarRendererBaseItemState.Hover;
                    }
                    parentToolbar?.BGisDirty();
                }
            }
        }
        /// <summary>
        /// Gets or Sets whether your allowing the burger display. true by default.This will allow you to enable the group panel instance outside of a group panel toolbar.
        /// </summary>
        public bool AllowBurger
        {
            get
            {
                return allowBurger;
            }
            set
            {
                allowBurger = value;
            }
        }
        /// <summary>
        /// The children are created before OnThemeChanged runs, so it can color the buttons and
        /// label. The Font set here replaces the label's own default font.
        /// </summary>
        public ToolBarRendererGroupPanelItem()
        {
            burgerButton = new ToolBarRendererImageButtonItem
            {
                Glyph = GlyphRepository.PanelItemBurger,
                Mode = ToolBarRendererImageButtonItemMode.Glyph,
                Padding = 0
            };
            textLabel = new ToolBarRendererLabelItem
            {
                Font = new Font(Resources.Fonts.UbuntuBold, 8),
                Padding = 5
            };
            simulationItem = new ToolBarRendererGenericSimulationItem
            {
                Padding = 5
            };
            closeButton = new ToolBarRendererImageButtonItem
            {
                Glyph = GlyphRepository.PanelItemClose,
                Mode = ToolBarRendererImageButtonItemMode.Glyph,
                Padding = 4
            };
            OnThemeChanged();
        }
        /// <summary>
        /// Builds the layout from left to right. Example: x=10, not selected, not simulated, close
        /// allowed, label measured at 60. The label spans 15..75, the close button spans 75..95,
        /// and the width is 95-10=85. When the burger is shown it spans 10..30, and the label
        /// starts at 28, overlapping it by 2 px.
        /// </summary>
        public override void CalcClientRectangle(int x, int y, Graphics gr)
        {
            ClientRectangle.X = x;
            ClientRectangle.Y = y;
            // This width is overwritten by one of the final branches below, and the height stays
            // 20.
            ClientRectangle.Width = 200;
            ClientRectangle.Height = 20;
            //selected and show burger
            if (Selected && AllowBurger)
            {
                burgerButton.ClientRectangle.X = ClientRectangle.X;
                // The buttons sit one pixel above the tab's top edge.
                burgerButton.ClientRectangle.Y = ClientRectangle.Y - 1;
                burgerButton.ClientRectangle.Width = 20;
                burgerButton.ClientRectangle.Height = 20;
                // Textlabel starts after the Burger
                textLabel.CalcClientRectangle(burgerButton.ClientRectangle.Right - 2, y, gr);
            }
            else
            {
                // An empty rectangle never contains a point, so GetItemAt cannot hit a burger that
                // is not shown.
                burgerButton.ClientRectangle = Rectangle.Empty;
                textLabel.CalcClientRectangle(x + 5, y, gr);
            }
            if (IsSimulated)
            {
                simulationItem.CalcClientRectangle(textLabel.ClientRectangle.Right + 5, y, gr);
                ClientRectangle.Width += simulationItem.ClientRectangle.Width;
            }
            // Close Button needed
            if (AllowClose)
            {
                if (IsSimulated)
                {
                    // Close Button after the simulator
                    closeButton.ClientRectangle.X = simulationItem.ClientRectangle.Right;
                }
                else
                {
                    // Close Button after the Textlablen
                    closeButton.ClientRectangle.X = textLabel.ClientRectangle.Right;
                }
                closeButton.ClientRectangle.Y = ClientRectangle.Y - 1;
                closeButton.ClientRectangle.Width = 20;
                closeButton.ClientRectangle.Height = 20;
                // Recalc ClientRect
                ClientRectangle.Width = closeButton.ClientRectangle.Right - x;
            }
            else
            {
                // The rectangle is emptied for the same hit-test reason as the hidden burger.
                closeButton.ClientRectangle = Rectangle.Empty;
                // Recalc Clientrect without the close button
                if (IsSimulated)
                {
                    // Calc with Simulation
                    ClientRectangle.Width = simulationItem.ClientRectangle.Right - x + 5;
                    return;
                }
                // Calc without Simulation
                ClientRectangle.Width = textLabel.ClientRectangle.Right - x + 5;
            }
        }
        /// <summary>
        /// Lays the tab out like CalcClientRectangle, but the total width is forced to the caller's
        /// value. The close button and simulation marker rectangles are not recomputed here, so
        /// they keep their last positions.
        /// </summary>
        public void CalcClientRectangleForMoving(int x, int y, int width, Graphics gr)
        {
            ClientRectangle.X = x;
            ClientRectangle.Y = y;
            ClientRectangle.Width = 200;
            ClientRectangle.Height = 20;
            //selected and show burger
            if (Selected && AllowBurger)
            {
                burgerButton.ClientRectangle.X = ClientRectangle.X;
                burgerButton.ClientRectangle.Y = ClientRectangle.Y - 1;
                burgerButton.ClientRectangle.Width = 20;
                burgerButton.ClientRectangle.Height = 20;
                // Textlabel starts after the Burger
                textLabel.CalcClientRectangle(burgerButton.ClientRectangle.Right - 2, y, gr);
                // Recalc for moving
                textLabel.ClientRectangle.Width = width - 50;
            }
            else
            {
                burgerButton.ClientRectangle = Rectangle.Empty;
                textLabel.CalcClientRectangle(x + 5, y, gr);
            }
            // Recalc for moving
            ClientRectangle.Width = width;
        }
        /// <summary>
        /// The draw conditions for the burger and close button match the layout ones. The
        /// simulation item is drawn without checking IsSimulated here.
        /// </summary>
        public override void Draw(Graphics gr)
        {
            base.Draw(gr);
            if (selected)
            {
                gr.FillRectangle(backgroundBrush, ClientRectangle);
            }
            if (Selected && AllowBurger)
            {
                burgerButton.Draw(gr);
            }
            textLabel.Draw(gr);
            simulationItem.Draw(gr);
            if (AllowClose)
            {
                closeButton.Draw(gr);
            }
        }
        /// <summary>
        /// A hit on the burger or close button always returns true, so the base never sees that
        /// click. The handler fires only if the press also started on that same button, which means
        /// dragging onto a button and releasing does nothing.
        /// </summary>
        public override bool ProcessMouseClick(NativeMouseEventArgs e)
        {
            ToolBarRendererBaseItem item = this.GetItemAt(e.X, e.Y);
            // burger clicked?
            if (item == burgerButton)
            {
                if (mouseDownItem == item)
                {
                    onActionMouseClick?.Invoke();
                }
                return true;
            }
            // close Button clicked?
            if (item == closeButton)
            {
                if (mouseDownItem == item)
                {
                    onCloseMouseClick?.Invoke();
                }
                return true;
            }
            return base.ProcessMouseClick(e);
        }
        public override bool ProcessMouseMove(NativeMouseEventArgs e)
        {
            ToolBarRendererBaseItem item = this.GetItemAt(e.X, e.Y);
            // The LastHoverItem setter handles the state changes and the repaint flag.
            if (lastHoverItem != item)
            {
                LastHoverItem = item;
            }
            return base.ProcessMouseMove(e);
        }
        /// <summary>
        /// Clears the hover so no button stays highlighted after the pointer leaves the tab.
        /// </summary>
        public override void ProcessMouseLeave(NativeMouseEventArgs obj)
        {
            LastHoverItem = null;
        }
        /// <summary>
        /// Records the pressed child for ProcessMouseClick. The base receives every press except a
        /// press on the close button of a tab that is not selected.
        /// </summary>
        public override void ProcessMouseDown(NativeMouseEventArgs e)
        {
            ToolBarRendererBaseItem item = this.GetItemAt(e.X, e.Y);
            mouseDownItem = item;
            if (Selected)
            {
                base.ProcessMouseDown(e);
            }
            else if (item != closeButton)
            {
                base.ProcessMouseDown(e);
            }
        }
        /// <summary>
        /// The color comes from selection, primary when selected and secondary otherwise, unless
        /// the link state is one of the five links; a link color then overrides it whether or not
        /// the tab is selected. Called from the Selected and LinkState setters and from
        /// OnThemeChanged.
        /// </summary>
        private void UpdateTextColor()
        {
            var color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            if (!Selected)
            {
                color = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
            }
            switch (linkState)
            {
                case Link.LinkDataDefinition.Link1:
                    color = ThemeManager.Instance.CurrentTheme.Link1Color;
                    break;
                case Link.LinkDataDefinition.Link2:
                    color = ThemeManager.Instance.CurrentTheme.Link2Color;
                    break;
                case Link.LinkDataDefinition.Link3:
                    color = ThemeManager.Instance.CurrentTheme.Link3Color;
                    break;
                case Link.LinkDataDefinition.Link4:
                    color = ThemeManager.Instance.CurrentTheme.Link4Color;
                    break;
                case Link.LinkDataDefinition.Link5:
                    color = ThemeManager.Instance.CurrentTheme.Link5Color;
                    break;
            }
            // The null check lets the method run even when the label has not been created.
            if (textLabel != null)
            {
                textLabel.ForeColor = color;
            }
            parentToolbar?.BGisDirty();
        }
        /// <summary>
        /// Only the two buttons can be returned, and the burger is tested first. Points over the
        /// label or simulation marker give null, so clicks there pass to the base.
        /// </summary>
        private ToolBarRendererBaseItem GetItemAt(int x, int y)
        {
            if (burgerButton.ClientRectangle.Contains(x, y))
            {
                return burgerButton;
            }
            if (closeButton.ClientRectangle.Contains(x, y))
            {
                return closeButton;
            }
            // nothing
            return null;
        }
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // A new brush is created on every theme change.
            backgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
            if (closeButton != null)
            {
                // These colors replace the ones each button sets in its own OnThemeChanged, making
                // the hover color Accent instead of Active.
                closeButton.GlyphColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
                closeButton.GlyphHoverColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
            }
            if (burgerButton != null)
            {
                burgerButton.GlyphColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
                burgerButton.GlyphHoverColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
            }
            this.UpdateTextColor();
        }
        /// <summary>
        /// The burger appears only when this is true and the tab is also selected.
        /// </summary>
        private bool allowBurger = true;
    }
}
