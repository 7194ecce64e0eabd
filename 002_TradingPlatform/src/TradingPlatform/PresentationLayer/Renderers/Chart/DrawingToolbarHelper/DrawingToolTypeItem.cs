namespace TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using Utils = TradingPlatform.BusinessLayer.Utils.Utils;

/// <summary>
/// Represents a drawing tool type item with a text and a value.
/// </summary>
internal class DrawingToolTypeItem
{
    private readonly string text;

    private readonly object value;

    /// <summary>
    /// Gets the text of the item.
    /// </summary>
    public string Text => this.text;

    /// <summary>
    /// Gets the value of the item.
    /// </summary>
    public object Value => this.value;

    /// <summary>
    /// Initializes a new instance of the DrawingToolTypeItem class.
    /// </summary>
    /// <param name="text">The text of the item.</param>
    /// <param name="value">The value of the item.</param>
    public DrawingToolTypeItem(string text, object value)
    {
        // Text is localized once at construction, so a later language change does not update it.
        this.text = loc._(text);
        this.value = value;
    }
}
