/*
 * Docks a chart container's dockable renderers inside a rectangle. Each Top, Bottom, Left or Right
 * renderer takes a strip of its preferred size from one edge of the current zone, and the shrunken
 * zone is passed on to the next renderer. Container renderers are laid out first. The main window
 * then receives whatever zone remains, and its own dockable renderers are docked inside that same
 * zone. Draw measures vertical number scales against the current Graphics before anything is
 * painted, and lays everything out again whenever a scale's width changes, so layout always
 * reflects the latest text widths.
 */
using System.Linq;
using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// This class describes chart separated renderers container.
/// </summary>
public class ChartWindowDockableContainer : ChartWindowsContainerBase
{
    #region Constructors and destructors
    /// <summary>
    /// Initializes a new instance of the <see cref="ChartWindowDockableContainer"/> class.
    /// </summary>
    public ChartWindowDockableContainer() : base()
    {
    }

    #endregion

    #region Private and protected methods
    /// <summary>
    /// Layouts the renderers and the main window in the specified zone.
    /// </summary>
    /// <param name="layoutZone">The layout zone.</param>
    protected virtual void LayoutWindows(Rectangle layoutZone)
    {
        // Container renderers go first, so the main window only gets the space they leave behind.
        layoutZone = LayoutRenderers(layoutZone, Renderers);

        LayoutTheWindow(mainWindow, layoutZone);
        // Runs only after every rectangle, including those of the main window's renderers, has
        // been assigned.
        CallAfterResizeWindows();
    }

    /// <summary>
    /// Layouts the renderers in specified layout zone.
    /// </summary>
    /// <param name="layoutZone">The layout zone.</param>
    /// <param name="renderers">The renderers.</param>
    /// <returns></returns>
    public static Rectangle LayoutRenderers(Rectangle layoutZone, List<ChartBaseRenderer> renderers)
    {
        // List order decides nesting: earlier renderers take the outermost edge strips.
        // Non-dockable renderers are skipped and take no space.
        foreach (var chartBaseRenderer in renderers)
        {
            if (chartBaseRenderer is IChartDockableRenderer dockableRenderer)
            {
                layoutZone = LayoutRenderer(layoutZone, dockableRenderer);
            }
        }

        return layoutZone;
    }

    /// <summary>
    /// Layouts the renderer in specified layout zone.
    /// </summary>
    /// <param name="layoutZone">The layout zone.</param>
    /// <param name="dockableRenderer">The dockable renderer.</param>
    /// <returns></returns>
    public static Rectangle LayoutRenderer(Rectangle layoutZone, IChartDockableRenderer dockableRenderer)
    {
        // Only one dimension of the preferred size is used: height for Top and Bottom, width for
        // Left and Right. The other dimension stretches to the zone.
        var preferredSize = dockableRenderer.Size;

        switch (dockableRenderer.Docking)
        {
            // Fill takes the whole zone but returns it unchanged, so renderers docked after it
            // overlap it.
            case DockStyle.Fill:
                dockableRenderer.Rectangle = layoutZone;
                return layoutZone;
            case DockStyle.Top:
                dockableRenderer.Rectangle = new Rectangle(layoutZone.X, layoutZone.Y, layoutZone.Width, preferredSize.Height);
                // Zone (0,0,800,600) with a preferred height of 30 gives the renderer (0,0,800,30)
                // and returns (0,30,800,570). Nothing is clamped, so a preferred height larger
                // than the zone leaves a negative remaining height.
                return new Rectangle(layoutZone.X, layoutZone.Y + preferredSize.Height, layoutZone.Width, layoutZone.Height - preferredSize.Height);
            case DockStyle.Bottom:
                // Zone (0,0,800,600) with a preferred height of 20 gives the renderer
                // (0,580,800,20) and returns (0,0,800,580).
                dockableRenderer.Rectangle = new Rectangle(layoutZone.X, layoutZone.Y + layoutZone.Height - preferredSize.Height, layoutZone.Width, preferredSize.Height);
                return new Rectangle(layoutZone.X, layoutZone.Y, layoutZone.Width, layoutZone.Height - preferredSize.Height);
            case DockStyle.Right:
                // Zone (0,0,800,600) with a preferred width of 50 gives the renderer
                // (750,0,50,600) and returns (0,0,750,600).
                dockableRenderer.Rectangle = new Rectangle(layoutZone.X + layoutZone.Width - preferredSize.Width, layoutZone.Y, preferredSize.Width, layoutZone.Height);
                return new Rectangle(layoutZone.X, layoutZone.Y, layoutZone.Width - preferredSize.Width, layoutZone.Height);
            case DockStyle.Left:
                dockableRenderer.Rectangle = new Rectangle(layoutZone.X, layoutZone.Y, preferredSize.Width, layoutZone.Height);
                return new Rectangle(layoutZone.X + preferredSize.Width, layoutZone.Y, layoutZone.Width - preferredSize.Width, layoutZone.Height);
            // Any other docking value leaves the renderer's rectangle as it was and consumes no
            // space.
            default:
                return layoutZone;
        }
    }

    /// <summary>
    /// Layouts the specified window.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="layoutZone">The layout zone.</param>
    private void LayoutTheWindow(ChartWindow window, Rectangle layoutZone)
    {
        // The window keeps the full zone; its own dockable renderers are placed inside it and
        // overlap it rather than shrinking it.
        window.Rectangle = layoutZone;

        foreach (var chartBaseRenderer in window.Renderers)
        {
            if (chartBaseRenderer is IChartDockableRenderer dockableRenderer)
            {
                // The shrinking zone is local only and is never returned to the caller.
                layoutZone = LayoutRenderer(layoutZone, dockableRenderer);
            }
        }
    }
    #endregion

    #region Implementation of inherited abstract methods
    /// <summary>
    /// Layouts the windows.
    /// </summary>
    public override void LayoutWindows()
    {
        var layoutZone = Rectangle;
        LayoutWindows(layoutZone);
    }

    public override void Draw(Graphics gr, object advParams = null)
    {
        // Scale width depends on text measured with gr, which is why it is computed at draw time
        // rather than during layout.
        foreach (var verticalScale in Renderers.OfType<ChartNumberVerticalScaleRenderer>())
        {
            var newVerticalWidth = verticalScale.GetPreferredWidth(gr, verticalScale.Window ?? mainWindow);
            var currentSize = verticalScale.Size;
            if (currentSize.Width != newVerticalWidth)
            {
                verticalScale.Size = new Size(newVerticalWidth, currentSize.Height);
                // Re-layout happens immediately so later scales and the main window see the new
                // width; it can run once per changed scale.
                LayoutWindows();
            }
        }

        if (mainWindow != null)
        {
            // Scales are recalculated after any re-layout so they match the window's final
            // rectangle.
            mainWindow.CalcScales();
        }

        base.Draw(gr, advParams);
    }
    #endregion
}
