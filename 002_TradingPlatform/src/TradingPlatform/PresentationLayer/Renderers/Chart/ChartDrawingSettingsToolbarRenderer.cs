namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

/// <summary>
/// Represents a chart renderer that renders a settings toolbar for chart drawings.
/// </summary>
public class ChartDrawingSettingsToolbarRenderer : ChartBaseRenderer
{
    #region Constants
    private const int ToolbarItemSize = 30;
    private const int ToolbarContainerSpace = 1;
    private const int ContextMenuItemHeight = 20;
    private const int ContextMenuItemWidth = 60;
    private const int ButtonBorder = 1;
    private const int GrooveOffset = 1;
    private const int GrooveWidth = 8;
    private const int GrooveHeight = 5;
    private const int ContextMenuBottomMargin = 5;
    #endregion Constants

    #region Fields
    private readonly Chart chart;
    private ToolView activeToolView;

    private readonly List<ToolButton> toolButtons;
    private ToolButton activeToolButton;
    private DrawingToolTypeItem hoveredContextItem;
    private string activeToolTip;
    private bool isMoving;
    private Point moveOffset;
    private ToolButtonWithContext contextToolButton;

    private Image toolbarCommandsVisible;
    private Image toolbarCommandsInvisible;
    private SolidBrush buttonMouseOverBackBrushActive;
    private SolidBrush buttonMouseOverBackBrushInactive;
    private SolidBrush generalBackBrush;
    private Pen groovePen;
    #endregion Fields

    #region Properties
    /// <summary>
    /// Gets the chart object.
    /// </summary>
    public Chart Chart => this.chart;

    /// <summary>
    /// Gets or sets the active tool view.
    /// </summary>
    public ToolView ActiveToolView
    {
        get => this.activeToolView;
        private set => this.activeToolView = value;
    }

    /// <summary>
    /// Maps the rectangle of each drawn button to its tool button.
    /// </summary>
    private readonly Dictionary<Rectangle, ToolButton> rectangleToToolButton = new();

    /// <summary>
    /// Maps the rectangle of each drawn context menu item to its item.
    /// </summary>
    private readonly Dictionary<Rectangle, DrawingToolTypeItem> rectangleToDrawingToolTypeItem = new();

    /// <summary>
    /// The X coordinate of the moving tool.
    /// </summary>
    private int movingToolX = -1;

    /// <summary>
    /// The Y coordinate of the moving tool.
    /// </summary>
    private int movingToolY = -1;

    /// <summary>
    /// The rectangle representing the moving tool.
    /// </summary>
    private Rectangle rectangleMovingTool = Rectangle.Empty;

    /// <summary>
    /// The rectangle representing the context menu.
    /// </summary>
    private Rectangle rectangleContext = Rectangle.Empty;

    /// <summary>
    /// The rectangle representing the tool buttons.
    /// </summary>
    private Rectangle rectangleToolButtons = Rectangle.Empty;

    /// <summary>
    /// The rectangle representing the toolbar container.
    /// </summary>
    private Rectangle rectangleToolbarContainer = Rectangle.Empty;
    #endregion Properties

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the ChartDrawingSettingsToolbarRenderer class.
    /// </summary>
    /// <param name="chart">The chart.</param>
    public ChartDrawingSettingsToolbarRenderer(Chart chart)
    {
        this.chart = chart;
        this.toolButtons = new List<ToolButton>();

        this.AddButton<ToolButtonExtendLeft>();
        this.AddButton<ToolButtonExtendRight>();
        this.AddButton<ToolButtonFreeze>();
        this.AddButton<ToolButtonLineProperties>();
        this.AddButton<ToolButtonPercentageView>();
        this.AddButton<ToolButtonToPoint>();
        this.AddButton<ToolButtonBringToFront>();
        this.AddButton<ToolButtonBackToBack>();
        this.AddButton<걤.DrawingStateToolButton>();
        this.AddButton<걼.RemoveDrawingToolButton>();
        this.AddButton<ToolButtonTextFormat>();
        this.AddButton<ToolButtonTextAlign>();
    }
    #endregion Constructors

    /// <summary>
    /// Draws the chart drawing settings toolbar.
    /// </summary>
    /// <param name="gr">The drawing graphics object.</param>
    /// <param name="window">The chart window.</param>
    /// <param name="windowsContainer">The chart windows container.</param>
    /// <param name="advParams">Optional advanced parameters.</param>
    public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
    {
        this.OnBeforeDrawing();
        this.DrawChartDrawingSettingsToolbar(gr, windowsContainer);
        base.Draw(gr, window, windowsContainer, advParams);
    }

    /// <summary>
    /// Draws the chart drawing settings toolbar.
    /// </summary>
    /// <param name="gr">The drawing graphics object.</param>
    /// <param name="windowsContainer">The chart windows container.</param>
    private void DrawChartDrawingSettingsToolbar(Graphics gr, ChartWindowsContainerBase windowsContainer)
    {
        this.rectangleContext = Rectangle.Empty;
        // Bottom of the area the toolbar may occupy; with no time scale renderer the whole
        // container height is used, so the toolbar can reach the bottom edge.
        var indicatorsHeight = GetWindowsContainerTimeScaleTop(windowsContainer);
        var layoutInfo = this.Chart.GetChartPriceScaleLayoutInfo(gr);

        // The container rectangle bounds both the initial placement and dragging, and is rebuilt
        // each frame so resizing the chart or price scale moves the limits with it.
        this.rectangleToolbarContainer = new Rectangle(layoutInfo.PreferredWidthScalesLeft, windowsContainer.Rectangle.X, windowsContainer.mainWindow.ClientRectangle.Width, indicatorsHeight);

        // Hit-test maps are rebuilt on every draw, so hover lookups only ever see rectangles from
        // the last painted frame; when inactive they stay empty and nothing is hoverable.
        this.rectangleToToolButton.Clear();
        this.rectangleToDrawingToolTypeItem.Clear();

        // With no single selected drawing, any open context menu is closed so it does not reappear
        // on the next selection.
        if (!this.IsActive)
        {
            this.SetContext();
            return;
        }

        var visibleToolButtons = this.toolButtons.Where(t => t.IsVisible).ToList();

        // Width uses the groove rectangle from the previous frame (zero on the first draw), plus 3
        // pixels of padding. Example: 12 visible buttons give 12 * 31 = 372, plus a 9-pixel groove
        // and 3, so 384.
        int width = visibleToolButtons.Count * (ToolbarItemSize + ToolbarContainerSpace) + this.rectangleMovingTool.Width + 3;
        var size = new Size(width, ToolbarItemSize);

        var point = this.GetDrawingToolbarPosition(size);

        this.rectangleToolButtons = new Rectangle(point, size);

        gr.FillRectangle(this.generalBackBrush, this.rectangleToolButtons);
        // The drag handle is drawn first and returns the X where the first button starts.
        var offsetX = this.DrawMovingTool(gr, point);

        foreach (var button in visibleToolButtons)
        {
            offsetX = this.DrawButton(button, gr, new Point(offsetX, point.Y));
        }
    }

    /// <summary>
    /// Draws the moving tool on the chart drawing settings toolbar.
    /// </summary>
    /// <param name="gr">The Graphics object representing the drawing surface.</param>
    /// <param name="p">The point where the tool is to be drawn.</param>
    /// <returns>The final x-coordinate of the tool.</returns>
    private int DrawMovingTool(Graphics gr, Point p)
    {
        // Width is GrooveWidth + 1 = 9 pixels; this rectangle is also the hit area that starts a
        // drag.
        this.rectangleMovingTool = new Rectangle(p.X, p.Y, GrooveWidth + 1, ToolbarItemSize);

        // Two vertical grip lines, 3 pixels in from each side, inset 7 pixels top and bottom, so
        // 16 pixels long for a 30-pixel item.
        gr.DrawLine(this.groovePen, this.rectangleMovingTool.X + 3, this.rectangleMovingTool.Top + 7, this.rectangleMovingTool.X + 3, this.rectangleMovingTool.Bottom - 7);
        gr.DrawLine(this.groovePen, this.rectangleMovingTool.Right - 3, this.rectangleMovingTool.Top + 7, this.rectangleMovingTool.Right - 3, this.rectangleMovingTool.Bottom - 7);

        // The first button starts 4 pixels to the right of the handle.
        return this.rectangleMovingTool.Right + 3 + 1;
    }

    /// <summary>
    /// Draws a button on the chart drawing settings toolbar.
    /// </summary>
    /// <param name="button">The button to be drawn.</param>
    /// <param name="gr">The graphics object used for drawing.</param>
    /// <param name="p">The position of the button.</param>
    /// <returns>The x-coordinate of the next button position.</returns>
    private int DrawButton(ToolButton button, Graphics gr, Point p)
    {
        // Hover is by reference identity with the button found under the mouse on the last move.
        var isHovered = this.activeToolButton == button;
        var rect = new Rectangle(p.X, p.Y, ToolbarItemSize, ToolbarItemSize);
        if (button is ToolButtonWithContext buttonWithContext)
        {
            var deployedImage = isHovered ? this.toolbarCommandsInvisible : this.toolbarCommandsVisible;
            // The expand indicator sits in the lower right corner of the button. Its width and
            // height are used the other way round, which only lines up for a square image.
            gr.DrawImageUnscaled(deployedImage, p.X + ToolbarItemSize - deployedImage.Height, p.Y + ToolbarItemSize - deployedImage.Width);
            // Must be set before button.Draw, which reads IsContextMenuExpanded to pick the
            // highlighted background.
            buttonWithContext.IsContextMenuExpanded = button == this.contextToolButton;
        }
        button.Draw(gr, rect, button == this.activeToolButton);

        if (button == this.contextToolButton)
        {
            // The menu is drawn inside the button loop, so buttons to its right that are painted
            // later can draw over it.
            this.DrawContext(this.contextToolButton, gr, rect);
        }

        // Keyed by value; rectangles are unique because each button advances X by 31 pixels.
        this.rectangleToToolButton[rect] = button;
        return p.X + ToolbarItemSize + ToolbarContainerSpace;
    }

    /// <summary>
    /// Draws the context menu for a given context button.
    /// </summary>
    /// <param name="contextButton">The button for which the context menu is to be drawn.</param>
    /// <param name="gr">The graphics object used for drawing.</param>
    /// <param name="rect">The rectangle representing the button's location and size.</param>
    private void DrawContext(ToolButtonWithContext contextButton, Graphics gr, Rectangle rect)
    {
        if (contextButton == null)
        {
            return;
        }

        var items = contextButton.GetItems().ToList();
        // Each item takes its height plus a 1-pixel gap. Example: 4 items give 4 * 21 = 84 pixels.
        var totalHeight = items.Count * (ContextMenuItemHeight + 1);
        // Preferred placement is above the button, leaving 8 pixels for the pointer triangle.
        var y = rect.Y - totalHeight - 8;
        var topGrooveAbove = false;
        // If the menu would go above the chart top, it opens below instead, with the order
        // reversed so the first item is still nearest the button.
        if (y < 0)
        {
            y = rect.Y + ToolbarItemSize + ToolbarContainerSpace + 8;
            items.Reverse();
            topGrooveAbove = true;
        }

        // The pointer sits 15 pixels into the button, matching the menu's X that starts 15 pixels
        // left of the button.
        this.DrawTopGrooveInContext(gr, rect.X + 15, topGrooveAbove ? y : rect.Y - GrooveHeight, topGrooveAbove);

        var x = rect.X - 15;
        this.rectangleContext = new Rectangle(x, y, ContextMenuItemWidth, totalHeight);
        gr.FillRectangle(this.generalBackBrush, this.rectangleContext);
        foreach (var target in items)
        {
            // Hover is matched through the button's Compare on values rather than by reference, so
            // any item with an equal value counts as hovered.
            var hovered = contextButton.Compare(target.Value, this.hoveredContextItem?.Value) == 0;
            var selected = contextButton.IsSelected(target);

            var elementRect = new Rectangle(x, y, ContextMenuItemWidth, ContextMenuItemHeight);
            if (selected)
            {
                gr.FillRectangle(this.buttonMouseOverBackBrushActive, elementRect);
            }

            // Drawn after the selection fill so hover paints over selection.
            if (hovered)
            {
                gr.FillRectangle(this.buttonMouseOverBackBrushInactive, elementRect);
            }

            var rect2 = elementRect;
            // The text is lifted 2 pixels, a vertical nudge for the font.
            rect2.Y -= 2;
            gr.DrawString(target.Text, Resources.Fonts.UbuntuMedium10, new SolidBrush(Color.White), rect2, Utils.StringFormatCenterCenter);

            y += ContextMenuItemHeight + ToolbarContainerSpace;
            // Registered per item so a mouse down over it can apply that value.
            this.rectangleToDrawingToolTypeItem[elementRect] = target;
        }
    }

    /// <summary>
    /// Draws the top groove in the chart drawing settings toolbar.
    /// </summary>
    /// <param name="gr">The Graphics object used for drawing.</param>
    /// <param name="x">The x-coordinate of the top groove.</param>
    /// <param name="y">The y-coordinate of the top groove.</param>
    /// <param name="isAbove">Indicates whether the top groove should be drawn above or below the canvas.</param>
    private void DrawTopGrooveInContext(Graphics gr, int x, int y, bool isAbove)
    {
        var path = new GraphicsPath();
        // isAbove means the menu is below the button, so the triangle points up (apex 5 pixels
        // above y); otherwise it points down toward the button.
        if (isAbove)
        {
            path.AddLine(x - 4, y, x + 4, y);
            path.AddLine(x + 4, y, x, y - 5);
            path.AddLine(x, y - 5, x - 4, y);
        }
        else
        {
            path.AddLine(x - 4, y - 5, x + 4, y - 5);
            path.AddLine(x + 4, y - 5, x, y);
            path.AddLine(x, y, x - 4, y - 5);
        }

        gr.FillPath(this.generalBackBrush, path);
    }

    /// <summary>
    /// Processes the mouse down event for the chart drawing settings toolbar.
    /// </summary>
    /// <param name="e">The mouse event arguments.</param>
    /// <returns>True if the event was processed, false otherwise.</returns>
    public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
    {
        if (!this.IsRendererArea(e.Location))
        {
            // Outside the toolbar the event goes to the base mouse-up handler, not mouse-down.
            return base.ProcessMouseUp(e);
        }

        if (e.Button == NativeMouseButtons.Left && this.rectangleMovingTool.Contains(e.Location))
        {
            // Starting a drag closes any open context menu.
            this.SetContext();
            this.isMoving = true;
            // The grab offset is kept so the toolbar does not jump to put its corner under the
            // cursor.
            this.moveOffset = new Point(e.Location.X - this.rectangleMovingTool.Left, e.Location.Y - this.rectangleMovingTool.Top);
            return true;
        }

        if (!this.Visible || e.Button != NativeMouseButtons.Left || this.IsNotActive())
        {
            return base.ProcessMouseDown(e);
        }

        // A click on a menu item applies its value and closes the menu; this is checked before
        // buttons because the menu can overlap them.
        if (this.contextToolButton != null && this.hoveredContextItem != null)
        {
            this.contextToolButton.Changed(this.hoveredContextItem.Value);
            this.SetContext();
            return true;
        }

        if (this.activeToolButton == null)
        {
            return base.ProcessMouseDown(e);
        }

        if (this.activeToolButton is ToolButtonWithContext)
        {
            // Clicking a context button toggles its menu; other buttons close the menu first, then
            // run their action.
            this.SetContext(this.activeToolButton);
        }
        else
        {
            this.SetContext();
            this.activeToolButton.ProcessAction();
        }

        return true;
    }

    /// <summary>
    /// Processes the mouse up event for the chart drawing settings toolbar.
    /// </summary>
    /// <param name="e">The mouse event arguments.</param>
    /// <returns>True if the mouse up event was processed, false otherwise.</returns>
    public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
    {
        // Dragging ends on any mouse up, even outside the toolbar, so a drag never sticks.
        this.isMoving = false;
        if (!this.IsRendererArea(e.Location))
        {
            return base.ProcessMouseUp(e);
        }

        // A left release over a button is consumed because mouse down already handled it.
        return this.Visible && e.Button == NativeMouseButtons.Left && this.activeToolButton != null && !this.IsNotActive() || base.ProcessMouseUp(e);
    }

    /// <summary>
    /// Processes the mouse move event for the chart drawing settings toolbar.
    /// </summary>
    /// <param name="e">The mouse event arguments.</param>
    /// <returns>True if the mouse move event was processed, false otherwise.</returns>
    public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
    {
        if (this.isMoving)
        {
            // While dragging, hover state is frozen; only the position changes.
            this.OnMove(e.Location);
            return true;
        }

        this.activeToolButton = this.ReturnActiveToolButton(e.Location);
        this.hoveredContextItem = this.ReturnHoveredContextItem(e.Location);
        this.activeToolTip = this.activeToolButton?.ToolTip;
        return base.ProcessMouseMove(e);
    }

    /// <summary>
    /// Triggered when the theme of the chart drawing settings toolbar renderer is changed.
    /// </summary>
    /// <param name="applyToTable">Whether to apply the changes to table.</param>
    public override void ThemeChanged(bool applyToTable)
    {
        this.toolbarCommandsVisible = ThemeManager.Instance.CurrentTheme.GetBitmap(Images.TOOLBAR_COMMANDS_VISIBLE);
        this.toolbarCommandsInvisible = ThemeManager.Instance.CurrentTheme.GetBitmap(Images.TOOLBAR_COMMANDS_INVISIBLE);

        // Active and inactive highlights currently share the hover color. Brushes and the pen are
        // replaced on each theme change.
        this.buttonMouseOverBackBrushActive = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentHoverColor);
        this.buttonMouseOverBackBrushInactive = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentHoverColor);
        this.generalBackBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);
        this.groovePen = new Pen(ThemeManager.Instance.CurrentTheme.AccentHoverColor);

        foreach (var button in this.toolButtons)
        {
            button.ThemeChanged();
        }

        base.ThemeChanged(applyToTable);
    }

    /// <summary>
    /// Localizes the chart drawing settings toolbar renderer.
    /// </summary>
    public override void Localize()
    {
        foreach (var button in this.toolButtons)
        {
            button.Localize();
        }

        base.Localize();
    }

    /// <summary>
    /// Returns the tooltip for the chart drawing settings toolbar.
    /// </summary>
    /// <param name="a">The mouse event arguments.</param>
    /// <returns>The tooltip text.</returns>
    internal override string GetTooltip(ChartMouseNativeEventArgs a) => this.activeToolTip ?? base.GetTooltip(a);

    /// <summary>
    /// Gets the cursor for the specified mouse position.
    /// </summary>
    /// <param name="a">The mouse event arguments.</param>
    /// <returns>The native cursors.</returns>
    internal override NativeCursors GetCursor(ChartMouseNativeEventArgs a)
    {
        // Move cursor while dragging, or while over the grip of a visible toolbar.
        if (this.isMoving || this.IsRendererArea(a.Location) && this.rectangleMovingTool.Contains(a.Location))
        {
            return NativeCursors.SizeAll;
        }

        return this.hoveredContextItem != null || this.activeToolButton != null ? NativeCursors.Default : base.GetCursor(a);
    }

    #region Methods
    /// <summary>
    /// Gets a value indicating whether the renderer is active.
    /// </summary>
    private bool IsActive => this.ActiveToolView?.dataCacheTool != null;

    /// <summary>
    /// Gets the popup location based on the chart drawing settings toolbar.
    /// </summary>
    /// <returns>The popup location point.</returns>
    public Point GetPopupLocation(Size popupSize, Chart c)
    {
        var drawingToolbarLeftTopPoint = c.PointToScreen(this.rectangleToolButtons.Location.X, this.rectangleToolButtons.Location.Y);
        var popupTop = drawingToolbarLeftTopPoint.Y - popupSize.Height - 5;

        if (popupTop < 0)
        {
            // If there is no room above the toolbar on screen, the popup opens 5 pixels below it.
            popupTop = drawingToolbarLeftTopPoint.Y + this.rectangleToolButtons.Height + 5; // try bottom
        }

        var point = drawingToolbarLeftTopPoint;
        point.Y = popupTop;

        return point;
    }

    /// <summary>
    /// Opens or closes the context menu of the specified button.
    /// </summary>
    /// <param name="toolButton">The tool button; null closes the context menu.</param>
    private void SetContext(ToolButton toolButton = null)
    {
        if (toolButton is null)
        {
            this.contextToolButton = null;
            return;
        }

        // Passing the already open button closes it; a button without context sets null.
        var same = this.contextToolButton == toolButton;
        this.contextToolButton = same ? null : toolButton as ToolButtonWithContext;
    }

    /// <summary>
    /// Adds a button of type T to the chart drawing settings toolbar.
    /// </summary>
    /// <typeparam name="T">The type of the button to add.</typeparam>
    private void AddButton<T>()
        where T : ToolButton, new()
    {
        var button = new T();
        // Initialize must come first, since theme and localization hooks may use the renderer.
        button.Initialize(this);
        button.ThemeChanged();
        button.Localize();

        this.toolButtons.Add(button);
    }

    /// <summary>
    /// Sets the active tool view based on the count of drawing tool views.
    /// </summary>
    /// <param name="toolViews">The list of tool views.</param>
    private void SetActiveToolView(List<ToolView> toolViews)
    {
        if (toolViews is null)
        {
            return;
        }

        // The toolbar only shows when exactly one drawing is selected; zero or several selected
        // clear it. A null list leaves the previous view in place.
        this.ActiveToolView = toolViews.Count != 1 ? null : toolViews[0];
    }

    /// <summary>
    /// Sets the active tool view.
    /// </summary>
    private void OnBeforeDrawing() => this.SetActiveToolView(this.Chart?.AllWindowsSelectedTools);

    /// <summary>
    /// Returns the active tool button based on the provided point.
    /// </summary>
    /// <param name="point">The point to check.</param>
    /// <returns>The active tool button.</returns>
    private ToolButton ReturnActiveToolButton(Point point)
    {
        try
        {
            // FirstOrDefault on a dictionary yields a default pair whose Value is null when
            // nothing matches, so a miss returns null.
            var button = this.rectangleToToolButton.FirstOrDefault(r => r.Key.Contains(point));
            return button.Value;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Retrieves the context menu item under the given point.
    /// </summary>
    /// <param name="point">The point used to determine the context menu item.</param>
    /// <returns>The hovered context menu item.</returns>
    private DrawingToolTypeItem ReturnHoveredContextItem(Point point)
    {
        try
        {
            var button = this.rectangleToDrawingToolTypeItem.FirstOrDefault(r => r.Key.Contains(point));
            return button.Value;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Determines whether the specified point is within the bounds of the chart drawing settings toolbar.
    /// </summary>
    /// <param name="p">The point to test</param>
    /// <returns>true if the point is within the toolbar bounds; otherwise, false.</returns>
    public bool IsRendererArea(Point p) => this.IsActive && (this.rectangleToolButtons.Contains(p.X, p.Y) || this.rectangleContext.Contains(p.X, p.Y));

    /// <summary>
    /// Determines whether the crosshair should be hidden based on the given point.
    /// </summary>
    /// <param name="p">The point to check.</param>
    /// <returns>true if the crosshair should be hidden; otherwise, false.</returns>
    public bool ShouldHideCrosshair(Point p) => this.isMoving || this.IsRendererArea(p);

    /// <summary>
    /// Gets the drawing toolbar position for the specified toolbar size.
    /// </summary>
    /// <param name="a">The size of the toolbar.</param>
    /// <returns>The drawing toolbar position as a point.</returns>
    private Point GetDrawingToolbarPosition(Size a)
    {
        var rectangleWidth = this.rectangleToolbarContainer;

        // -1 means not placed yet; the first placement puts the toolbar at the container bottom.
        if (this.movingToolY == -1)
        {
            this.movingToolY = rectangleWidth.Bottom - a.Height;
        }

        var tryY = this.movingToolY;
        // The stored position is clamped without changing it, so after the chart shrinks and grows
        // again the toolbar goes back to where it was.
        if (this.movingToolY > rectangleWidth.Bottom - a.Height)
        {
            tryY = rectangleWidth.Bottom - a.Height;
        }

        if (this.movingToolX < 0)
        {
            // Initially centered horizontally. Example: a 600-pixel container and a 384-pixel
            // toolbar give X = 108.
            this.movingToolX = (rectangleWidth.Width - a.Width) / 2;
        }

        var tryX = this.movingToolX;
        if (this.movingToolX > rectangleWidth.Right - a.Width)
        {
            tryX = rectangleWidth.Right - a.Width;
        }

        return new Point(tryX, tryY);
    }

    /// <summary>
    /// Moves the toolbar while it is dragged with the mouse.
    /// </summary>
    /// <param name="p">The mouse move point.</param>
    private void OnMove(Point p)
    {
        // Subtracting the grab offset keeps the same point of the handle under the cursor.
        var tryX = p.X - this.moveOffset.X;
        var tryY = p.Y - this.moveOffset.Y;

        var rectangleWidth = this.rectangleToolbarContainer;

        // The position is clamped to the container; the later draw-time clamp in
        // GetDrawingToolbarPosition keeps it fully inside.
        if (tryX < rectangleWidth.Left)
        {
            tryX = rectangleWidth.Left;
        }
        else if (tryX > rectangleWidth.Right)
        {
            tryX = rectangleWidth.Right - this.rectangleToolButtons.Width;
        }

        if (tryY < rectangleWidth.Top)
        {
            tryY = rectangleWidth.Top;
        }
        else if (tryY > rectangleWidth.Bottom)
        {
            tryY = rectangleWidth.Bottom - this.rectangleToolButtons.Height;
        }

        this.movingToolX = tryX;
        this.movingToolY = tryY;
    }

    /// <summary>
    /// Determines whether the active tool view is null.
    /// </summary>
    /// <returns>True if the active tool view is null; otherwise, false.</returns>
    private bool IsNotActive() => this.activeToolView == null;

    /// <summary>
    /// Retrieves the top position of the time scale renderer in a chart windows container.
    /// </summary>
    /// <param name="windowsContainer">The chart windows container.</param>
    /// <returns>The top position of the time scale renderer.</returns>
    private static int GetWindowsContainerTimeScaleTop(ChartWindowsContainerBase windowsContainer)
    {
        var timeScaleRenderer = windowsContainer.Renderers.OfType<ChartTimeScaleRenderer>().FirstOrDefault();
        return timeScaleRenderer == null ? windowsContainer.Rectangle.Height : timeScaleRenderer.Rectangle.Top;
    }
    #endregion Methods
}
