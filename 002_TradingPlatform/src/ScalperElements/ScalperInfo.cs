
/*
 * Draws and arranges parts of a scalper price ladder. HighLowRangeRenderer paints a bar from the
 * session low to the session high, with a marker where the current ask sits. It builds on
 * ScalperRendererBase, which supplies visibility, layout, colour-backed brushes, do-nothing input
 * hooks and a visibility event. SplitTool holds two tools side by side: right-column tools go to
 * its right half and every other tool to its left. OrderGroupTool merges order tools into one
 * entry with a summed quantity and cancels them together after a confirmation. FlaggedOrderTool is
 * an order tool with an extra warning label.
 */
using System;

using System.Collections.Generic;

using System.Drawing;

using System.Drawing.Drawing2D;

using System.Linq;

using System.Runtime.InteropServices;

using System.Threading;

using System.Threading.Tasks;

using TradingPlatform.BusinessLayer;

using TradingPlatform.PresentationLayer.Plugins;

using TradingPlatform.PresentationLayer.Renderers;

using TradingPlatform.PresentationLayer.Renderers.LadderView;

using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;

using TradingPlatform.PresentationLayer.Renderers.Scalper;

using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;


using ScalperElements;

using ScalperToolGroups;

using ScalperTools;



namespace ScalperElements

{

    /// <summary>
    /// Lays out the low price at the left, the high price at the right, and a bar between them with
    /// round end dots. Its brushes and font are created only in OnThemeChanged, so that must run
    /// before Draw.
    /// </summary>
    internal class HighLowRangeRenderer : InfoRendererBase

    {

        public HighLowRangeRenderer(ScalperGeneralSettings settings, Level2ModelBase level2)

            : base(settings, level2)

        {

        }



        /// <summary>
        /// Every assignment through BackColor builds a new fillBrush, so the fill always matches
        /// the colour last set.
        /// </summary>
        private Color backColor;

        private Color BackColor

        {

            get { return backColor; }

            set

            {

                backColor = value;

                fillBrush = new SolidBrush(backColor);

            }

        }



        private Color spreadColor;

        /// <summary>
        /// Its brush paints the thin marker for the current ask on the bar.
        /// </summary>
        private Color SpreadColor

        {

            get { return spreadColor; }

            set

            {

                spreadColor = value;

                spreadBrush = new SolidBrush(spreadColor);

            }

        }



        private Color barColor;

        /// <summary>
        /// Its brush paints the bar track between the two price labels.
        /// </summary>
        private Color BarColor

        {

            get { return barColor; }

            set

            {

                barColor = value;

                barBrush = new SolidBrush(barColor);

            }

        }

        public override void Draw(Graphics gr)

        {

            // A hidden renderer draws nothing, not even the base background.
            if (!Visible)

            {

                return;

            }

            // The base fill uses backBrush if one is set; fillBrush then paints over the same
            // rectangle with the theme's secondary colour.
            base.Draw(gr);

            // The old smoothing mode is saved here and put back at the end, so anti-aliasing does
            // not carry over to whatever draws next on this Graphics.
            SmoothingMode oldMode = gr.SmoothingMode;

            gr.SmoothingMode = SmoothingMode.AntiAlias;

            if (fillBrush != null)

            {

                gr.FillRectangle(fillBrush, Rectangle);

            }

            // Without a symbol, the raw double text is shown in place of the symbol's price
            // format.
            string lowText = model.Symbol != null ? model.Symbol.FormatPrice(model.CurrentLow) : model.CurrentLow.ToString();

            string highText = model.Symbol != null ? model.Symbol.FormatPrice(model.CurrentHigh) : model.CurrentHigh.ToString();

            SizeF lowSize = gr.MeasureString(lowText, priceFont);

            SizeF highSize = gr.MeasureString(highText, priceFont);

            // Widths are rounded up so the text rectangles are never narrower than the measured
            // strings.
            int lowWidth = (int)Math.Ceiling(lowSize.Width);

            int highWidth = (int)Math.Ceiling(highSize.Width);

            // Both labels sit 7 px below the top with a 9 px inset; the high label is
            // right-aligned against the right edge.
            Rectangle lowRect = new Rectangle(Rectangle.Left + 9, Rectangle.Top + 7, lowWidth, (int)lowSize.Height);

            Rectangle highRect = new Rectangle(Rectangle.Right - highWidth - 9, Rectangle.Top + 7, highWidth, (int)highSize.Height);

            gr.DrawString(lowText, priceFont, lowBrush, lowRect);

            // The bar starts 18 px after the low text and also leaves 18 px before the high text.
            // Example: a rectangle 300 wide with texts 60 and 64 wide gives a bar 300-60-64-36 =
            // 140 wide, starting at Left+78, 13 px down and 6 px tall.
            Rectangle barRect = new Rectangle(Rectangle.Left + lowWidth + 18, Rectangle.Top + 13, Rectangle.Width - lowWidth - highWidth - 36, 6);

            gr.FillRectangle(barBrush, barRect);

            // The dots are 10 px wide and reach 2 px above and below the bar, so they cap its
            // ends.
            Rectangle lowDot = new Rectangle(barRect.Left, barRect.Top - 2, 10, barRect.Height + 4);

            gr.FillEllipse(lowBrush, lowDot);

            // The ask's position is its share of the low-to-high range times the bar width, less 1
            // to centre the 2 px marker. Example: low 100, high 110, ask 104, width 140 gives 140
            // - 0.6*140 = 56, then 55.
            int askOffset = (int)(barRect.Width - (model.CurrentHigh - model.CurrentAsk) / (model.CurrentHigh - model.CurrentLow) * barRect.Width) - 1;

            Rectangle askRect = new Rectangle(barRect.Left + askOffset, barRect.Top - 2, 2, barRect.Height + 4);

            // The marker is drawn only when it falls strictly inside the bar. An ask at either
            // end, or outside the day's range, leaves only the dots.
            if (barRect.Left < askRect.Left && barRect.Right > askRect.Right)

            {

                gr.FillRectangle(spreadBrush, askRect);

            }

            // The high dot is right-aligned to the bar's end, matching the low dot on the left.
            Rectangle highDot = new Rectangle(barRect.Right - 10, barRect.Top - 2, 10, barRect.Height + 4);

            gr.FillEllipse(highBrush, highDot);

            gr.DrawString(highText, priceFont, highBrush, highRect);

            gr.SmoothingMode = oldMode;

        }

        private Brush fillBrush;

        private Brush spreadBrush;

        private Font priceFont;

        private Brush highBrush;

        private Brush lowBrush;

        private Brush barBrush;

        /// <summary>
        /// Colours are assigned through the properties so that their brushes are rebuilt too. The
        /// high and low brushes use the same accent colour.
        /// </summary>
        public override void OnThemeChanged()

        {

            base.OnThemeChanged();

            BackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;

            BarColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;

            SpreadColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

            priceFont = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.UbuntuBold12;

            highBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);

            lowBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);

        }

        public override IList<SettingItem> Settings

        {

            get

            {

                // The base list comes back new on each call, so adding the visibility toggle here
                // changes nothing shared.
                IList<SettingItem> items = base.Settings;

                items.Add(new SettingItemBoolean(Literals.InfoVisibleKey(), Visible, 45)

                {

                    Text = loc._(Literals.InfoVisibleText(), localizationType: Literals.InfoLocalizationGroup())

                });

                return items;

            }

            set

            {

                // The base applies its own settings first. If the visibility key is missing,
                // Visible keeps its current value.
                base.Settings = value;

                SettingsHolder holder = new SettingsHolder(value);

                if (holder.TryGetValue(Literals.InfoVisibleKey(), out var item))

                {

                    Visible = (bool)item.Value;

                }

            }

        }

    }

}

namespace TradingPlatform.PresentationLayer.Renderers.Scalper

{

    /// <summary>
    /// Base for ladder renderers. Every input hook returns false and does nothing, GetCursor gives
    /// None and GetToolTip an empty string; derived renderers override only what they use.
    /// </summary>
    public abstract class ScalperRendererBase : ILocalizable, IDisposable, ICustomizable, IThemeChanged

    {

        private bool visible;

        public virtual bool Visible

        {

            get

            {

                return visible;

            }

            set

            {

                // The event fires on every assignment, even when the value does not change.
                visible = value;

                this.visibilityChanged?.Invoke(this);

            }

        }

        /// <summary>
        /// New renderers start visible.
        /// </summary>
        public ScalperRendererBase()

        {

            visible = true;

        }

        private Rectangle rectangle;

        public Rectangle Rectangle

        {

            get

            {

                // A hidden renderer reports an empty rectangle, but the stored one is kept and
                // returns once Visible is set again.
                if (!Visible)

                {

                    return Rectangle.Empty;

                }

                return rectangle;

            }

            set

            {

                rectangle = value;

            }

        }

        private Color backColor;

        protected Brush backBrush;

        public Color BackColor

        {

            get

            {

                return backColor;

            }

            // An empty colour clears the brush, and Draw then skips the background fill.
            protected set

            {

                backColor = value;

                if (value.IsEmpty)

                {

                    backBrush = null;

                }

                else

                {

                    backBrush = new SolidBrush(BackColor);

                }

            }

        }

        private Color foreColor;

        protected Brush foreBrush;

        public Color ForeColor

        {

            get

            {

                return foreColor;

            }

            // Same rule as BackColor: an empty colour means no foreBrush.
            protected set

            {

                foreColor = value;

                if (value.IsEmpty)

                {

                    foreBrush = null;

                }

                else

                {

                    foreBrush = new SolidBrush(ForeColor);

                }

            }

        }

        /// <summary>
        /// Only the background is filled here; content is left to the overrides.
        /// </summary>
        public virtual void Draw(Graphics gr)

        {

            if (Visible && backBrush != null)

            {

                gr.FillRectangle(backBrush, Rectangle);

            }

        }

        public virtual void OnThemeChanged()

        {

        }

        public virtual void Localize()

        {

        }

        public virtual bool ProcessMouseWheel(ScalperMouseNativeEventArgs e)

        {

            return false;

        }

        public virtual bool ProcessMouseMove(ScalperMouseNativeEventArgs e)

        {

            return false;

        }

        public virtual bool ProcessMouseDown(ScalperMouseNativeEventArgs e)

        {

            return false;

        }

        public virtual bool ProcessMouseUp(ScalperMouseNativeEventArgs e)

        {

            return false;

        }

        public virtual bool ProcessMouseClick(ScalperMouseNativeEventArgs e)

        {

            return false;

        }

        public virtual bool ProcessMouseLeave(EventArgs e)

        {

            return false;

        }

        public virtual void Dispose()

        {

        }

        public virtual bool ProcessKeyDown(NativeKeyEventArgs e)

        {

            return false;

        }

        public virtual TradingPlatform.PresentationLayer.Plugins.NativeCursors GetCursor(Point location)

        {

            return TradingPlatform.PresentationLayer.Plugins.NativeCursors.None;

        }

        public virtual string GetToolTip(Point mouseCoords)

        {

            return string.Empty;

        }

        private string toolTip;

        public string ToolTip

        {

            get

            {

                return toolTip;

            }

            set

            {

                toolTip = value;

            }

        }

        /// <summary>
        /// The getter builds a new empty list on each call and the setter ignores its value;
        /// overrides add and read their own items.
        /// </summary>
        public virtual IList<SettingItem> Settings

        {

            get

            {

                return new List<SettingItem>();

            }

            set

            {

            }

        }

        /// <summary>
        /// The default is null, not an empty sequence.
        /// </summary>
        public virtual IEnumerable<TradingPlatform.PresentationLayer.Plugins.NativeMenuItem> GetMenuItems(TradingPlatform.BusinessLayer.Native.NativeMouseEventArgs e)

        {

            return null;

        }

        /// <summary>
        /// Does nothing here; derived renderers may override it.
        /// </summary>
        public virtual void TickAsync()

        {

        }

        private string name;

        public string Name

        {

            get

            {

                return name;

            }

            set

            {

                name = value;

            }

        }

        /// <summary>
        /// Static, so one value is shared by every renderer. OrderGroupTool reads it when
        /// formatting quantities.
        /// </summary>
        private static bool displayQuantityInLots;

        public static bool DisplayQuantityInLots

        {

            get

            {

                return displayQuantityInLots;

            }

            set

            {

                displayQuantityInLots = value;

            }

        }

        private static bool abbreviateVolumes;

        public static bool AbbreviateVolumes

        {

            get

            {

                return abbreviateVolumes;

            }

            set

            {

                abbreviateVolumes = value;

            }

        }

        /// <summary>
        /// Backing delegate for VisibilityChanged. The Visible setter reads it once and invokes it
        /// if it is not null.
        /// </summary>
        private Action<ScalperRendererBase> visibilityChanged;

        public event Action<ScalperRendererBase> VisibilityChanged

        {

            // Add without a lock. A new delegate is combined from a snapshot and stored only if
            // the field still holds that snapshot. If another thread changed it first, the loop
            // tries again with the newer value, so no handler is lost.
            add

            {

                Action<ScalperRendererBase> current = visibilityChanged;

                Action<ScalperRendererBase> expected;

                do

                {

                    expected = current;



                    Action<ScalperRendererBase> combined = (Action<ScalperRendererBase>)Delegate.Combine(expected, value);

                    current = Interlocked.CompareExchange(ref visibilityChanged, combined, expected);

                }

                while (current != expected);

            }

            // Remove uses the same compare-and-retry loop as add, using Delegate.Remove on each
            // snapshot.
            remove

            {

                Action<ScalperRendererBase> current = visibilityChanged;

                Action<ScalperRendererBase> expected;

                do

                {

                    expected = current;



                    Action<ScalperRendererBase> reduced = (Action<ScalperRendererBase>)Delegate.Remove(expected, value);

                    current = Interlocked.CompareExchange(ref visibilityChanged, reduced, expected);

                }

                while (current != expected);

            }

        }

    }

}

namespace ScalperTools

{

    /// <summary>
    /// Composite of two tools in one column. Its left half holds general tools and its right half
    /// holds RightColumnTool instances. The child tools themselves may be groups or further
    /// composites.
    /// </summary>
    internal class SplitTool : ScalperTool

    {

        public SplitTool(ScalperView context)

            : base(context)

        {

        }

        private ScalperTool leftTool;

        private ScalperTool rightTool;

        /// <summary>
        /// Hover state is pushed to both children so the whole split highlights together.
        /// </summary>
        public override bool IsHover

        {

            get

            {

                return base.IsHover;

            }

            set

            {

                base.IsHover = value;

                if (leftTool != null)

                {

                    leftTool.IsHover = value;

                }

                if (rightTool != null)

                {

                    rightTool.IsHover = value;

                }

            }

        }

        public override void Paint(Graphics gr, Rectangle r, ToolDrawParams parameters)

        {

            base.Paint(gr, r, parameters);

            // Each half gets half the width, rounded down. The right half starts 2 px past the
            // left half's end, leaving a gap between them.
            int halfWidth = r.Width / 2;

            Rectangle leftRect = new Rectangle(r.X, r.Y, halfWidth, r.Height);

            Rectangle rightRect = new Rectangle(r.X + halfWidth + 2, r.Y, halfWidth, r.Height);

            // Children are painted in the Half style rather than with the parameters passed in.
            ToolDrawParams halfParams = new ToolDrawParams

            {

                Style = ToolDrawStyle.Half

            };

            leftTool.Paint(gr, leftRect, halfParams);

            rightTool.Paint(gr, rightRect, halfParams);

        }

        /// <summary>
        /// Attaching to an occupied side delegates to that side's tool, whose return value replaces
        /// it. Where the left side's tool gives nothing back, a new order group takes the tool.
        /// </summary>
        public override ScalperTool Attach(ScalperTool tool)

        {

            // Only RightColumnTool instances go to the right side; every other tool goes to the
            // left.
            if (tool is RightColumnTool)

            {

                if (rightTool == null)

                {

                    rightTool = tool;

                }

                else

                {

                    rightTool = this.rightTool.Attach(tool);

                }

            }

            else

            {

                if (leftTool == null)

                {

                    leftTool = tool;

                }

                else

                {

                    leftTool = leftTool.Attach(tool);

                }

                if (leftTool == null)

                {

                    leftTool = new OrderGroupTool(Context);

                    this.leftTool.Attach(tool);

                }

            }

            // Returns itself, so the caller keeps the split as the node holding the attached tool.
            return this;

        }

        public override ScalperTool Detach(ScalperTool tool)

        {

            // The child's Detach result replaces that side, so a side can become null.
            if (tool is RightColumnTool)

            {

                this.rightTool = rightTool.Detach(tool);

            }

            else

            {

                this.leftTool = leftTool.Detach(tool);

            }

            // When one side is empty the split folds into the other side's tool. If both sides are
            // empty, the result is null.
            if (rightTool == null)

            {

                return this.leftTool;

            }

            if (this.leftTool == null)

            {

                return this.rightTool;

            }

            return this;

        }

        public override ScalperTool HitTest(Point point, int width)

        {

            // Each half is treated as width/2 - 2 wide. The left tool is tested first, so a hit
            // found there is returned before the right tool is tried.
            int halfWidth = width / 2 - 2;

            ScalperTool found = leftTool.HitTest(point, halfWidth);

            if (found != null)

            {

                return found;

            }

            found = rightTool.HitTest(point, halfWidth);

            if (found != null)

            {

                return found;

            }

            return null;

        }

        /// <summary>
        /// The point goes to every child that exists. The result is true whatever the children
        /// return.
        /// </summary>
        public override bool ProcessPoint(Point point)

        {

            if (leftTool != null)

            {

                leftTool.ProcessPoint(point);

            }

            if (rightTool != null)

            {

                rightTool.ProcessPoint(point);

            }

            return true;

        }

        /// <summary>
        /// Only the x coordinate is checked. Points left of rect.X + width/2 - 2 map to the left
        /// tool, everything else to the right tool, which may be null.
        /// </summary>
        public override ScalperTool GetToolAt(Point coords, Rectangle rect)

        {

            int halfWidth = rect.Width / 2 - 2;

            if (coords.X < rect.X + halfWidth)

            {

                return leftTool;

            }

            return rightTool;

        }

    }

}

namespace ScalperElements

{

    /// <summary>
    /// An order tool whose info text carries an extra flagged label in the theme's warning colour.
    /// </summary>
    internal sealed class FlaggedOrderTool : OrderTool

    {

        public FlaggedOrderTool(IOrder order, ScalperView context)

            : base(order, context)

        {

        }



        private Brush warningBrush;

        protected override IEnumerable<TextComponent> ToolInfoText

        {

            get

            {

                // Copies the base components and appends the flagged label at position 2 with show
                // priority 3. Its brush is null until OnThemeChanged has run.
                List<TextComponent> list = base.ToolInfoText.ToList();

                list.Add(new TextComponent

                {

                    Text = Literals.FlaggedOrderText(),

                    PositionIndex = 2u,

                    ShowPriority = 3u,

                    TextBrush = warningBrush

                });

                return list;

            }

        }



        public override void OnThemeChanged()

        {

            base.OnThemeChanged();

            warningBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.WarningColor);

        }

    }

}

namespace ScalperToolGroups

{

    /// <summary>
    /// Holds several order tools as one ladder entry. Quantity, dragged price, restore and cancel
    /// are all applied across its members.
    /// </summary>
    internal sealed class OrderGroupTool : GroupToolBase<OrderTool>

    {

        public override bool AllowClose

        {

            get

            {

                // The group can be closed only if no member forbids it, so an empty group allows
                // closing.
                return !this.Items.Any((OrderTool x) => !x.AllowClose);

            }

        }

        public override bool AllowDrag

        {

            get

            {

                // Only standalone members, those with no attached tools, decide dragging. If there
                // are none, All returns true.
                return this.GetStandaloneItems().All((ScalperTool x) => x.AllowDrag);

            }

        }

        protected override IEnumerable<TextComponent> ToolInfoText

        {

            get

            {

                List<OrderTool> items = this.Items;

                // Sum of member quantities, for example orders of 2 and 3 show 5. NaN when Items
                // is null.
                double quantity = (items == null) ? double.NaN : items.Sum(x => x.OrderQty);

                return new List<TextComponent>

                {

                    new TextComponent

                    {

                        Text = Literals.OrderGroupText(),

                        PositionIndex = 0u,

                        ShowPriority = 0u

                    },

                    new TextComponent

                    {

                        Text = Context.Symbol.FormatQuantity(quantity, ScalperRendererBase.DisplayQuantityInLots, false),

                        PositionIndex = 1u,

                        ShowPriority = 1u

                    }

                };

            }

        }

        public override double CurrentDraggedPrice

        {

            get

            {

                // Reads the first member's dragged price, or NaN for an empty group. The setter
                // writes the same price to every member.
                return this.Items.FirstOrDefault()?.CurrentDraggedPrice ?? double.NaN;

            }

            set

            {

                if (this.Items != null)

                {

                    foreach (OrderTool item in this.Items)

                    {

                        item.CurrentDraggedPrice = value;

                    }

                }

            }

        }

        public OrderGroupTool(ScalperView context)

            : base(context)

        {

        }

        public override void Cancel()

        {

            // A group of one delegates to that order tool's own Cancel.
            if (this.Items.Count == 1)

            {

                this.Items[0].Cancel();

                return;

            }

            List<IOrder> orders = new List<IOrder>();

            // Members with an order are gathered for one batch cancel; members without one are
            // cancelled on their own at once.
            foreach (OrderTool item in this.Items)

            {

                if (item.Order != null)

                {

                    orders.Add(item.Order);

                }

                else

                {

                    item.Cancel();

                }

            }

            this.CancelOrders(orders);

        }

        public override void Restore()

        {

            foreach (OrderTool item in this.Items)

            {

                item.Restore();

            }

        }

        /// <summary>
        /// Builds the array at once, so the result does not change if Items changes later.
        /// </summary>
        public IEnumerable<ScalperTool> GetStandaloneItems()

        {

            return (from item in this.Items

                    where !item.AttachedTools.Any()

                    select item).ToArray<OrderTool>();

        }

        private void CancelOrders(List<IOrder> orders)

        {

            // If any member forbids closing, nothing is cancelled and no prompt is shown.
            if (this.AllowClose)

            {

                MessageBoxCallback callback = delegate (MessageBoxResult res)

                {

                    // Any answer other than Yes leaves the orders untouched.
                    if (res != MessageBoxResult.Yes)

                    {

                        return;

                    }

                    // The batch goes through Context.SelectOrders, and only the orders it returns
                    // are cancelled.
                    List<IOrder> selected = this.Context.SelectOrders(orders);

                    // The cancel requests are sent from a task started here, not on the thread
                    // running the callback. Each order gets its own request tagged with the cancel
                    // sending source.
                    Task.Factory.StartNew(delegate

                    {

                        selected.ForEach(order => Core.Instance.CancelOrder(new CancelOrderRequestParameters

                        {

                            Order = order,

                            SendingSource = Literals.CancelSendingSource()

                        }));

                    });

                };

                // The prompt is shown and CancelOrders returns straight away. Orders are cancelled
                // later, in the callback, if the user confirms.
                Application.Instance.Notifications.ShowConfirmation(Literals.CancelOrdersQuestion(), callback, Literals.CancelOrdersTitle());

            }

        }

    }

}
