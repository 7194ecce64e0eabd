namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System.Drawing;
using TradingPlatform.BusinessLayer;
using static TradingPlatform.PresentationLayer.Plugins.Resources;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

/// <summary>
/// Represents a button in the chart drawing settings toolbar.
/// </summary>
public abstract class ToolButton
{
    private string defaultImage;

    /// <summary>
    /// Gets or sets the icon text drawn on the button.
    /// </summary>
    protected virtual string DefaultImage
    {
        get => this.defaultImage;
        set => this.defaultImage = value;
    }

    private string toolTip;

    /// <summary>
    /// Gets the tooltip of the button.
    /// </summary>
    public string ToolTip
    {
        get => this.toolTip;
        // Set only by Localize, so it is null until the first Localize call.
        private set => this.toolTip = value;
    }

    /// <summary>
    /// Gets the localization key of the tooltip.
    /// </summary>
    protected virtual string TooltipKey => string.Empty;

    /// <summary>
    /// Gets the tool view.
    /// </summary>
    protected ToolView ToolView => this.Renderer.ActiveToolView;

    /// <summary>
    /// Gets a value indicating whether the button is visible.
    /// </summary>
    public virtual bool IsVisible => true;

    /// <summary>
    /// The renderer used for the tool button.
    /// </summary>
    protected ChartDrawingSettingsToolbarRenderer Renderer;

    /// <summary>
    /// Process the action triggered by a button interaction.
    /// </summary>
    public virtual void ProcessAction()
    {
    }

    /// <summary>
    /// Initializes the tool button.
    /// </summary>
    /// <param name="renderer">The chart drawing settings toolbar renderer.</param>
    public virtual void Initialize(ChartDrawingSettingsToolbarRenderer renderer) => this.Renderer = renderer;

    /// <summary>
    /// Draws the tool button.
    /// </summary>
    /// <param name="gr">The graphics object.</param>
    /// <param name="rect">The location of the button.</param>
    /// <param name="isHovered">Indicates whether the button is hovered.</param>
    public virtual void Draw(Graphics gr, Rectangle rect, bool isHovered)
    {
        // A toggled-on button or an open context menu takes priority over hover when choosing the
        // highlight.
        var state = this is IToggleButton { State: true };
        var isContextExpanded = this is ToolButtonWithContext { IsContextMenuExpanded: true };

        SolidBrush hoverBackgroundColor = null;
        if (state || isContextExpanded)
        {
            hoverBackgroundColor = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
        }
        else if (isHovered)
        {
            hoverBackgroundColor = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentHoverColor);
        }

        if (hoverBackgroundColor is not null)
        {
            // A new brush is made on each draw and disposed right away, because theme colors may
            // change.
            using (hoverBackgroundColor)
            {
                gr.FillRectangle(hoverBackgroundColor, rect);
            }
        }

        var textColor = new SolidBrush(state || isContextExpanded
            ? ThemeManager.Instance.CurrentTheme.ActiveTextColor
            : ThemeManager.Instance.CurrentTheme.AccentTextColor);
        try
        {
            // DefaultImage is icon-font text, not a bitmap, drawn 3 pixels right and 7 pixels down
            // from the corner.
            gr.DrawString(this.DefaultImage, Fonts.IconsFont13, textColor, rect.Location.X + 3, rect.Location.Y + 7);
        }
        finally
        {
            textColor?.Dispose();
        }
    }

    /// <summary>
    /// Triggered when the theme of the chart drawing settings toolbar renderer is changed.
    /// </summary>
    public virtual void ThemeChanged()
    {
        return;
    }

    /// <summary>
    /// Localizes the tool button.
    /// </summary>
    public virtual void Localize() => this.ToolTip = loc._(this.TooltipKey);
}
